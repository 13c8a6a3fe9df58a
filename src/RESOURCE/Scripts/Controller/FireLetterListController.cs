/*
 * Manages the letter objects for a hand row and a river of up to three lines. It lays them out
 * from FireLetterListData, swaps them when a letter is dragged onto another, and animates resets,
 * removals and skill changes. Letters come from a pool of inactive objects under m_InactiveParent
 * and are appended to m_ActiveLetters, where hand letters come first and river letters follow, and
 * most methods index by that order. Init must run before anything else because it creates the
 * lists, records the bag positions and preloads twenty letters. Swaps set m_NeedReset, and Show,
 * Reset and RemoveFromServer clear it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class FireLetterListController : MonoBehaviour {
	/// <summary>
	/// Layout constants in local units, used by SetHandLetter and SetRiverLetter to center each row
	/// and to step between letters and river lines.
	/// </summary>
	private const float HAND_CENTER_X = -40f;
	private const float HAND_CENTER_Y = 430f;
	private const float LETTER_OFFSET_X = 100f;
	private const float LETTER_OFFSET_Y = 90f;
	private const float RIVER_CENTER_X = -50f;
	private const float RIVER_CENTER_Y = 305f;
	
	[SerializeField] private GameObject m_LetterPrefab;
	[SerializeField] private Transform m_InactiveParent;
	[SerializeField] private Transform m_Bag;

	private List<FireLetterController> m_ActiveLetters;
	private List<FireLetterController> m_InactiveLetters;
	private List<FireLetterController> m_PossessLetters;

	public System.Action<int,int> OnExchanged;

	public bool IsExchanging;
	
	/// <summary>
	/// Returns null instead of throwing when the index is outside the active list.
	/// </summary>
	public FireLetterController this[int index]
	{
		get{
			if (index < 0 || index >= m_ActiveLetters.Count)
				return null;
			
			return m_ActiveLetters[index];
		}
	}

	/// <summary>
	/// Set in Init, where the hide position is the show position moved 400 units down;
	/// IChangeBySkill tweens the bag between them.
	/// </summary>
	private Vector3 BAG_SHOW_POSITION;
	private Vector3 BAG_HIDE_POSITION;

	/// <summary>
	/// 盤面参照中にFalseになる。
	/// ・Exchangeが発生してTrue
	/// ・Showを呼ぶとFalse
	/// </summary>
	private bool m_NeedReset = false;

	/// <summary>
	/// Maximum letters for the first and second river lines; SetRiverLetter puts all remaining
	/// letters on the third line without applying a cap.
	/// </summary>
	private int[] RIVER_LINE = new int[]{5,4,5};
	
	/// <summary>
	/// Indexed by a letter's position in the active list in HandLetterIsRight, so it covers at most
	/// six leading hand letters.
	/// </summary>
	private Vector3[] POSSESSION_POSITION = new Vector3[] {
		new Vector3(-60, 40),
		new Vector3(  0, 40),
		new Vector3( 60, 40),
		new Vector3(-30, 120),
		new Vector3( 30, 120),
		new Vector3(  0, 200)
	};
	
	public void Init()
	{
		m_ActiveLetters = new List<FireLetterController>();
		m_InactiveLetters = new List<FireLetterController>();
		m_PossessLetters = new List<FireLetterController>();

		BAG_SHOW_POSITION = m_Bag.localPosition;
		BAG_HIDE_POSITION = BAG_SHOW_POSITION;
		BAG_HIDE_POSITION.y -= 400;
		
		Preload();
	}
	
	private void Preload()
	{
		for (int i = 0; i < 20; ++i)
			AddNewLetter();
	}
	
	public void AddNewLetter()
	{
		GameObject letter = GameObject.Instantiate(m_LetterPrefab) as GameObject;
		Transform t = letter.transform;
		t.parent = m_InactiveParent;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		letter.layer = gameObject.layer;
		letter.SetActive(false);
		
		FireLetterController ctrl = letter.GetComponent<FireLetterController>();
		ctrl.Init(this);
		m_InactiveLetters.Add(ctrl);
	}
	
	/// <summary>
	/// Takes the front of the pool, growing the pool by one when it is empty, and appends the
	/// letter to the end of the active list.
	/// </summary>
	public FireLetterController ActiveNewLetter()
	{
		if (m_InactiveLetters.Count == 0)
			AddNewLetter();
		
		FireLetterController ctrl = m_InactiveLetters[0];
		ctrl.SetParent(transform);
		ctrl.gameObject.SetActive(true);
		m_InactiveLetters.RemoveAt(0);
		m_ActiveLetters.Add(ctrl);
		return ctrl;
	}
	
	/// <summary>
	/// Only returns the letter to the pool; the caller must also remove it from m_ActiveLetters, as
	/// CreateFromData does with RemoveRange.
	/// </summary>
	public void InactiveLetter(FireLetterController ctrl)
	{
		ctrl.SetParent(m_InactiveParent);
		ctrl.gameObject.SetActive(false);
		m_InactiveLetters.Add(ctrl);
	}

	public void Show()
	{
		m_NeedReset = false;

		// The delays are staggered by 0.05s per slot, so slot 3 starts after 0.15s.
		for (int i = 0; i < m_ActiveLetters.Count; ++i)
			m_ActiveLetters[i].Show(0.05f * i);
	}

	public void Reset(FireLetterListData data, System.Action callback)
	{
		int index = 0;
		for (int i = 0; i < data.HandLetter.Count; ++i)
		{
			// Hand data fills slots 0 to HandLetter.Count-1, and river data continues from the
			// next slot.
			m_ActiveLetters[index].Reset(data.HandLetter[i], 0.03f * index);
			++index;
		}

		int removeIndex = -1;
		int tmpIndex = index;
		for (int i = 0; i < data.RiverLetter.Count; ++i)
		{
			if(m_ActiveLetters[tmpIndex].gameObject.activeSelf)
			{
				removeIndex = tmpIndex;
			}
			++tmpIndex;
		}
		

		// River slots whose GameObject is inactive are skipped but still advance the index, so
		// each remaining slot keeps its matching river entry.
		for (int i = 0; i < data.RiverLetter.Count; ++i)
		{
			if(m_ActiveLetters[index].gameObject.activeSelf)
			{
				m_ActiveLetters[index].Reset(data.RiverLetter[i], 0.03f * index);
			}
			++index;
		}

		m_NeedReset = false;
	}

	/// <summary>
	/// removeIndex is a slot in the active list, counted with hand letters first. Letter data is
	/// rewritten only if a swap happened since the last Show or Reset.
	/// </summary>
	public IEnumerator RemoveFromServer(FireLetterListData data, int removeIndex)
	{
		int index = 0;
		for (int i = 0; i < data.HandLetter.Count; ++i)
		{
			if(m_NeedReset)
				m_ActiveLetters[index].Reset(data.HandLetter[i], 0.03f * index);

			++index;
		}

		for (int i = 0; i < data.RiverLetter.Count; )
		{
			if(index != removeIndex)
			{
				if(m_NeedReset)
					m_ActiveLetters[index].Reset(data.RiverLetter[i], 0.03f * index);
			}
			else
			{
				// After a swap, the removed slot is reset to the new data and then removed;
				// otherwise it is only removed.
				if(m_NeedReset)
					StartCoroutine(m_ActiveLetters[index].ResetAndRemove(data.RiverLetter[i], 0.03f * index));
				else
					m_ActiveLetters[index].RemoveFromServer();
			}

			++index;
			++i;
		}

		if(index == removeIndex && m_NeedReset)
			yield return new WaitForSeconds(1f);
		else
			yield return new WaitForSeconds(0.5f);

		m_NeedReset = false;
	}

	/// <summary>
	/// Raycasts from the last touch position. The first hit that is a hand letter other than the
	/// dragged one is swapped with it. If there is no such hit, the dragged letter tweens back to
	/// its stored position over 0.3s.
	/// </summary>
	public void OnDragEnded(FireLetterController ctrl)
	{
		RaycastHit[] hits = Physics.RaycastAll(UICamera.currentCamera.ScreenPointToRay(UICamera.lastTouchPosition));
		foreach (RaycastHit hit in hits)
		{
			var fire = hit.collider.GetComponent<FireLetterController>();
			if (fire == null || fire.Data.Type != FireLetterType.Hand)
				continue;

			if (fire != ctrl)
			{
				int a = m_ActiveLetters.IndexOf(ctrl);
				int b = m_ActiveLetters.IndexOf(fire);

				SoundManager.Instance.PlaySERetain("Sound/SE/se_select_move_02");
				MagicalFireSceneController.Instance.CountDown();
				ExchangeData(a, b);

				if (OnExchanged != null)
					OnExchanged(a, b);
			}
			else
				continue;

			return;
		}

		//戻る
		HOTween.To(ctrl.transform, 0.3f, new TweenParms().Prop("localPosition", ctrl.Data.Position));
	}
	
	/// <summary>
	/// The flag is set before the bounds checks, so it is set even when an index is invalid. A is
	/// cloned first so that B receives A's original data after A has been overwritten.
	/// </summary>
	public void ExchangeData(int indexA, int indexB)
	{
		m_NeedReset = true;
		
		Debug.Log("IndexA " + indexA);
		if (indexA < 0 || indexA >= m_ActiveLetters.Count)
			return;
		
		Debug.Log("IndexB " + indexB);
		if (indexB < 0 || indexB >= m_ActiveLetters.Count)
			return;
		
		var dataA = m_ActiveLetters[indexA].Data.Clone();
		m_ActiveLetters[indexA].Exchange(m_ActiveLetters[indexB].Data);
		m_ActiveLetters[indexB].Exchange(dataA);
	}

	/// <summary>
	/// The river letter slides to the hand letter's position over 0.3s while IsExchanging is true.
	/// The data is swapped only after that, followed by a 0.4s wait. If indexA is not a river
	/// letter, indexB is treated as the river letter.
	/// </summary>
	public IEnumerator IExchange(int indexA, int indexB)
	{
		SoundManager.Instance.PlaySERetain("Sound/SE/se_select_move_02");

		m_NeedReset = true;
		FireLetterController riverLetter;
		FireLetterController handLetter;
		if (m_ActiveLetters[indexA].Data.Type == FireLetterType.River)
		{
			riverLetter = m_ActiveLetters[indexA];
			handLetter = m_ActiveLetters[indexB];
		}
		else
		{
			riverLetter = m_ActiveLetters[indexB];
			handLetter = m_ActiveLetters[indexA];
		}

		IsExchanging = true;
		HOTween.To(riverLetter.Transform, 0.3f, new TweenParms().Prop("localPosition", handLetter.Data.Position).Ease(EaseType.EaseInBack));
		yield return new WaitForSeconds(0.3f);
		IsExchanging = false;

		ExchangeData(indexA, indexB);
		yield return new WaitForSeconds(0.4f);
	}
	
	/// <summary>
	/// Resizes the active list to hand plus river count. For example, with 9 active and 7 needed,
	/// slots 7 and 8 go back to the pool and RemoveRange(7, 2) drops them.
	/// </summary>
	public void CreateFromData(FireLetterListData data)
	{
		var count = data.HandLetter.Count + data.RiverLetter.Count;
		var diff = count - m_ActiveLetters.Count;
		if (diff > 0)
		{
			for (int i = 0; i < diff; ++i)
				ActiveNewLetter();
		}
		else if (diff < 0)
		{
			for (int i = count; i < m_ActiveLetters.Count; ++i)
				InactiveLetter(m_ActiveLetters[i]);
			
			m_ActiveLetters.RemoveRange(count, Mathf.Abs(diff));
		}
		
		SetHandLetter(data);
		SetRiverLetter(data);
	}
	
	/// <summary>
	/// Moves the leading run of hand letters into possession and stops at the first letter that is
	/// not a hand letter. Those letters are then removed from the front of the active list.
	/// </summary>
	public void HandLetterIsRight(Transform userBag)
	{
		int count = 0;
		for (int i = 0; i < m_ActiveLetters.Count; ++i)
		{
			if (m_ActiveLetters[i].Data.Type == FireLetterType.Hand)
			{
				m_PossessLetters.Add(m_ActiveLetters[i]);
				m_ActiveLetters[i].PossessionMode(userBag, POSSESSION_POSITION[i]);
				++count;
			}
			else
			{
				break;
			}
		}
		
		m_ActiveLetters.RemoveRange(0, count);
	}
	
	/// <summary>
	/// Positions are written into the data only; IChangeBySkill applies them to the letters after
	/// the bag animation.
	/// </summary>
	public void ChangeBySkill(FireLetterListData data)
	{
		SetHandLetter(data, false);
		SetRiverLetter(data, false);
		StartCoroutine(IChangeBySkill(data));
	}
	
	/// <summary>
	/// Concatenates the text of the leading letters up to the first river letter.
	/// </summary>
	public string GetHandString()
	{
		var sb = new System.Text.StringBuilder();
		for (int i = 0; i < m_ActiveLetters.Count; ++i)
		{
			if (m_ActiveLetters[i].Data.Type == FireLetterType.River)
				break;
			
			sb.Append(m_ActiveLetters[i].Data.Text);
		}
		
		return sb.ToString();
	}
	
	private void SetHandLetter(FireLetterListData data, bool directApply = true)
	{
		// Centers the row on HAND_CENTER_X. For example, three letters start at -40 - 2*100/2 =
		// -140, giving -140, -40 and 60.
		var pos = HAND_CENTER_X - (data.HandLetter.Count - 1) * LETTER_OFFSET_X / 2;
		for (int i = 0; i < data.HandLetter.Count; ++i)
		{
			data.HandLetter[i].Position = new Vector3(pos, HAND_CENTER_Y);
			if (directApply) m_ActiveLetters[i].SetData(data.HandLetter[i]);
			pos += LETTER_OFFSET_X;
		}
	}
	
	private void SetRiverLetter(FireLetterListData data, bool directApply = true)
	{
		int count = data.RiverLetter.Count;
		
		int[] lineCounts;
		// Splits the river into lines, for example 7 letters into {5, 2} and 12 letters into {5,
		// 4, 3}.
		if (count <= RIVER_LINE[0])
		{
			lineCounts = new int[]{count};
		}
		else if (count <= RIVER_LINE[0] + RIVER_LINE[1])
		{
			lineCounts = new int[]{RIVER_LINE[0], count - RIVER_LINE[0]};
		}
		else
		{
			lineCounts = new int[]{RIVER_LINE[0], RIVER_LINE[1], count - (RIVER_LINE[0] + RIVER_LINE[1])};
		}
		
		int index = 0;
		var posY = RIVER_CENTER_Y;
				
		for (int i = 0; i < lineCounts.Length; ++i)
		{
			// Each line is centered on RIVER_CENTER_X, and each following line is placed
			// LETTER_OFFSET_Y lower.
			var posX = RIVER_CENTER_X - (lineCounts[i] - 1) * LETTER_OFFSET_X / 2;
			for (int j = 0; j < lineCounts[i]; ++j)
			{
				data.RiverLetter[index].Position = new Vector3(posX, posY);
				posX += LETTER_OFFSET_X;
				index++;
			}

			posY -= LETTER_OFFSET_Y;
		}
		
		if (directApply)
		{
			index = 0;
			count = data.RiverLetter.Count + data.HandLetter.Count;
			// River data goes into the slots that follow the hand letters.
			for (int i = data.HandLetter.Count; i < count; ++i)
			{
				m_ActiveLetters[i].SetData(data.RiverLetter[index]);
				index++;
			}
		}
	}

	public void CollSet(bool a_flg)
	{
		for(int cnt = 0; cnt < m_ActiveLetters.Count;++cnt)
		{
			m_ActiveLetters[cnt].CollSet(a_flg); 
		}
	}

	/// <summary>
	/// Counts non-river letters and drops the river ones. The bag hides over 0.3s, then jumps 700
	/// units left of its shown position and slides back in.
	/// </summary>
	private IEnumerator IChangeBySkill(FireLetterListData data)
	{
		var count = 0;
		for (int i = 0; i < m_ActiveLetters.Count; ++i)
		{
			if (m_ActiveLetters[i].Data.Type != FireLetterType.River)
			{
				++count;
			}
			else
			{
				m_ActiveLetters[i].Drop();
			}
		}

		HOTween.To(m_Bag, 0.3f, new TweenParms().Prop("localPosition", BAG_HIDE_POSITION).Ease(EaseType.EaseInQuad));
		yield return new WaitForSeconds(0.4f);
		
		m_Bag.localPosition = new Vector3(BAG_SHOW_POSITION.x - 700f, BAG_SHOW_POSITION.y, BAG_SHOW_POSITION.z);
		HOTween.To(m_Bag, 0.3f, new TweenParms().Prop("localPosition", BAG_SHOW_POSITION).Ease(EaseType.EaseInQuart));

		// The first count slots take hand data. The rest take river data offset by count and slide
		// in, which relies on non-river letters being first in the list.
		for (int i = 0; i < count; ++i)
			m_ActiveLetters[i].Reset(data.HandLetter[i], i * 0.03f);
		
		for (int i = count; i < m_ActiveLetters.Count; ++i)
		{
			m_ActiveLetters[i].SetData(data.RiverLetter[i - count]);
			m_ActiveLetters[i].SlideIn();
		}
	}	
}
