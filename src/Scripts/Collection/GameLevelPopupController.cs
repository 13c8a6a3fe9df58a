/*
 * Slides in a detail popup for one minigame level. OnSet reads "class", "thanks" and "Rank" and
 * fills the level header. It then loads the equipment set id stored in PlayerPrefs under a key
 * built from the minigame type, defaulting to 0. Closing slides the content out, resets the menu
 * title and back key, and calls Dispose on the info display so the avatar's earlier set returns.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Beltelio.UI;
using Solnelix.Models;
using Solnelix;

public class GameLevelPopupController : PopupBase 
{
	#region Members

	[SerializeField]
	protected GameObject m_Content;

	[SerializeField]
	protected Camera m_Camera;

	[SerializeField]
	private GameLevelInfoController m_DisplayController;

	[SerializeField]
	private GameLevelController m_GameLevelController;

	#endregion

	#region Methods/
	/// <summary>
	/// Initialize
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize ();
	}
	
	/// <summary>
	/// Start callback
	/// </summary>
	protected void Start()
	{
		GlobalUIController.Instance.SetMenuTitle ("txt_gamelevel_detail");

		SoundManager.Instance.PlaySE( "Sound/SE/se_window_slide" );

		// Starts off-screen at x = -1000 and eases to the origin over 0.3s. The navigation shield
		// is lifted only on arrival.
		m_Content.transform.localPosition = new Vector3( -1000f, 0f,1);
		HOTween.To(m_Content.transform, 0.3f, new TweenParms().Prop ("localPosition", Vector3.zero).Ease (EaseType.EaseInSine).OnComplete(()=>{
			GlobalUIController.Instance.EnableNaviShield (false);
		}));
	}
	
	/// <summary>
	/// Configure the specified baseCameraDepth and position.
	/// </summary>
	/// <param name="baseCameraDepth">Base camera depth.</param>
	/// <param name="position">Position.</param>
	public override void Config( int baseCameraDepth, Vector3 position )
	{
		m_Camera.depth += baseCameraDepth;
		this.gameObject.transform.localPosition = position;
	}
	
	/// <summary>
	/// Raises the set event.
	/// </summary>
	/// <param name="data">Data.</param>
	public override void OnSet( object data )
	{
		// Decode data
		var decodedData = data as Dictionary<string, object>;

		var CData = decodedData ["class"] as ClassData;
		var gData = decodedData ["thanks"] as List<FriendData>;

		var mData = new MissionLevelData (CData);

		int rank = 999999;
		// Convert.ToInt32 takes any boxed number or numeric string. A null entry gives 0, which
		// shows as "--".
		rank = System.Convert.ToInt32(decodedData ["Rank"]);

		m_GameLevelController.SetLevelInfo (mData, CData , rank);

		// For a minigame type X, the key is "MiniGameEquipment_X".
		string type = "MiniGameEquipment_"+ CData.MiniGameType;
		int prefs = PlayerPrefs.GetInt (type,0);
		m_DisplayController.SetData (prefs,gData);
	}
	
	/// <summary>
	/// Raises the back tap event.
	/// </summary>
	public void OnBackTap()
	{
		SoundManager.Instance.PlaySE( "Sound/SE/se_btn_cancel" );

		HOTween.To(m_Content.transform, 0.3f, new TweenParms().Prop ("localPosition", new Vector3 (-1000f, 0f, 0f)).Ease (EaseType.EaseInBack).OnComplete(()=>{
			GlobalUIController.Instance.EnableNaviShield( false );
			// The back key is set to true here rather than restored from a saved state.
			GlobalUIController.Instance.EnableBackKey = true;
			GlobalUIController.Instance.SetMenuTitle ("txt_gamelevel");
			// Dispose runs before Close so that the avatar returns to its earlier equipment set.
			m_DisplayController.Dispose();
			Close( CloseType.Ok );
		} ) );
	}

	#endregion
}
