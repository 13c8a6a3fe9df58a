/*
 * Plain data for one chat participant: list index, player id, name, appeal mark and thumbnail
 * name. The parameterless constructor fills it from the current profile with the thumbnail user;
 * the others take their values from the caller.
 */
using UnityEngine;

public class ChatInfo
{
	public int			index;
	public int			playerID;
	public int			appeal;
	public string		thumbName;
	public string		playerName;

	public ChatInfo()
	{
		index		= 0;
        playerID    = SystemManager.Instance.CurrentProfileBasicInfo.Id;
        playerName  = SystemManager.Instance.CurrentProfileBasicInfo.Name;
        appeal      = SystemManager.Instance.CurrentProfileBasicInfo.AppeaMarkID;
		thumbName	= "user";
	}

	public ChatInfo(int i, int ID, string name, int app = 0)
	{
		index		= i;
		playerID	= ID;
		playerName	= name;
		appeal		= app;
		thumbName	= index.ToString();

		appeal = UnityEngine.Random.Range(0, 50);
		appeal++;
		appeal = 0;
	}

	public ChatInfo(int ID, string name, string thumb, int app)
	{
		index		= 0;
		playerID	= ID;
		playerName	= name;
		appeal		= app;
		thumbName	= thumb;
	}
}
