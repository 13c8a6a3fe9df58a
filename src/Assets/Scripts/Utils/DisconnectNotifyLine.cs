/*
 * Shows a sliding notification line with a player's message and a separate popup that can close
 * itself after a timer. Init must run first: it stores the line's resting position, creates the
 * wait queue and hides the popup. ShowLine slides the line in, holds it, then slides it out;
 * HideLineCompleted then plays the next queued message or deactivates the object. ShowPopup,
 * OnBackButtonTap and Update share m_PopupFlg and m_OutCount, which Update counts down once per
 * frame.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

public class DisconnectNotifyLine : MonoBehaviour
{
	[SerializeField]
	protected Transform m_LineBase;
	[SerializeField]
	private UITexture m_Icon;
	[SerializeField]
	protected UILabel m_PlayerName;
	[SerializeField]
	protected UILabel m_Message;
	[SerializeField]
	protected UISprite[] m_Backgrounds;
	[SerializeField]
	protected UIWidget m_TextBackground;
	private Vector3 m_ShowPosition;
	private Vector3 m_HidePosition;
	private bool m_IsBusy;
	private Queue<DisconnectNotifyLineData> m_WaitLine;
	private MiniGameDefineBase m_Define;
	[SerializeField]
	protected Transform m_PopupBase;
	[SerializeField]
	protected GameObject m_PopupParent;
	private bool m_PopupFlg;
	private int m_OutCount;
	private Action m_EndAction;
	public void Init(MiniGameDefineBase a_Define)
	{
		base.gameObject.SetActive(false);
		this.m_Define = a_Define;
		if (this.m_LineBase != null)
		{
			this.m_IsBusy = false;
			this.m_LineBase.gameObject.SetActive(false);
			this.m_ShowPosition = this.m_LineBase.localPosition;
			this.m_HidePosition = this.m_LineBase.localPosition;
			// The hidden position is the shown one moved 500 units left, e.g. shown x 120 gives
			// hidden x -380.
			this.m_HidePosition.x = this.m_HidePosition.x - 500f;
			this.m_WaitLine = new Queue<DisconnectNotifyLineData>();
		}
		this.PopupInit();
	}
	public void ShowLine(string a_Message, string playerName, int playerIndex)
	{
		if (this.m_LineBase == null)
		{
			return;
		}
		if (this.m_Define == null)
		{
			return;
		}
		// Messages that arrive while a line is on screen or before player icons have loaded are
		// queued. Queued entries are replayed only from HideLineCompleted.
		if (this.m_IsBusy || !this.m_Define.Get_PlayerIconLoadEnd)
		{
			DisconnectNotifyLineData item = new DisconnectNotifyLineData(a_Message, playerName, playerIndex);
			this.m_WaitLine.Enqueue(item);
			return;
		}
		this.m_IsBusy = true;
		this.m_PlayerName.text = playerName;
		this.m_TextBackground.enabled = false;
		this.m_Message.text = a_Message;
		for (int i = 0; i < this.m_Backgrounds.Length; i++)
		{
			// playerIndex indexes Utilities.PresetColor directly, so it must be within that
			// array's range.
			this.m_Backgrounds[i].color = Utilities.PresetColor[playerIndex];
		}
		this.m_TextBackground.enabled = true;
		this.m_LineBase.localPosition = this.m_HidePosition;
		this.m_LineBase.gameObject.SetActive(true);
		base.gameObject.SetActive(true);
		this.m_Define.Set_PlayerIcon(this.m_Icon, playerIndex);
		HOTween.To(this.m_LineBase, 0.3f, new TweenParms().Prop("localPosition", this.m_ShowPosition).Ease(EaseType.EaseOutQuad));
		// Both tweens start together. The 2.8 s delay means the line slides in over 0.3 s, rests
		// about 2.5 s, then slides out, ending near 3.1 s.
		HOTween.To(this.m_LineBase, 0.3f, new TweenParms().Prop("localPosition", this.m_HidePosition).Ease(EaseType.EaseInQuad).Delay(2.8f).OnComplete(new TweenDelegate.TweenCallback(this.HideLineCompleted)));
	}
	private void HideLineCompleted()
	{
		if (this.m_LineBase == null)
		{
			return;
		}
		// Cleared before dequeuing so that the ShowLine call below plays the next message at once
		// instead of queuing it again.
		this.m_IsBusy = false;
		if (this.m_WaitLine.Count > 0)
		{
			DisconnectNotifyLineData disconnectNotifyLineData = this.m_WaitLine.Dequeue();
			this.ShowLine(disconnectNotifyLineData.Message, disconnectNotifyLineData.PlayerName, disconnectNotifyLineData.PlayerIndex);
		}
		else
		{
			this.m_LineBase.gameObject.SetActive(false);
			base.gameObject.SetActive(false);
		}
	}
	private void PopupInit()
	{
		this.m_PopupParent.SetActive(false);
		this.m_PopupFlg = false;
		this.m_OutCount = -1;
	}
	public void ShowPopup(Action a_EndAction)
	{
		if (a_EndAction != null)
		{
			// Counted in Update frames, so at 60 frames per second the popup closes itself after
			// about 30 seconds.
			this.m_OutCount = 1800;
			this.m_EndAction = a_EndAction;
		}
		else
		{
			// A negative count turns the timer off, so a popup shown without an action stays open
			// until the back button is tapped.
			this.m_OutCount = -1;
			this.m_EndAction = null;
		}
		this.m_PopupFlg = true;
		base.gameObject.SetActive(true);
		this.m_PopupParent.SetActive(true);
		if (a_EndAction != null)
		{
			this.m_PopupBase.localScale = Vector3.zero;
			HOTween.To(this.m_PopupBase, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
		}
		else
		{
			this.m_PopupBase.localScale = Vector3.one;
		}
	}
	public void OnBackButtonTap()
	{
		if (!this.m_PopupFlg)
		{
			return;
		}
		// Resetting to -1 stops the countdown, and clearing m_PopupFlg afterwards makes further
		// taps do nothing, so the end action runs at most once per popup.
		this.m_OutCount = -1;
		if (this.m_EndAction != null)
		{
			this.m_EndAction();
		}
		this.m_PopupFlg = false;
	}
	private void Update()
	{
		if (this.m_OutCount < 0)
		{
			return;
		}
		if (this.m_PopupFlg)
		{
			this.m_OutCount--;
			// Starting from 1800, the count goes below zero on the 1801st frame, which triggers
			// the same path as a tap.
			if (this.m_OutCount < 0)
			{
				this.OnBackButtonTap();
			}
		}
	}
}
