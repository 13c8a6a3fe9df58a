/*
 * Fills the monthly history panel. Start wires the close button to the bonus popup's close handler
 * and titles the panel with the current month. SetData shows the quest description, the two reward
 * banners and their required counts, and OnDestroy unbinds the banner textures from the widgets.
 */
using UnityEngine;
using DeviceNativePlugin;
using System;

//=========================================================
public class CalendarHistoryController : MonoBehaviour
{
	//--------------------------------------------------------------------------------------
	[SerializeField]
	private UILabel _titleLabel;
	
	//--------------------------------------------------------------------------------------
	[SerializeField]
	private UILabel _descrptionLabel;
	
	//--------------------------------------------------------------------------------------
	[SerializeField]
	private UITexture _leftAdPicture;
	
	//--------------------------------------------------------------------------------------
	[SerializeField]
	private UILabel _leftAdNumber;

	//--------------------------------------------------------------------------------------
	[SerializeField]
	private UITexture _rightAdPicture;
	
	//--------------------------------------------------------------------------------------
	[SerializeField]
	private UILabel _rightAdNumber;

	//--------------------------------------------------------------------------------------
	[SerializeField]
	private Transform _closeButtonTranform;


	void Start ()
	{
		// 閉じるボタンの処理は共有のボタンを予めあたるする
		UIEventListener.Get(_closeButtonTranform.gameObject).onClick = ZendeTra.MonthlyBonusPopupController.Instance.OnCloseTapFromHistory;

		DateTime t_Now = DateTime.Today;
		int t_Month = t_Now.Month;
		_titleLabel.text = Solnelix.SR.DailyBoardMonthlyRequest(t_Month);
	}

	//--------------------------------------------------------------------------------------
	public void SetData(Texture bannerLeft, Texture bannerRight, string description, int left, int right)
	{
		_descrptionLabel.text = description;

		// A null banner leaves whatever texture the widget already had. The count labels are
		// optional and are skipped when not assigned.
		if (bannerLeft != null)
		{
			_leftAdPicture.mainTexture = bannerLeft;
		}
		if (bannerRight != null)
		{
			_rightAdPicture.mainTexture = bannerRight;
		}
		
		if (_leftAdNumber != null)
		{
			_leftAdNumber.text = left.ToString();
		}
		
		if (_rightAdNumber != null)
		{
			_rightAdNumber.text = right.ToString();
		}

	}

	void OnDestroy()
	{
		// Clearing both references detaches the banner textures from the widgets when the panel is
		// destroyed.
		_leftAdPicture.mainTexture = null;
		_rightAdPicture.mainTexture = null;
	}
}
