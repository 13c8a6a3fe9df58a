/*
 * Sets a matching notice's icon to the level icon of a mission's class, looked up by mission id,
 * and keeps that level data for GetMissionLevel.
 */
using UnityEngine;
using Solnelix.Models;
using Beltelio.Data;

public class TopSceneMatching : MatchingNotice
{

    [SerializeField]
    private UISprite m_Icon;

    private MissionLevelData m_LevelData;
	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    public void SetIcon(int id)
    {
        MissionData missionData = GameDb.From<MissionData>().Get(id);
        if (missionData == null)
            return;

        ClassData classData = missionData.Class;
        if (classData == null)
            return;

        MissionLevelData data = new MissionLevelData(classData);
        if (data == null)
            return;

        m_Icon.spriteName = data.MiniGameLevelIconName;
        // Stored only when every lookup succeeds; otherwise the previous value, or null, stays.
        m_LevelData = data;
    }

    public MissionLevelData GetMissionLevel()
    {
        return m_LevelData;
    }

}
