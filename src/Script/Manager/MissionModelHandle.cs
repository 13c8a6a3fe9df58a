/*
 * Scene-bound wrapper that exposes MissionModel operations through a static Instance, which is set
 * in Awake and cleared in OnDestroy. Awake starts a model refresh before publishing the instance.
 */
using Beltelio;
using Solnelix.Models;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MissionModelHandle : MonoBehaviour
{
	public static MissionModelHandle Instance { get; private set; }

	private void Awake()
	{
		MissionModel.Instance.RefreshAsync ();
		Instance = this;
	}

	public List<ClassData> GetClassData()
	{
		return MissionModel.Instance.GetAvailableClasses().ToList();
	}

	public Team StartMission(MissionData mission, string password)
	{
		// A null password selects the StartMission overload that takes no password.
		if (password == null)
        {
            return MissionModel.Instance.StartMission(mission);
        }

		return MissionModel.Instance.StartMission(mission, password);
	}

	public void LeaveMatching()
	{
		MissionModel.Instance.LeaveMatching().OnCompleted(leave =>
		{
			if (leave.Success)
			{
				if (leave.Result.Item1)
				{
				}
			}
		});
	}

	public void RequestToForceStart()
	{
		MissionModel.Instance.CurrentTeam.RequestForceStart();
	}

	private void OnDestroy()
	{
		Instance = null;
	}
}
