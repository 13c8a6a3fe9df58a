/*
 * Shows a sort popup that scales in on Start and closes by shrinking away. OnSet takes the
 * caller's callback from the "SortResult" entry and gives it to the sort controller, with
 * OnClickSort chained after it. Confirming a sort therefore reports the code to the caller first
 * and then closes the popup the same way the back button does. The global back key is saved and
 * disabled in OnSet, and restored only when the close tween ends.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Beltelio.UI;
using Solnelix;
using LitJson;

public class AlertSortPopupController : PopupBase 
{
	#region Members

	[SerializeField]
	protected GameObject m_Base;

	[SerializeField] 
	protected Camera m_Camera;

	[SerializeField]
	protected AlertSortController m_SortController;
	#endregion

	#region Methods/

	/// <summary>
	/// Configure the specified baseCameraDepth and position.
	/// </summary>
	/// <param name="baseCameraDepth">Base camera depth.</param>
	/// <param name="position">Position.</param>
	public override void Config( int baseCameraDepth, Vector3 position )
	{
		// The popup camera's depth is added to the caller's base depth rather than replaced.
		m_Camera.depth += baseCameraDepth;
		this.gameObject.transform.localPosition = position;
	}
	
	/// <summary>
	/// Raises the set event.
	/// </summary>
	/// <param name="data">Data.</param>
	public override void OnSet( object data )
	{
		// The earlier back-key state is kept so that closing can restore it.
		m_EnableBackKey = GlobalUIController.Instance.EnableBackKey;
		GlobalUIController.Instance.EnableBackKey = false;
		var decodedData = data as Dictionary<string, object>;
		var callback = decodedData ["SortResult"] as System.Action<int>;

		if (m_SortController != null) {
			m_SortController.m_Callback = callback;
			// += appends OnClickSort after the caller's delegate, so the caller gets the code
			// before closing starts. If no callback was passed, only OnClickSort runs.
			m_SortController.m_Callback += OnClickSort;	
		}
	}
	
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
	void Start()
	{		
		SoundManager.Instance.PlaySE( "Sound/SE/se_window_pop" );
		// Starts at 20% scale and tweens to full size over 0.3s, overshooting slightly.
		m_Base.transform.localScale = new Vector3( 0.2f, 0.2f, 1f );
		HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop ("localScale", Vector3.one).Ease (EaseType.EaseOutBack));
	}
	
	/// <summary>
	/// Raises the back tap event.
	/// </summary>
	public void OnBackTap()
	{
		SoundManager.Instance.PlaySE( "Sound/SE/se_btn_cancel" );
		
		HOTween.To(m_Base.transform, 0.3f, new TweenParms().Prop ("localScale", Vector3.zero).Ease (EaseType.EaseInBack).OnComplete( () => {
			Close( CloseType.Ok );
			// The back key stays disabled until the shrink animation has finished.
			GlobalUIController.Instance.EnableBackKey = m_EnableBackKey;
		} ) );
	}

	/// <summary>
	/// 決定時の処理
	/// </summary>
	private void OnClickSort(int opt) {
		OnBackTap ();
	}
	#endregion
}
