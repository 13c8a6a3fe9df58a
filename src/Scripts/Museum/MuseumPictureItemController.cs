/*
 * Shows one painting covered by a grid of pieces, built from a PaintData. SetData must run first:
 * it creates one piece GameObject per required piece at a position from PiecePositionCreator, and
 * hides the pieces already set. A piece counts as open when its GameObject is inactive. UpdateData
 * only refreshes Data and RemainPieces and leaves the sprites alone. ShowCollectCompletedAnim
 * plays the completion effect and ends with a reward popup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using ZendeTra;
using Solnelix.Models;

public class MuseumPictureItemController : MonoBehaviour
{
	[SerializeField]
	private GameObject m_PiecePrefab;

	[SerializeField]
	private GameObject m_PiecesParent;

	[SerializeField]
	private UISprite m_Picture;

	[SerializeField]
	private Animation m_ShineAnim;

	public Action OnTap;

	private List<GameObject> m_PiecesSprites;

	public bool CanFit
	{
		get
		{
			return (this.Data.CurrentProgress == null || this.Data.CurrentProgress.IsCompleted == false); 
		}
	}

	/// <summary>
	/// True when some required piece has progress but is not yet set. For example, three pieces
	/// with progress and one set gives 3 &gt; 1.
	/// </summary>
	public bool CanContinueFit
	{
		get
		{
			int count = this.Data.RequiredPieces.Count;
			int completeCount = 0;
			int setCount = 0;

			for (int i = 0; i < count; i++)
			{
				if (this.Data.RequiredPieces[i].CurrentProgress != null)
				{
					completeCount++;
					if (this.Data.RequiredPieces[i].CurrentProgress.IsSet)
						setCount++;
				}
			}

			return (completeCount > setCount);
		}
	}

	public Solnelix.Models.PaintData Data { get; private set; }

	public string PicType { get; private set; }

	public int PicId
	{
		get
		{
			return this.Data.Id;
		}
	}

	public int CountPieces
	{
		get
		{
			return this.m_PiecesSprites.Count;
		}
	}

	public int RemainPieces { get; private set; }

	public Vector3[] PiecesPosition { get; set; }

	/// <summary>
	/// Recounts RemainPieces as the required pieces minus those set. The piece sprites keep their
	/// current state.
	/// </summary>
	public void UpdateData(Solnelix.Models.PaintData data)
	{
		this.Data = data;
		this.RemainPieces = data.RequiredPieces.Count;
		for (int i = 0; i < data.RequiredPieces.Count; i++)
		{
			if (data.RequiredPieces[i].CurrentProgress != null && data.RequiredPieces[i].CurrentProgress.IsSet)
			{
				this.RemainPieces--;
			}
		}
	}

	public void SetData(Solnelix.Models.PaintData data, UIAtlas atlas)
	{
		this.m_ShineAnim.gameObject.SetActive(false);
		this.m_PiecesSprites = new List<GameObject>();

		int count = data.RequiredPieces.Count;
		this.Data = data;
		// PicId indexes this string, so id 1 gives "a" and id 0 gives "_". Ids above 26 fall
		// outside it.
		string initials = "_abcdefghijklmnopqrstuvwxyz";
		var chars = initials.ToArray();
		this.PicType = chars[this.PicId].ToString();
		if (atlas != null)
		{
			this.m_Picture.atlas = atlas;
		}
		// For example, PicId 3 gives "Pic_03".
		this.m_Picture.spriteName = string.Format("Pic_{0:D2}", this.PicId);
		this.PiecesPosition = new Vector3[count];

		Vector3[] pos = PiecePositionCreator.Get(count);
		// 1.1：ピースが表示される位置を決める
		foreach (int index in Enumerable.Range(0, count))
		{
			// ピースのPrefabを動的に使用して、３の処理に必要なSpriteを装着
			GameObject newPiece = NGUITools.AddChild(this.m_PiecesParent, this.m_PiecePrefab);
			UISprite newSprite = newPiece.GetComponent<UISprite>();
			// Index 0 gives "piece_a01", and index 11 gives "piece_a12".
			newSprite.spriteName = string.Format("piece_a{0:D2}", index + 1);
			newSprite.transform.localPosition = pos[index];
			newSprite.MakePixelPerfect();
			this.m_PiecesSprites.Add(newPiece);
			// Stores the world position after placement, unlike the local position set above.
			this.PiecesPosition[index] = newSprite.transform.position;
		}

		this.RemainPieces = count;
		for (int i = 0; i < count; ++i)
		{
			// 2.1：現在ユーザーがはめたピースを除外する
			if (data.RequiredPieces[i].CurrentProgress != null && data.RequiredPieces[i].CurrentProgress.IsSet)
			{
				this.OpenPiece(i);
				this.RemainPieces--;
			}
		}
	}

	public void OpenPiece(int index)
	{
		// オブジェクトのdisableの切り替えにより、そのオブジェクトのSprite表示状態を変更
		this.m_PiecesSprites[index].SetActive(false);
	}

	public void ClosePiece(int index)
	{
		// オブジェクトのdisableの切り替えにより、そのオブジェクトのSprite表示状態を変更
		this.m_PiecesSprites[index].SetActive(true);
	}

	public bool PieceIsOpen(int index)
	{
		return (this.m_PiecesSprites[index].activeSelf == false);
	}

	public void ShowCollectCompletedAnim(EquipmentData rewardItem)
	{
		// 画像を透明にして完了演出
		this.gameObject.SetActive(false);
		MuseumSceneController.Instance.FocusPicture(this.transform);
		this.gameObject.SetActive(true);
		// The object is active again at this point, which StartCoroutine needs, since Unity does
		// not run coroutines on an inactive GameObject.
		StartCoroutine(ICollectCompletedAnim(rewardItem));
	}

	/// <summary>
	/// Receives NGUI's click message and forwards it to OnTap when a handler is set.
	/// </summary>
	private void OnClick()
	{
		if (this.OnTap != null)
			this.OnTap();
	}

	/// <summary>
	/// Scales up to 1.1 over 0.3 s and plays the shine 0.5 s in. After another 0.8 s it restores
	/// the scale, hides the shine and unfocuses, then opens the reward popup, about 1.3 s in all.
	/// </summary>
	private IEnumerator ICollectCompletedAnim(EquipmentData rewardItem)
	{
		HOTween.To(
			this.transform,
			0.3f,
			new TweenParms()
			.Prop("localScale", Vector3.one * 1.1f)
		);
		yield return new WaitForSeconds(0.5f);
		this.m_ShineAnim.gameObject.SetActive(true);
		this.m_ShineAnim.Play();
		yield return new WaitForSeconds(0.8f);
		this.transform.localScale = Vector3.one;
		this.m_ShineAnim.gameObject.SetActive(false);
		this.gameObject.SetActive(false);
		MuseumSceneController.Instance.UnFocusPicture(this.transform);
		this.gameObject.SetActive(true);
		PopUp.CreateGetItemPopup(GetItemPopupType.MuseumBonus, rewardItem);
	}

	private void OnDestroy()
	{
		this.m_Picture.atlas = null;
	}
}
