/*
 * Shows a tutorial story inside a popup. OnSet passes the story parameters to the StoryController.
 * Start waits until the story's textures and avatars have loaded, then scales the panel open and
 * starts playback. OnBackTap, which the story also calls when it ends, scales the panel shut,
 * closes the popup and reports the story's NextScene to the caller. The back key stays off from
 * OnSet until that close finishes.
 */
using Beltelio.UI;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Holoville.HOTween;
using Solnelix;
using Solnelix.Models;

public class TutorialPopupController : PopupBase {
    [SerializeField] private GameObject m_Base;
	[SerializeField] private Camera m_Camera;
    [SerializeField] private StoryController m_Story;

	Action<int> onFinish = null;

	// Configを書いて、ベースの深度、座標を設定する
	public override void Config(int baseCameraDepth, Vector3 position) {
		// Adds to the camera's own depth rather than replacing it: depth 2 with a base of 10 gives
		// 12.
		m_Camera.depth += baseCameraDepth;
		this.transform.localPosition = position;
	}

	public override void OnSet(object data) {
		m_EnableBackKey = GlobalUIController.Instance.EnableBackKey;
		GlobalUIController.Instance.EnableBackKey = false;

		// Index, Now and Total must hold int values, because .Value is read on each of them below.
		Dictionary<string, object> param = data as Dictionary<string, object>;
		// ストーリーの番号
		int? index = param["Index"] as int?;
		// 現在の話数
		int? now = param["Now"] as int?;
		// 全体話数
		int? total = param["Total"] as int?;
		// 終了時のコールバック
		Action<int> callback = param["Callback"] as Action<int>;

		// This is set before SetStory because the story panels copy the current onClose value
		// while SetStory runs.
		m_Story.onClose = OnBackTap;
		m_Story.SetStory(index.Value, now.Value, total.Value);

		onFinish = callback;
	}

	protected override void Initialize() {
		base.Initialize();
	}

	protected override void OnNavigatedTo(NavigationEventArgs e) {
    }

	IEnumerator Start() {
		m_Base.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);

		while(!m_Story.IsReady()) {
			yield return null;
		}
		// Waiting one more frame lets the loaded objects render once before the open tween starts.
		yield return new WaitForEndOfFrame();

		// 幕が開くエフェクト
		SoundManager.Instance.PlaySE("Sound/SE/se_window_pop");
		HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));

		m_Story.Begin();
	}

	public void OnBackTap()
	{
		SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");

		HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack).OnComplete(() => {
			Close(CloseType.Ok);
	        GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;

			if (onFinish != null) {
				// This is the transfer value of the last entry shown, or -1 when no entry was ever
				// shown.
				int nextScene = m_Story.NextScene;
				onFinish(nextScene);
			}
			Debug.Log("Popup OnBackTap Done.");
			}));
	}
}
