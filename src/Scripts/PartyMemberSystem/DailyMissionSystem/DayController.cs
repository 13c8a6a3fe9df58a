/*
 * Styles one calendar cell by toggling its got, not-got and today child objects and choosing its
 * background sprite. CalendarController calls one of the public methods for each cell.
 */
using UnityEngine;

//=========================================================
public class DayController : MonoBehaviour
{
	[SerializeField]
	private Transform 		_gotTransform;
	
	[SerializeField]
	private Transform 		_notGetTransform;
	
	[SerializeField]
	private Transform 		_todayTransform;

	[SerializeField]
	private UISprite		_backgroundSprite;

	public void UpdateEmpty()
	{
		UpdateDay(DayType.Empty, false);
		_backgroundSprite.spriteName = "bg_calender_blank";
	}

	public void UpdateGotDay(DayType dayType)
	{
		UpdateDay(dayType, true);
		
		if(dayType == DayType.Today)
		{
			Holoville.HOTween.Sequence seq = new Holoville.HOTween.Sequence();
			this.gameObject.transform.localScale = Vector3.zero;
			seq.AppendInterval(0.5f);

			// A cleared cell for today starts at zero scale, waits 0.5 s, then grows to full size
			// over 0.3 s with an overshooting ease.
			seq.Append(Holoville.HOTween.HOTween.To(this.gameObject.transform, 0.3f, new Holoville.HOTween.TweenParms()
                .Prop("localScale",Vector3.one)
                .Ease(Holoville.HOTween.EaseType.EaseOutBack)));

			seq.Play();
		}

        
		_backgroundSprite.spriteName = "bg_calender_get";
	}
	
	public void UpdateNotGetDay(DayType dayType, int day)
	{
		UpdateDay(dayType, false);
		// The not-got child must carry a UILabel, which shows the day number passed in. An
		// uncleared cell for today uses the tomorrow background.
		_notGetTransform.GetComponent<UILabel>().text = day.ToString();
		
		_backgroundSprite.spriteName = (dayType == DayType.Yesterday? "bg_calender_past" : "bg_calender_tomorrow");
	}

	private void UpdateDay(DayType dayType, bool isGot)
	{
		_todayTransform.gameObject.SetActive(dayType == DayType.Today);
		_gotTransform.gameObject.SetActive(isGot && (dayType != DayType.Empty));
		_notGetTransform.gameObject.SetActive(!isGot && (dayType != DayType.Empty));
	}
}
