/*
 * Page that switches between the player's item table and piece table. Initialize publishes it
 * through the static Instance so the tables and piece cells can read its EnteranceType. Start sets
 * the global UI title, hides the right group except the back button and enables back navigation.
 * It then wires the two toggles; each plays the select sound and shows one table while hiding the
 * other.
 */
using UnityEngine;

using Holoville.HOTween;
using Beltelio;

using Solnelix;
using Solnelix.Models;

namespace ZendeTra {
	/// <summary>
	/// Add type popup.
	/// </summary>
	public class MyItemAndPiecePage : TorlaNorPage {
		
		#region SerializeField
		
		[SerializeField] private UIToggle _myItemButton;
		[SerializeField] private ViewMyItemTableViewController _myItemTableViewController;
		[SerializeField] private UIToggle _pieceButton;
		[SerializeField] private PieceTableViewController _pieceTableViewController;
		#endregion
		
		#region Private field
		
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets or sets the instance.
		/// </summary>
		/// <value>The instance.</value>
		public static MyItemAndPiecePage Instance { get; private set; }
		#endregion


		/// <summary>
		/// Not assigned in this class; its value decides how the tables lay out rows and how piece
		/// clicks behave.
		/// </summary>
		public BasicGiftData.EnteranceType EnteranceType;
		#region MonoBehaviour Implementation
		protected override void Initialize() {
			base.Initialize();
			Instance = this;
		}

		// Use this for initialization
		void Start () 
		{

			GlobalUIController.Instance.SetTitle(this);
			GlobalUIController.Instance.HideRightGroupButBackBtn();
			GlobalUIController.Instance.Show(true);
			IsBackEnable = true;
	
			#region custom method
			// The item toggle runs OnFriendButtonClick, and the piece toggle runs
			// OnRequestButtonClick.
			UIEventListener.Get(_myItemButton.gameObject).onClick = OnFriendButtonClick;
			UIEventListener.Get(_pieceButton.gameObject).onClick = OnRequestButtonClick;
			#endregion
			
		}

		
		#endregion
		#region custom method
		
		private void OnFriendButtonClick(UnityEngine.GameObject go)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_select");
			_myItemTableViewController.SetIsVisible(true);
			_pieceTableViewController.SetIsVisible(false);
		}
		
		
		
		private void OnRequestButtonClick(UnityEngine.GameObject go)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_select");
			_pieceTableViewController.SetIsVisible(true);
			_myItemTableViewController.SetIsVisible(false);
		}
		#endregion
		
		
	}
}
