/*
 * Popup for choosing a piece to give to another player. OnSet stores the close callback and the
 * recipient's profile and appearance from a dictionary, and PieceController reads them through the
 * static Instance when a send is confirmed. Start plays a pop sound and tweens the base from 0.2
 * scale to full size; the piece table is shown only when that tween ends. OnNoTap shrinks the base
 * to zero, runs the close callback, then closes with a cancel result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UI;
using Solnelix.Models;
using Beltelio;
using Beltelio.UI;
using Solnelix;
using Metaps;
using Holoville.HOTween;

namespace ZendeTra {
	public class SendGiftPage : PopupBase {

		#region SerializeField

		[SerializeField] private UIToggle _myItemButton;
		[SerializeField] private ViewMyItemTableViewController _myItemTableViewController;
		
		
		[SerializeField] private UIToggle _pieceButton;
		[SerializeField] private PieceTableViewController _pieceTableViewController;
		[SerializeField] protected GameObject m_Base;
		[SerializeField] protected Camera m_Camera;

		#endregion

		#region Protected field
		protected Action m_YesCallback = null;
		protected bool m_IsYesCallback = false;
		#endregion

		#region Private field
		
		private bool m_IsFirstTime = false;

		private Action _OnCloseClick;
		#endregion

		#region Public property
		/// <summary>
		/// Gets or sets the instance.
		/// </summary>
		/// <value>The instance.</value>
		public static SendGiftPage Instance { get; private set; }
		public PlayerInfoSlim OtherProfile {get; private set; }
		public AvatarAppearance OtherAppearance {get; private set; }

		public int PlayerID { get; private set; }
		public BasicGiftData.EnteranceType EnteranceType;
		#endregion

		#region Public methods

		public override void Config(int baseCameraDepth, Vector3 position) {
			// Adds the given base depth to the camera's configured depth.
			m_Camera.depth += baseCameraDepth;
			transform.localPosition = position;
		}

		public override void OnSet(object data) {
			// Null data leaves the recipient and close callback unset; otherwise the data must be
			// a dictionary holding all three keys, since the dictionary indexer throws on a
			// missing key.
			if(data == null) return;
			var dataList = data as Dictionary<string, object>;

			_OnCloseClick = dataList["OnCloseClick"] as Action;

			OtherProfile = dataList["PlayerInfoSlim"] as PlayerInfoSlim;
			OtherAppearance = dataList["AvatarAppearance"] as AvatarAppearance;
		}
		
		#endregion

		#region Private methods

		#region MonoBehaviour Implementation
		protected override void Initialize() {
			base.Initialize();
			Instance = this;
		}

		// Use this for initialization
		protected virtual void Start () {
			
			// Lets the first OnFriendButtonClick, fired by the opening tween, skip the select
			// sound.
			m_IsFirstTime = true;


			SoundManager.Instance.PlaySE("Sound/SE/se_window_pop");

			m_Base.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
			HOTween.To(m_Base.transform, 0.3f, new TweenParms()
			           .Prop("localScale", Vector3.one)
			           .Ease(EaseType.EaseOutBack)
						
			           .OnComplete(() => {
				// Called with no sender; it only shows the piece table.
				OnFriendButtonClick(null);
			}));

		}
		
		
		
		#region custom method

		private void OnFriendButtonClick(UnityEngine.GameObject go)
		{
			if (m_IsFirstTime) {
				m_IsFirstTime = false;
			} else {
				SoundManager.Instance.PlaySE("Sound/SE/se_select");
			}

			_pieceTableViewController.SetIsVisible(true);
		}
		
		
		
		private void OnRequestButtonClick(UnityEngine.GameObject go)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_select");

			_pieceTableViewController.SetIsVisible(true);
			_myItemTableViewController.SetIsVisible(false);
		}

		/// <summary>
		/// PieceController calls this after a piece is sent so the counts refresh.
		/// </summary>
		public void ReloadDataOfPiece()
		{
			_pieceTableViewController.ReloadData();
		}
		
		public void ReloadDataOfItem()
		{
			_myItemTableViewController.ReloadData();
		}
		#endregion
		
		#endregion
		
		
		#endregion

		#region MonoBehaviour Implementation

		#region OnEvent
		/// <summary>
		/// No taped.
		/// </summary>
		public void OnNoTap() {
			m_IsYesCallback = false;
			SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");
			
			// The close callback and Close run only after the shrink tween finishes.
			HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.zero)
			           .Ease(EaseType.EaseInBack)
			           .OnComplete(() => {
				if (_OnCloseClick != null)
				{
					_OnCloseClick();
				}

				Close(CloseType.Cancel);
			}));
			
		}
		#endregion

		#endregion

	}

}
