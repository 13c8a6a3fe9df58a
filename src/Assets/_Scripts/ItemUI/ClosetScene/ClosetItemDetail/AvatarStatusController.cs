using UnityEngine;

/// <summary>
/// アバター・装備のステータス（HP・テクニック・パワー・ラック）表示
/// </summary>
public class AvatarStatusController : MonoBehaviour
{
	public class AvatarStatus
	{
		public int HP;
		public int Technic;
		public int Power;
		public int Luck;
	}

	[SerializeField] protected UILabel _HPLabel;
	[SerializeField] protected UILabel _TechnicLabel;
	[SerializeField] protected UILabel _PowerLabel;
	[SerializeField] protected UILabel _LuckLabel;

	public virtual void SetStatus(AvatarStatus status)
	{
		_HPLabel.text = status.HP.ToString();
		_TechnicLabel.text = status.Technic.ToString();
		_PowerLabel.text = status.Power.ToString();
		_LuckLabel.text = status.Luck.ToString();
	}
}
