/*
 * Runs the monthly bonus popup. OnSet stores the mission list, the clear-count text and the close
 * callback, and moves the content off screen. Start then hides the content at near-zero scale,
 * fetches the monthly board info and waits for the banner asset bundles to load. It then publishes
 * itself as Instance and plays the opening tween, after which the task table is shown.
 * OnCalendarClick pushes the history calendar page with the loaded data, and OnCloseTap plays a
 * closing tween before running the callback and closing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Beltelio.UI;
using Solnelix.Models;
using DeviceNativePlugin;
using Holoville.HOTween;
using Holoville.HOTween.Core;

namespace ZendeTra
{
	//=========================================================
	public class MonthlyBonusPopupController : PopupBase 
	{
		//---------------------------------------------------------------------
		[SerializeField]
		private GameObject m_Content;

		[SerializeField]
		private Camera[] m_Cameras = null;

		public UINavigation MainNavigation;

		[SerializeField]
		private UINavigationItem m_RootNavgationItem;

		[SerializeField]
		private GameObject m_HistoryCalendarNavigationItem;

		public static MonthlyBonusPopupController Instance { get; private set;}

		//---------------------------------------------------------------------
		System.Action m_CloseCallback;
		
		//---------------------------------------------------------------------
		[SerializeField]
		private TaskTableView _taskTableViewController;
		
		//---------------------------------------------------------------------
		private List<DailyMission> m_DailyMissions;

		//---------------------------------------------------------------------
		public override void Config(int baseCameraDepth, Vector3 position)
		{
			transform.localPosition = position;

			for(int idx = 0; idx < m_Cameras.Length; ++idx)
			{
				// Depths are added to rather than set, so each call shifts the cameras further by
				// baseCameraDepth.
				m_Cameras[idx].depth += baseCameraDepth;
			}
		}
		
		//---------------------------------------------------------------------
		public override void OnSet(object data)
		{
			Dictionary<string, object> dic = data as Dictionary<string, object>;
			m_DailyMissions = dic["DailyMission"] as List<DailyMission>;
			m_ClearCountLabel.text = dic["ClearNumber"] as string;
			// The callback is read from the CallBack key, spelled with a capital B. OnCloseTap
			// invokes it directly, so it has to be supplied.
			m_CloseCallback = dic["CallBack"] as System.Action;

			string cloverBackGround = dic["CloverName"] as string;

			// Start's continuation adds the banner loaders to this dictionary, so OnSet must run
			// before that continuation fires.
			m_Loader = new Dictionary<string, SLoadObj>();

			m_Content.transform.localPosition = new Vector3(9999, 0, 0);
		}
		
		//---------------------------------------------------------------------
		[SerializeField]
		private UILabel m_ClearCountLabel;

		[SerializeField]
		private UITexture m_CloverTexture;


		[SerializeField]
		private UIButton m_HistoryButton;
		
		private MonthlyBoardInfo m_MonthyInfo;
		
		private Dictionary<string, SLoadObj> m_Loader;
		private List<Texture> m_Texture;

		public IEnumerator Start ()
		{
			//この時点で見えないようにしてないと、アニメーションの最初のほうで、スケールが1でローカルポジションが0なので見えてしまう。
			m_Content.transform.localScale = new Vector3(0.001f, 0.001f, 1.0f);
			m_Content.transform.localPosition = Vector3.zero;

			bool done = false;
			DailyMissionModel.Instance.GetMonthlyQuestInfoAsync().ContinueWith( item => 
			{
				m_MonthyInfo = item.Result;

				// バナー画像取得 
				string leftBackGround = m_MonthyInfo.Reward1AssetBundleName;
				string rightBackGround = m_MonthyInfo.Reward2AssetBundleName;

				// A null or empty bundle name adds no loader, so that side ends up without a
				// texture.
				if (leftBackGround != null && !leftBackGround.Equals(string.Empty)) 
				{
					SLoadObj loader = ResourceManager.Instance.LoadRequestStr("Textures/BannerQuest/" + leftBackGround, string.Empty, EResDataType.ASSET_BUNDLE);
					m_Loader.Add("Left", loader);
				}
				
				if (rightBackGround != null && !rightBackGround.Equals(string.Empty)) 
				{
					SLoadObj loader = ResourceManager.Instance.LoadRequestStr("Textures/BannerQuest/" + rightBackGround, string.Empty, EResDataType.ASSET_BUNDLE);
					m_Loader.Add("Right", loader);
				}
			
			})
				.OnCompleted(result => 
			{
				done = true;
			});

			// Polls once per frame until OnCompleted has set done.
			while(!done)
			{
				yield return null;
			}
			
			if(m_Loader != null)
			{
				foreach(string key in m_Loader.Keys)
				{
					// Every queued loader must finish before any texture is read from it.
					while(m_Loader[key].isLoaded == false)
					{
						yield return null;
					}
				}
				
				if(m_Loader.ContainsKey("Clover"))
				{
					m_CloverTexture.mainTexture = m_Loader["Clover"].getTexture2D();
				}

				// The list is ordered left then right. If only the right banner loaded, it sits at
				// index 0, and CalendarNavigationItem then shows it on the left.
				m_Texture = new List<Texture>();
				
				if(m_Loader.ContainsKey("Left"))
				{
					m_Texture.Add(m_Loader["Left"].getTexture2D());
				}
				
				if(m_Loader.ContainsKey("Right"))
				{
					m_Texture.Add(m_Loader["Right"].getTexture2D());
				}
			}

			SoundManager.Instance.PlaySE("Sound/SE/se_window_pop");

			// Instance is published only after loading, and the history panel's close button
			// depends on it.
			Instance = this;
			
			MainNavigation.RootNavigationItem = m_RootNavgationItem;
			
			// 表示オフを開くで行うことでscale1 postion0は初めて解除される
			m_Content.transform.localScale = new Vector3(0.2f, 0.2f, 1.0f);
			m_Content.transform.localPosition = Vector3.zero;
			HOTween.To(
				m_Content.transform, 
				0.4f, 
				new TweenParms()
				.Prop("localScale",Vector3.one)
	            .Ease(Holoville.HOTween.EaseType.EaseOutBack)
				.OnComplete(delegate
				{
					// The task table is filled only once the opening tween has finished.
					_taskTableViewController.SetIsVisible(true);
					_taskTableViewController.ReloadData(m_DailyMissions);
				})
			);
		}
		//---------------------------------------------------------------------
		public void OnCloseTapFromHistory(GameObject go)
		{
			// Adapts the GameObject-argument click handler used by UIEventListener to OnCloseTap.
			OnCloseTap();
		}
		
		//---------------------------------------------------------------------
		public void OnCloseTap()
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");

			HOTween.To(
				m_Content.transform, 
				0.3f, 
				new TweenParms()
				.Prop("localScale",Vector3.zero)
	            .Ease(Holoville.HOTween.EaseType.EaseInBack)
				.OnComplete(delegate
				{
					// The callback runs before Close, once the content has shrunk to zero.
					m_CloseCallback();
					Close(CloseType.Ok);
				})
			);
		}

		//---------------------------------------------------------------------
		public void OnCalendarClick()
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_select");
			
			int clearCount = 0;
			
			for(int i=0; i < m_DailyMissions.Count; i++)
			{
				// Only missions whose count equals the target exactly are counted. For example,
				// with 3/3, 1/3 and 5/5 the result is 2.
				if(m_DailyMissions[i].CurrentClearCount == m_DailyMissions[i].TargetClearCount)
				{
					clearCount ++;
				}
			}
			
			// These keys match the ones CalendarNavigationItem.SetData reads.
			Dictionary<string, object> data = new Dictionary<string, object>();

			data.Add("Monthly", m_MonthyInfo);
			data.Add("Completed", clearCount);
			data.Add("Texture", m_Texture);

			MainNavigation.PushNavigationItem<CalendarNavigationItem>(m_HistoryCalendarNavigationItem, data);
		}
		
		public void Reset()
		{
			UIPanel panel = _taskTableViewController.GetComponent<UIPanel>();
			// Flags the task table's UIPanel for NGUI to rebuild.
			panel.SetDirty();
		}
	}
}
