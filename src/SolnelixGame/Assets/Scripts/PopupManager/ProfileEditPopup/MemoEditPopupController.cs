/*
 * Edits the profile's one-line comment through a UIInput and shows how many characters remain.
 * OnSet turns off the back key and takes optional Change and Finish actions. OnMemoLabelChange
 * marks the text as edited and updates the counter. OnOkTap saves the text only if it was edited,
 * then shrinks and closes the popup, restores the back key and runs Finish.
 */
using UnityEngine;
using System;
using Holoville.HOTween;
using Beltelio.UI;
using Solnelix.Models;
using Solnelix;
using System.Collections.Generic;
using Beltelio;

namespace ZendeTra
{
	/// <summary>
	/// 短评修改ポップアップController
	/// </summary>
	public class MemoEditPopupController : PopupBase 
	{
		[SerializeField]
		protected GameObject m_Base;
		[SerializeField]
		protected Camera m_Camera;

		[SerializeField] protected UILabel m_MemoLabel;
		[SerializeField] protected UILabel m_CountLabel;
		[SerializeField] protected UIInput m_Input;

        [SerializeField]
        protected int m_LimitLength = 24;
		
		/// <summary>
		/// Reset in Start and set by any label change. Unedited text is never sent.
		/// </summary>
		protected bool m_HaveChange;

        private Action onChange;
        private Action onFinish;

		
		public override void Config (int baseCameraDepth, Vector3 position)
		{
			m_Camera.depth += baseCameraDepth;
			transform.localPosition = position;
		}
		public override void OnSet (object data)
		{
            m_EnableBackKey = GlobalUIController.Instance.EnableBackKey; 
            GlobalUIController.Instance.EnableBackKey = false;
            base.OnSet(data);

            // Null data leaves both callbacks null, and each key is optional.
            if (data != null)
            {
                var d = data as Dictionary<string, object>;
                if (d.ContainsKey("Change"))
                {
                    this.onChange = d["Change"] as Action;
                }
                if (d.ContainsKey("Finish"))
                {
                    this.onFinish = d["Finish"] as Action;
                }
            }
		}
		
		protected virtual void Start()
		{
            SoundManager.Instance.PlaySE("Sound/SE/se_window_pop",1);
			m_HaveChange = false;
			// Focuses the input as soon as the popup opens.
			m_Input.isSelected = true;
			m_Base.transform.localScale = new Vector3(0.2f, 0.2f, 1.0f);
			HOTween.To (m_Base.transform, 0.3f, new TweenParms()
			            .Prop("localScale", Vector3.one)
			            .Ease(EaseType.EaseOutBack));
		}
		public virtual void OnOkTap()
		{	
		    SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel",1);

			if (m_HaveChange)
			{
                // Text longer than 24 characters shows an error prompt and returns before the
                // close tween, so the popup stays open for editing.
                if (m_MemoLabel.text.Length > 24)
                {
                    PopUp.CreateCommonPrompt("エラー", "ひとことコメントは最大24文字です。", null, null);
                    return;
                }
                //ChangeProfile
				ProfileModel.Instance.ChangeStatusMessageAsync(m_MemoLabel.text)
                    .OnCompleted( (Operation result) => 
					{
						// The code below runs whether or not the save succeeded. It notifies
						// onChange if given, otherwise the profile edit scene.
						if (!result.Success)
						{
							//error
						}
                        if (this.onChange == null)
                        {
                            ProfileEditSceneController.Instance.UpdateMemo();
                        }
                        else
                        {
                            this.onChange();
                        }
					});
			}

			// The close tween starts at once and does not wait for the save to complete.
			HOTween.To (m_Base.transform, 0.3f, new TweenParms ()
			            .Prop ("localScale", Vector3.zero)
			            .Ease (EaseType.EaseInBack)
			            .OnComplete (() => 
					{ 
						Close (CloseType.Ok);
                        GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;

                        if (this.onFinish != null)
                        {
                            this.onFinish();
                        }
					}));
		}
		
		public void OnMemoLabelChange()
		{
			m_HaveChange = true;
            // Remaining characters. With the limit at 24, 20 characters show "あと4文字", and 25
            // characters make this negative and show the overflow text.
            int a = m_LimitLength - m_MemoLabel.text.Length;
			if ( a >= 0 )
			{
				m_CountLabel.text = string.Format("あと{0}文字", (m_LimitLength - m_MemoLabel.text.Length));
			}
			else
			{
				m_CountLabel.text = "文字数オーバーです";
			}
		}
	}
}
