/*
 * A component that only exposes a label reference for a calendar day cell.
 */
using UnityEngine;

//=========================================================
public class CalendarNormalDayItem : MonoBehaviour
{
	public UILabel Label;
}
