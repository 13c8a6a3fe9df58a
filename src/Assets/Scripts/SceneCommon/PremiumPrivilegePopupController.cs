/*
 * Premium privilege popup: OnSet passes the caller's Data to the PremiumPrivilegePopupTable on
 * m_Table, and Start keeps the frame tiny until that table reports ready before handing over to
 * the base popup's Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Beltelio.UI;

public class PremiumPrivilegePopupController : NewCommonPopupController
{	
	private PremiumPrivilegePopupTable m_Panel;

	protected override void Initialize()
	{
	}

	public override void OnSet(object data)
	{
		m_EnableBackKey = GlobalUIController.Instance.EnableBackKey;
		GlobalUIController.Instance.EnableBackKey = false;
		
		var d = data as Dictionary<string, object>;
		var pInfo = d["Data"] as PremiumPrivilegePopupTable.PrivilegeInfo;

		var action = d["Callback"] as Action<int>;
		if(m_Table != null)
		{
			m_Panel = m_Table.GetComponent<PremiumPrivilegePopupTable>();
			// A null pInfo is allowed; the table then requests the data itself.
			m_Panel.SetData(pInfo);
		}

		this.OnFinished = action;
	}

	protected override void OnNavigatedTo(NavigationEventArgs e)
	{
	}
	
	IEnumerator Start()
	{
		m_Base.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);

		while(m_Panel != default(PremiumPrivilegePopupTable) && !m_Panel.IsReady())
		{
			yield return null;
		}
		yield return new WaitForEndOfFrame();
		base.Start();
	}
}
