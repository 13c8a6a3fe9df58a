/*
 * Shows one mini-game slot on an avatar profile, building on GamePlantSet. SetData stores the slot
 * index, clears m_click and passes type, level and name to the base Set. It then picks a frame
 * sprite and level text depending on whether a real type was given.
 */
using UnityEngine;
using Solnelix.Models;

public class AvatarInfoGamePlant : GamePlantSet
{
	[SerializeField]
	private UISprite m_LevelTitle;
	
	[SerializeField]
	private UILabel m_LevelNum;
	
	[SerializeField]
	private UISprite m_BG;
	
	void Start ()
	{
	}
	
	void Update ()
	{
		base.Update ();
	}
	
	public void SetData(int index, int type, int level, string name)
	{
		m_index = index;
		m_click = null;
		// A type of zero or below means no level is known. An empty name marks an unused slot, so
		// the level title is hidden and the number blanked. Otherwise the number shows "?". Each
		// widget is null-checked, so its serialized reference may be left unassigned.
		if (type <= 0) {
			Set (0, 0, name);
			if (name.Equals(string.Empty)) {
				if (m_LevelTitle != null) {
					m_LevelTitle.gameObject.SetActive(false);
				}
				if (m_LevelNum != null) {
					m_LevelNum.text = string.Empty;
				}
			}
			else {
				if (m_LevelNum != null) {
					m_LevelNum.text = "?";
				}
			}
			if (m_BG != null) {
				m_BG.spriteName = "plant_frame1";
			}
		}
		else {
			Set (type, level, name);
			if (m_LevelTitle != null) {
				m_LevelTitle.gameObject.SetActive(true);
			}
			if (m_LevelNum != null) {
				m_LevelNum.text = level.ToString();
			}
			if (m_BG != null) {
				m_BG.spriteName = "plant_frame2";
			}
		}
	}
}
