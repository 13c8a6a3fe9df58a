/*
 * Polls the mission matching list on a timer and answers queries against the last list received.
 * Begin arms the timer in phase 1. When the timer passes the interval, Update sends one request
 * and moves to phase 2, and the completion handler calls Begin again while repeat is on and End
 * has not been called. The query methods read only the cached list and return false or 0 until a
 * list has arrived.
 */
using UnityEngine;
using Beltelio;
using Solnelix;
using Solnelix.Models;

public class MatchingCheck : MonoBehaviour
{
	[SerializeField] private float m_Interval = 5.0f;
	
	private int m_Phase;
	private float m_Timer;
	private bool m_Forward;
	private bool m_Stop;
	
	private bool m_Repeat = true;
	
	private MissionModel.MissionMatchingList m_MatchingStatus;

	private void Start(){
	
	}
	
	private void Update()
	{
		switch (m_Phase) {
		case 0:
			break;
		case 1:
			m_Timer += Time.deltaTime;
			// The test is strictly greater, so with start true (timer preset to the interval) the
			// request goes out on the first frame with a positive deltaTime; with start false it
			// waits a full interval.
			if (m_Timer > m_Interval) {
				MissionModel.Instance.GetMatchingList().ContinueWith((Operation<MissionModel.MissionMatchingList> result) => {
						var status = result.Result;
						m_MatchingStatus = status;	
				}).OnCompleted((Operation<MissionModel.MissionMatchingList> result) => {
						if (m_Stop == false) {
							if (m_Repeat) Begin();
						}
				});
				// Phase 2 does nothing, so no further request is sent until the completion handler
				// re-arms the timer.
				m_Phase++;
			}
			break;
		case 2:
			break;
		}
	}
	
	public void Begin()
	{
		// Re-arms with the stored settings, so with m_Forward true every repeat requests again on
		// the next frame.
		this.Begin (m_Forward, m_Repeat, m_Interval);
	}
	
	public void Begin (bool start, bool repeat, float interval = 5.0f)
	{
		// During the running tutorial Begin changes no field, so a stopped check stays stopped and
		// a running one keeps its settings.
		if (CatalogueComp.QuestLevel == CatalogueComp.Level.TUTORIAL_RUNNING) {
			return;
		}
		
		m_Forward = start;
		m_Stop = false;
		m_Repeat = repeat;
		m_Interval = interval;
		if (m_Forward == true) {
			m_Timer = m_Interval;
		} else {
			m_Timer = 0.0f;
		}
		m_Phase = 1;
	}
	
	public void End()
	{
		m_Stop = true;
		m_Timer = 0.0f;
		m_Phase = 0;
	}
	
	public bool IsMatching (int id)
	{
		if (m_MatchingStatus == null) {
			return false;
		}
		var p = m_MatchingStatus.list.Find(obj => {return obj.id == id && obj.status == 1;});
		if (p != null) {
			return true;
		}
		return false;
	}
	
	public bool IsMatchingType (MiniGameType type)
	{
		if (m_MatchingStatus == null) {
			return false;
		}
		
		var p = m_MatchingStatus.list.Find(obj => {
			// Integer division takes the type from the ten-thousands and above, e.g. id 30012
			// gives 3; COLLECT and RUNNER are then swapped before comparing with type.
			int anotherType = ((obj.id / 10000));
			
			switch(anotherType){
			case ((int)MiniGameType.COLLECT):
				anotherType = ((int)MiniGameType.RUNNER);
				break;
			case ((int)MiniGameType.RUNNER):
				anotherType = ((int)MiniGameType.COLLECT);
				break;
			}			
			return anotherType == (int)type && obj.status == 1;
		});
		if (p != null) {
			return true;
		}
		return false;
	}
	
	public bool IsMatching()
	{
		if (m_MatchingStatus == null) {
			return false;
		}
		var p = m_MatchingStatus.list.Find(obj => {return obj.status == 1;});
		if (p != null) {
			return true;
		}
		return false;
	}
	
	public int GetMatchingID()
	{
		if (m_MatchingStatus == null) {
			return 0;
		}
		// Returns the id of the first entry with status 1, or 0 when there is none.
		var p = m_MatchingStatus.list.Find(obj => {return obj.status == 1;});
		if (p != null) {
			return p.id;
		}
		return 0;
	}
}
