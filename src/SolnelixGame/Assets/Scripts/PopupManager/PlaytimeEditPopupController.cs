/*
 * Lets the player choose play time slots with a check box group and saves up to three values.
 * OnSet takes the current 1-based values and a callback from a dictionary, then checks the
 * matching boxes. OnOkTap turns the checked indexes back into three 1-based values and sends them
 * to the profile model. It hands them to the callback or the profile edit scene, then shrinks and
 * closes the popup.
 */
using UnityEngine;
using System;
using System.Linq;
using Holoville.HOTween;
using Beltelio.UI;
using Solnelix.Models;
using Solnelix;
using System.Collections.Generic;
using Beltelio;
using Beltelio.Data;

namespace ZendeTra
{
	/// <summary>
	/// Playtime设定ポップアップController
	/// </summary>
	public class PlaytimeEditPopupController : PopupBase 
	{
		[SerializeField]
		private GameObject m_Base;
		[SerializeField]
		private Camera m_Camera;

		[SerializeField] UILabel m_Title;
		[SerializeField] UILabel m_Description;
		[SerializeField] CheckBoxGroup m_CheckBoxGroup;
		[SerializeField] List<PlaytimeItem> m_Playtime;

		private Action<int[]> onFinish;

		public override void Config (int baseCameraDepth, Vector3 position)
		{
			m_Camera.depth += baseCameraDepth;
			transform.localPosition = position;
		}

		public override void OnSet (object data)
		{
            // The back key stays off until the close tween restores it.
            m_EnableBackKey = GlobalUIController.Instance.EnableBackKey; 
            GlobalUIController.Instance.EnableBackKey = false;
            var d = data as Dictionary<string, object>;
            var PTimes = d["PlayTimes"] as int[];
            var OnFinished = d["Callback"] as Action<int[]>;
			onFinish = OnFinished;
			m_CheckBoxGroup.Init();

            // Values are 1-based and 0 means an empty slot. For example, {2, 0, 3} taps boxes 1
            // and 2.
            for (int i = 0; i < PTimes.Length; i++)
            {
                if (PTimes[i] == 0)
                    continue;
                m_CheckBoxGroup.OnTapCheckBox(PTimes[i] - 1);
            }




			
			m_Title.text = SR.PlaytimeTitle;
			m_Description.text = SR.PlaytimeDescription;
		}

		protected virtual void Start()
		{
			for(int i = 0 ; i < m_Playtime.Count ; i++)
			{
				// Labels item i with i + 1, matching the 1-based values used in OnSet and OnOkTap.
				m_Playtime[i].Set(i+1);
			}

            SoundManager.Instance.PlaySE("Sound/SE/se_window_pop",1);
            m_Base.transform.localScale = new Vector3(0.2f, 0.2f, 1.0f);
            HOTween.To (m_Base.transform, 0.3f, new TweenParms ()
			            .Prop ("localScale", Vector3.one)
			            .Ease (EaseType.EaseOutBack));
		}

		public void OnOkTap()
		{	
		    SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel",1);


			var currents = m_CheckBoxGroup.GetCurrentCheck();

			// Three slots start at 0 and are filled from the checked indexes plus one. Checked
			// boxes [0, 2] give {1, 3, 0}.
			var result = Enumerable.Repeat(0, 3).ToArray();

			for (int i = 0; i < currents.Count; i++) 
			{
				result[i] = currents[i] + 1;
			}

			ProfileModel.Instance.ChangePlayTimeAsync(result[0],result[1],result[2]);

			// When a callback was given, it receives the values instead of the profile edit scene.
			if (onFinish == null)
				ProfileEditSceneController.Instance.UpdatePlaytime(result);
			else
				onFinish(result);

			HOTween.To (m_Base.transform, 0.3f, new TweenParms ()
			            .Prop ("localScale", Vector3.zero)
			            .Ease (EaseType.EaseInBack)
			            .OnComplete (() => 
					{ 
						Close (CloseType.Ok);
                        GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;	
					}));
		}
	}
}
