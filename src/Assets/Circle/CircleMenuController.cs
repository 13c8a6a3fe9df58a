/*
 * Circle top menu. Each button plays the select sound and sends CircleSceneController to the
 * search, recommend, create or invite page. Start hides the create button when
 * CircleSceneController already holds circle data. Once Init has run, re-enabling the object sets
 * a flag that Update consumes on the next frame, calling Init again to restore the menu title.
 */
using Beltelio;
using UnityEngine;
using Beltelio.ServiceCore;

using Solnelix;
using Solnelix.Models;

public class CircleMenuController : NaviItemBase {

	[SerializeField]
	UIGrid m_Grid;

	[SerializeField]
	GameObject CircleCreateButton;

	#region MonoBehaviour methods
	void Start ()
	{
		if (CircleSceneController.Instance.CircleData != null)
		{
			if (CircleCreateButton != null)
			{
				CircleCreateButton.SetActive(false);
			}

			if (m_Grid != null)
			{
				// Lays the grid out again after the create button is hidden.
				m_Grid.Reposition ();
			}
		}
	}
	
	public bool IsInit = false;
	/// <summary>
	/// Set only in OnEnable after the first Init, and cleared by Update before it calls Init.
	/// </summary>
	bool ReloadFlag = false;
	public void Init()
	{
		CircleSceneController.Instance.ChangeTitle (SR.SceneCircleMenu);
		IsInit = true;
	}

	void OnEnable() {
		if (IsInit) {
			ReloadFlag = true;
		}
	}

	// changing effect when popup close
	void Update() {
		if (ReloadFlag) {
			ReloadFlag = false;
			Init();
		}
	}
	#endregion
	
	#region public methods
	public override void SetData (object data)
	{

	}
	//--------------
	public void OnSearchCleck()
	{
		SoundManager.Instance.PlaySE("Sound/SE/se_select");
		// Search and create both open the Input page, differing only in InputMode.
		CircleSceneController.Instance.NavigatePage(CircleSceneController.eNavItem.Input, new CircleInputController.InputParam()
			{
				InputMode = CircleInputController.eInputMode.Search 
			});
	}
	public void OnRecommendCleck()
	{
		SoundManager.Instance.PlaySE("Sound/SE/se_select");		
		CircleSceneController.Instance.NavigatePage(CircleSceneController.eNavItem.Recommend, null);
	}

	public void OnCreateCleck()
	{
		SoundManager.Instance.PlaySE("Sound/SE/se_select");		
		CircleSceneController.Instance.NavigatePage(CircleSceneController.eNavItem.Input, new CircleInputController.InputParam()
			{
				InputMode = CircleInputController.eInputMode.Create 
			});
	}

	public void OnInviteClick()
	{
		SoundManager.Instance.PlaySE("Sound/SE/se_select");	
		CircleSceneController.Instance.NavigatePage(CircleSceneController.eNavItem.Invite, null);
	}
	#endregion
}
