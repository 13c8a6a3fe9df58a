/*
 * Shows the avatar wearing a chosen equipment set, plus one thank-you cell per friend. Awake
 * records the current set id. SetData switches the avatar to the set with the given id and shows
 * its position. Dispose switches back to the recorded set, so Dispose must run before the display
 * goes away.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Solnelix;
using Solnelix.Models;

public class GameLevelInfoController : AvatarInforDisplayController {

	[SerializeField]
	UILabel _setName;

	[SerializeField]
	UILabel _setNum;

	[SerializeField]
	GameObject _thankEmpty;

	[SerializeField]
	GameObject _thankBase;

	[SerializeField]
	GameObject _thankPrefab;

	[SerializeField]
	int _thankLimit;

	int _nowSet;

	void Awake()
	{
		// The set id recorded before SetData changes it, which Dispose restores.
		_nowSet = ProfileModel.Instance.CurrentPlayer.Avatar.CurrentEquipmentSet.Id;
		base.Awake ();
	}

	// Use this for initialization
	void Start () {

		base.Start ();
		if (_setName != null)
			_setName.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void Dispose()
	{
		ProfileModel.Instance.CurrentPlayer.Avatar.ChangeCurrentEquipmentSet(_nowSet);
		base.Dispose ();
	}

	public void SetData(int id , List<FriendData> thanks)
	{
		int size = thanks.Count;

		for (int i = 0; i < size; i++) {

			var prefab = NGUITools.AddChild(_thankBase,_thankPrefab);
			var cell = prefab.GetComponent<GameLevelCellController>();
			cell.UpdateCellData(thanks[i]);
		}

		// The empty marker appears only when the thanks list has no entries.
		if (size == 0)
			_thankEmpty.SetActive(true);
		else
			_thankEmpty.SetActive(false);

		var sets = ProfileModel.Instance.CurrentPlayer.EquipmentSets.ToList ();
		var setData = sets.Find(n=>n.Id == id);

		// If no set matches the id, the avatar and the number stay as they were.
		if (setData != null)
		{
			int num = sets.IndexOf(setData);

			ProfileModel.Instance.CurrentPlayer.Avatar.ChangeCurrentEquipmentSet(setData.Id);
			// The shown number is 1-based, so the set at index 2 shows "3".
			num += 1;
			_setNum.text = num.ToString();
		}
		UserMode ();

	}
}
