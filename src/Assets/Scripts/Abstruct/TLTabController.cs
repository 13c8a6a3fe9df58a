/*
 * Turns the first tab header on and builds two one-item lists, showing only the first.
 */
using UnityEngine;

public class TLTabController : BaseTabController
{
	protected override void Start ()
	{
		base.Start ();

		m_TabHeaders[0].ChangeToOn(true);

		m_Lists[0].CustomCreate(1);
		m_Lists[0].Show(true);

		m_Lists[1].CustomCreate(1);
		m_Lists[1].Show (false);
	}
}
