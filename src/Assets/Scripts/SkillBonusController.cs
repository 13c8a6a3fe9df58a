/*
 * Shows this panel with the skill's parameter only when the skill belongs to the current mission's
 * mini game and has one of three time-extension effect types. Otherwise it hides the panel.
 */
using UnityEngine;
using Solnelix.Models;
/// <summary>
/// Truckは特殊効果です。5SP以下は表示しないので注意してください。
/// ボーナス種類
///1 数字とホラードックの時間（10秒とか） World
///2 数字（正義の秤の上の差の数とか） World
///3 スロットの時間延長 Slot
///4 Truckの時間延長 Truck
///5 コインかわいと 全部
///6 経験値増加 全部
///7 親密度増加 全部
/// </summary>
public class SkillBonusController : MonoBehaviour {
	[SerializeField] private UILabel _bonusDescription;
	[SerializeField] private UISprite _skillIcon;
	[SerializeField] private UILabel _skillName;
	[SerializeField] private UILabel _numberLabel;
	[SerializeField] private UILabel _unitLabel;

	public void SetBonusInfo(SkillData skillData) {
		// A null skill, or a skill for another mini game, hides the panel.
		if (skillData != null && skillData.UsableMiniGame == MissionModel.Instance.CurrentTeam.MissionData.MiniGameType) {
			if (skillData.EffectType == SkillEffectType.SLOT_Time ||
			    skillData.EffectType == SkillEffectType.TRUCK_Time ||
			    skillData.EffectType == SkillEffectType.WORD_Time) {
				gameObject.SetActive(true);
				// Only the number label is written here; the other labels keep whatever they
				// already display.
				_numberLabel.text = skillData.Parameter.ToString();
			} else {
				gameObject.SetActive(false);
			}
		} else {
			gameObject.SetActive(false);
		}
	}
}
