using UnityEngine;
using Beltelio.UI;
using System.Collections.Generic;
using System.Text;
using Holoville.HOTween;
using Solnelix;
using Solnelix.Models;

namespace ZendeTra
{
	/// <summary>
	/// 40-19-1 ガチャの出現確率ポップアップ（サーバーから確率一覧を取得して表示）
	/// </summary>
	public class PercentPopupController : PopupBase
	{
		[SerializeField]
		GameObject m_Base;
		[SerializeField]
		Camera m_Camera;
		[SerializeField]
		UILabel m_Title;
		[SerializeField]
		UILabel m_List;
		[SerializeField]
		UILabel m_Caption;

		public override void Config(int baseCameraDepth, Vector3 position)
		{
			m_Camera.depth += baseCameraDepth;
			transform.localPosition = position;
		}

		public override void OnSet(object data)
		{
			Init();

			var option = data as GachaOptionData;
			m_List.text = string.Empty;
			m_Caption.text = SR.GachaPercentage;
			if (option == null)
			{
				return;
			}
			m_Title.text = option.Name;

			GachaModel.Instance.Get_GachaPercent(option.Chassis_Id).OnCompleted(result =>
			{
				if (!result.Success || result.Result == null)
				{
					return;
				}
				m_List.text = Format(result.Result);
			});
		}

		/// <summary>
		/// 確率一覧を1行ずつ「★レア度 名前 確率%」にする
		/// </summary>
		static string Format(List<GachaRateData> rates)
		{
			var text = new StringBuilder();
			foreach (var rate in rates)
			{
				text.Append(new string('★', Mathf.Max(0, rate.Rarity))).Append(' ')
					.Append(rate.Name).Append(' ')
					.Append(rate.Rate.ToString("0.###")).Append("%\n");
			}
			return text.ToString().TrimEnd('\n');
		}

		void Start()
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_window_pop", 1.0f, false);
			m_Base.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
			HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
		}

		public void OnCloseTap()
		{
			if (m_IsDone)
			{
				return;
			}
			m_IsDone = true;

			SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel", 1.0f, false);
			HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack)
				.OnComplete(() =>
				{
					GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;
					Close(CloseType.Ok);
				}));
		}
	}
}
