/*
 * Shows one play-time mark (icon and label) found by id among the available marks. NotSet, or a
 * type above the mark count, hides the object. Type keeps the id in every case.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using LitJson;
using Solnelix.Models;

public class PlaytimeItem : MonoBehaviour
{
	[SerializeField]
	private UISprite m_Icon;
	
	[SerializeField]
	private UILabel m_Label;
	
	public int Type { get; private set; }

	public void Set(int type)
	{
		List<PlayTimeData> marks = PlayTimeData.GetAvailableMarks();
		
		Type = type;
		
		if (type > marks.Count || type == PlaytimeType.NotSet)
		{
			gameObject.SetActive(false);
		}
		else
		{
			// An id that is not found among the marks leaves the object's active state unchanged.
			int index = marks.FindIndex(obj => obj.Id == type);
			
			if (index >= 0)
			{
				string ICON_FOLDER_NAME = "crt_icon_";
				gameObject.SetActive(true);
				
				if (m_Icon != null)
				{
					m_Icon.spriteName = ICON_FOLDER_NAME + marks[index].icon;
					m_Icon.MakePixelPerfect();
				}
				
				if (m_Label != null)
				{
					m_Label.text = marks[index].name;
				}
			}
		}
	}
}
