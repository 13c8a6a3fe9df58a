/*
 * Builds a horizontal, focus-scrolling row of MuseumPictureItemController items, one per available
 * painting, and keeps a MuseumPieceBoardController in step with whichever item is centred. The
 * atlas list passed to CreateView is kept: entry 1 supplies the painting sprites for the items and
 * the zoom view, and entry 0 goes to the board. Arrow taps and scrolling change the centred index.
 * Tapping a completed painting opens a zoomed view, which CloseZoom closes.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Core;
using Solnelix.Models;

public class MuseumPictureViewController : MonoBehaviour
{
	[SerializeField]
	private GameObject m_PicturePrefab;

	[SerializeField]
	private FocusListController m_View;

	[SerializeField]
	private MuseumPieceBoardController m_BoardCtrl;

	[SerializeField]
	private GameObject m_LeftArrow;

	[SerializeField]
	private GameObject m_RightArrow;

	[SerializeField]
	private GameObject m_PictureZoom;

	[SerializeField]
	private UISprite m_PictureZoomSprite;

	[SerializeField]
	private UILabel m_PictureZoomName;

	private List<MuseumPictureItemController> m_Pictures;

	private List<UIAtlas> m_Atlas;

	public Transform View
	{
		get { return this.m_View.BaseTransform; }
	}

	public void CreateView(List<UIAtlas> atlas)
	{
		this.m_Atlas = atlas;
		this.m_BoardCtrl.Preload(20);
		this.m_Pictures = new List<MuseumPictureItemController>();
		IList<PaintData> paintList = PaintModel.Instance.AvailablePaints;
		Debug.Log("絵画の個数" + paintList.Count);
		// Items are spaced 400 units apart starting at -400, so three paintings sit at -400, 0 and
		// 400.
		int posX = -400;
		for (int i = 0 ; i < paintList.Count; i++ )
		{
			GameObject item = this.m_View.AddItem(m_PicturePrefab);
			MuseumPictureItemController picture = item.GetComponent<MuseumPictureItemController>();
			picture.SetData(paintList[i], atlas[1]);
			picture.OnTap = this.OpenZoom;
			Transform view = item.transform;
			view.localPosition = new Vector3(posX, 0, 0);
			posX += 400;
			this.m_Pictures.Add(picture);
		}

		// Hooked up before CenterOn(0), so that centring the first painting can already refresh
		// the board and the arrows.
		this.m_View.OnCenter = this.OnCenterView;
		this.m_View.CenterOn(0);
	}

	public void EnableScroll(bool isEnable)
	{
		this.m_View.enabled = isEnable;
		// Turning scrolling off recentres on the current index, so the view is left on an item
		// rather than wherever a drag stopped.
		if (isEnable == false)
		{
			this.m_View.CenterOn(this.m_View.CenterIndex);
		}
	}

	public bool IsEnableScroll()
	{
		return this.m_View.enabled;
	}

	/// <summary>
	/// Does nothing while scrolling is disabled or at the last painting. OnLeftArrowTap does the
	/// same at index 0.
	/// </summary>
	public void OnRightArrowTap()
	{
		if (this.m_View.enabled == true)
		{
			int index = this.m_View.CenterIndex + 1;
			if (index < this.m_Pictures.Count)
			{
				this.m_View.CenterOn(index);
			}
		}
	}

	public void OnLeftArrowTap()
	{
		if (this.m_View.enabled == true)
		{
			int index = this.m_View.CenterIndex - 1;
			if (index > -1)
			{
				this.m_View.CenterOn(index);
			}
		}
	}

	public void OpenZoom()
	{
		// Only completed paintings zoom. The atlas is attached here and cleared in CloseZoom's
		// completion callback.
		if (m_Pictures[this.m_View.CenterIndex].Data.CurrentProgress != null && m_Pictures[this.m_View.CenterIndex].Data.CurrentProgress.IsCompleted == true)
		{
			// SE
			SoundManager.Instance.PlaySE("Sound/SE/se_select_move_02");
			this.m_PictureZoomSprite.atlas = this.m_Atlas[1];
			this.m_PictureZoom.gameObject.SetActive(true);
			this.m_PictureZoomSprite.spriteName = string.Format("Pic_{0:D2}", this.m_Pictures[this.m_View.CenterIndex].PicId);
			this.m_PictureZoomName.text = this.m_Pictures[this.m_View.CenterIndex].Data.Title;
			Transform trans = this.m_PictureZoomSprite.transform;
			// Starting from zero scale lets the 0.3 s EaseOutBack tween pop the image up to full
			// size.
			trans.localScale = Vector3.zero;
			HOTween.To(
				trans,
				0.3f,
				new TweenParms()
				.Prop("localScale", Vector3.one)
				.Ease(EaseType.EaseOutBack)
			);
		}
	}

	public void CloseZoom()
	{
		// SE
		SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");
		Transform trans = this.m_PictureZoomSprite.transform;
		HOTween.To(
			trans,
			0.3f,
			new TweenParms()
			.Prop("localScale", Vector3.zero)
			.Ease(EaseType.EaseInBack)
			.OnComplete(()=>
			{
				this.m_PictureZoom.gameObject.SetActive(false);
				this.m_PictureZoomSprite.atlas = null;
			})
		);
	}

	private void OnCenterView()
	{
		this.m_BoardCtrl.SetPicture(this.m_Pictures[this.m_View.CenterIndex], this.m_Atlas[0]);
		// SE
		SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap2");
		// With a single painting, index 0 is also the last one. This first branch wins, so the
		// right arrow stays shown.
		if (this.m_View.CenterIndex == 0)
		{
			this.m_LeftArrow.SetActive(false);
			this.m_RightArrow.SetActive(true);
		}
		else if (this.m_View.CenterIndex == this.m_Pictures.Count - 1)
		{
			this.m_LeftArrow.SetActive(true);
			this.m_RightArrow.SetActive(false);
		}
		else
		{
			this.m_LeftArrow.SetActive(true);
			this.m_RightArrow.SetActive(true);
		}

		// 現状下部に配置する画像はy座標が0に合う絵ばかり
		// 中央に来たらy座標は0なのだが実際には誤差により-が入ることが多い
		// そのため、中央に来たら0に強制
		Vector3 pos = this.m_View.BaseTransform.localPosition;
		pos.y = 0;
		this.m_View.BaseTransform.localPosition = pos;
	}
}
