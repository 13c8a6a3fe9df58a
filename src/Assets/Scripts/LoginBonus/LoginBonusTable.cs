/*
 * Shows one row of bonus cells and animates the window in and out, with m_Phase driving the steps
 * in Update. SetData builds the cells and sets phase 1; Update waits for the cells to load, plays
 * "LoginBonusIn" and enables the button. The default branch then climbs to phase 20, which plays
 * the get effect for each index in m_Gets. End moves to 100 and plays "LoginBonusOut" until phase
 * 102. IsEnd treats 0 and 102 or above as idle, which the scene controller polls before switching
 * contents.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

using Solnelix;

public class LoginBonusTable : MonoBehaviour
{
	[SerializeField]
	private Animation m_Title;
	[SerializeField]
	private Animation m_Window;
	[SerializeField]
	private UISprite m_Sprite;
	[SerializeField]
	private UITable m_Table;
	[SerializeField]
	private GameObject m_Parent;
	[SerializeField]
	private Teldanor.UIPrefabReference m_Prefabs;
	[SerializeField]
	private UIButton m_Button;


	private int m_Phase = 0;

	private List<LoginBonusCellController> m_Cells;

	private List<int> m_Gets;

	/// <summary>
	/// Rewinds both animations and disables the button so End cannot fire before the in animation
	/// finishes.
	/// </summary>
	private void Start()
	{
		if (m_Title != null)
		{
			AnimationState state = m_Title["LoginBonusTitle"];
			state.time = 0f;
		}
		AnimationState state2 = m_Window["LoginBonusIn"];
		state2.time = 0f;

		m_Button.enabled = false;

		if (m_Title != null)
		{
			m_Title.gameObject.SetActive(false);
		}


	}

	private void Update()
	{
		switch (m_Phase)
		{
			case 0:
				// 生成待ち
				break;
			case 1:
				// ロード終わり待ち
				if (IsLoaded() == false) break;
				m_Phase += 1;
				break;
			case 2:
				// 表示開始
				m_Window.Play("LoginBonusIn");
				m_Phase += 1;
				break;
			case 3:
				// 表示アニメーション終わり待ち待ち
				if (m_Window.IsPlaying("LoginBonusIn")) break;
				m_Button.enabled = true;
				m_Phase += 1;
				break;
			case 20:
				// 受け取り開始
				if (m_Gets.Count > 0)
				{
					GetItem(m_Gets[0]);
					m_Phase += 1;
				}
				else
				{
					m_Phase = 22;
				}
				break;
			case 21:
				// 受け取り終了
				if (m_Gets.Count > 0)
				{
					// Removes the first element equal to the head value. This also shrinks the
					// caller's list, because m_Gets is that same List object.
					m_Gets.Remove(m_Gets[0]);
				}
				m_Phase = 20;
				break;
			case 22:
				// 複数受け取り終了
				break;
			case 100:
				// 終了開始
				m_Window.Play("LoginBonusOut");
				m_Phase += 1;
				break;
			case 101:
				// 終了アニメーション終わり待ち
				if (m_Window.IsPlaying("LoginBonusOut")) break;
				m_Phase += 1;
				break;
			case 102:
				// 終了
				break;
			// Phases 4–19 climb here one per frame after the in animation, which is how phase 20
			// is reached.
			default:
				// 無しのはず
				m_Phase += 1;
				break;
		}
	}

	/// <summary>
	/// Null data is ignored. Existing cell objects are reused, new ones are made from the first
	/// prefab, and surplus cells are hidden; each cell gets its index and day number i+1, so cell 0
	/// is day 1. The texture replaces the shared atlas material's texture for every sprite using
	/// it.
	/// </summary>
	public void SetData(List<LoginBonusCellController.LoginBonusData> data , List<int> gets, Texture tex = null)
	{
		if (data == null) return;

		if (tex != null)
		{
			m_Sprite.atlas.spriteMaterial.mainTexture = tex;
		}

		if (m_Cells == null)
		{
			m_Cells = new List<LoginBonusCellController>();
		}

		m_Gets = gets;

		int i = 0;
		for (i = 0; i < data.Count; ++i)
		{
			if (i >= m_Cells.Count)
			{
				GameObject obj = GameObject.Instantiate(m_Prefabs[0]) as GameObject;
				obj.transform.SetParent(m_Parent.transform, false);

				obj.name = "day_" + i.ToString();

				LoginBonusCellController cell = obj.GetComponent<LoginBonusCellController>();
				cell.SetData(i, i + 1, data[i]);
				m_Cells.Add(cell);
			}
			else
			{
				m_Cells[i].gameObject.SetActive(true);
				m_Cells[i].SetData(i, i + 1, data[i]);
			}
		}

		for (; i < m_Cells.Count; ++i)
		{
			m_Cells[i].gameObject.SetActive(false);
		}

		UIGrid grid = m_Parent.GetComponent<UIGrid>();
		grid.Reposition();
		grid.repositionNow = true;

		m_Table.Reposition();
		m_Table.repositionNow = true;

		if (m_Title != null)
		{
			AnimationState state = m_Title["LoginBonusTitle"];
			state.time = 0f;
		}
		AnimationState state2 = m_Window["LoginBonusIn"];
		state2.time = 0f;
		m_Window.Play("LoginBonusReset");

		LoadingLite.Show();

		m_Phase = 1;

		return;
	}

	/// <summary>
	/// Called every frame in phase 1; it also hides LoadingLite once all cells have loaded.
	/// </summary>
	private bool IsLoaded()
	{
		for (int i = 0; i < m_Cells.Count; ++i)
		{
			if (m_Cells[i].IsLoaded == false) return false;
		}
		LoadingLite.Hide();

		return true;
	}

	public void GetItem(int index)
	{
		if (index >= m_Cells.Count) return;

		m_Cells[index].PlayGet();
	}

	/// <summary>
	/// Has no effect until the button is enabled at the end of the in animation.
	/// </summary>
	public void End()
	{
		if (m_Button.enabled)
		{
			m_Button.enabled = false;
			m_Phase = 100;
		}
	}

	public bool IsEnd()
	{
		if (m_Phase == 0 || m_Phase >= 102) return true;
		return false;
	}

	/// <summary>
	/// Clears the texture from the atlas material shared by every sprite that uses it.
	/// </summary>
	public void ReleaseAtlas()
	{
		m_Sprite.atlas.spriteMaterial.mainTexture = null;
	}
}
