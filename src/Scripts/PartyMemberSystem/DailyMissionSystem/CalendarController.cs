/*
 * Builds the current month's calendar grid for the monthly board. Init lays out one DayType per
 * grid cell in m_Days, and Create then adds a day prefab for each entry and styles it through
 * DayController, depending on whether that day is cleared. SetMonthyData runs the two in that
 * order, then fills the count label and the clover texture. Create reads m_Days, so Init must run
 * before it.
 */
using DeviceNativePlugin;
using UnityEngine;
using Solnelix.Models;
using System.Collections.Generic;
using System;

//=========================================================
public class CalendarController : MonoBehaviour
{
	//--------------------------------------------------------------------------------------
	[SerializeField]
	private UISprite m_Background;
	
	[SerializeField]
	private GameObject m_DayPrefab;

	[SerializeField]
	private UIGrid m_Grid;

	[SerializeField]
	private UILabel m_NumberLabel;

	[SerializeField] 
	private UITexture m_CloverMark;
	
	//--------------------------------------------------------------------------------------	
	List<DayType>	m_Days;

	//--------------------------------------------------------------------------------------
	public void SetMonthyData (MonthlyBoardInfo monthyData)
	{
		Init ();
		Create (monthyData);
		
		// This runs after Create, so this total replaces the day number that Create writes into
		// the same label for today.
		m_NumberLabel.text = monthyData.CurrentMonthClearCount.ToString();

		string cloverBackGround = monthyData.CollectionItemAssetBundleName;
		// Resources.Load yields null when no texture exists at that path, and the previous mark
		// then stays.
		Texture2D cloverTexture = Resources.Load<Texture2D>("Textures/BannerQuest/" + cloverBackGround);
		if (cloverTexture != null) 
		{
			m_CloverMark.mainTexture = cloverTexture;
		}
	}
	
	
	//--------------------------------------------------------------------------------------	
	public void Init ()
	{
		m_Days = new List<DayType>();
	
		DateTime t_Now = DateTime.Today;

		// 月の初日
		DateTime d = new DateTime( t_Now.Year, t_Now.Month, 1 );
		int dow = (int)d.DayOfWeek-1;

		// The loop adds DayOfWeek blank cells, because it runs from 0 through DayOfWeek-1
		// inclusive. A month starting on Sunday gets none and one starting on Wednesday (3) gets
		// three, so the grid's first column is Sunday.
		for (int i = 0; i <= dow; i++) {
			m_Days.Add (DayType.Empty);
		}

		int k = t_Now.Day;

		// 昨日まで
		for (int j = 1; j < k; j++) {
			m_Days.Add (DayType.Yesterday);
		}

		// 今日
		m_Days.Add (DayType.Today);
		
		// 明日から
		int dayMax = DateTime.DaysInMonth (t_Now.Year, t_Now.Month);
		int tomorrow = dayMax - k;

		for (int l = 0; l < tomorrow; l++) {
			m_Days.Add (DayType.Tomorrow);
		}

		// Pads the list to whole rows. Example: 3 leading blanks plus 30 days is 33 cells, which
		// is 5 rows at 7 per line, so 2 trailing blanks bring it to 35.
		int lines = Mathf.CeilToInt ((float)m_Days.Count / m_Grid.maxPerLine);

		int fill = lines * m_Grid.maxPerLine;
		int size = m_Days.Count;

		for (int n = size; n < fill; n++) {
			m_Days.Add (DayType.Empty);
		}

		// Keeps the current width and sets the height to one row more than the grid rows, plus 14.
		m_Background.SetDimensions (m_Background.width, ((int)m_Grid.cellHeight) * (lines+1) + 14);
	}

	//--------------------------------------------------------------------------------------	
	public void Create (MonthlyBoardInfo monthyData)
	{
		// _daysListを引数に表示をする
		int clearNum = 0;
		GameObject go = null;
		for (int i = 0; i < m_Days.Count; i++) {
			// プレハブから作る
			go = NGUITools.AddChild (m_Grid.gameObject, m_DayPrefab);
			
			DayController date = go.GetComponent<DayController> ();

			DayType day = m_Days [i];
			
		
			// ボードに沿った動きはここから
			switch(day) { 
				case DayType.Today: 
				{
					clearNum ++;
					if(monthyData.IsCleared(clearNum)) {
						//クリア
						date.UpdateGotDay(day);
					} else {
						// 未クリア
						date.UpdateNotGetDay(day, clearNum);
					}
					
					m_NumberLabel.text = clearNum.ToString();	
					break;
				}
				case DayType.Yesterday: 
				{
					clearNum ++;
					
					if(monthyData.IsCleared(clearNum)) {
						date.UpdateGotDay(day);
					} else {
						date.UpdateNotGetDay(day, clearNum);
					}
					break;
				}
				// Future days are never checked against IsCleared and always show as not yet got.
				case DayType.Tomorrow: {
					clearNum ++;
					date.UpdateNotGetDay(day, clearNum);
					break;
				}
				case DayType.Empty: {
					date.UpdateEmpty();
					break;
				}
			}
		}
		m_Grid.Reposition ();
	}
}
