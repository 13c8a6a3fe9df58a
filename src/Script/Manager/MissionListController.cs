/*
 * Controls the scrollable mission list. It builds rows from mission data, animates them in and
 * out, and forwards a click to the owning class to open the mission detail. m_IsEnable blocks
 * clicks while rows animate, and m_Class.IsSelected stops a second selection while the detail view
 * takes over. Back animates the selected row from the detail object back into the list and then
 * allows clicks again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using Beltelio;
using LitJson;
using UnityEngine;
using Solnelix;
using Solnelix.Models;

public class MissionListController : MissionBaseList
{
	private const float DELAY = 0.08f;

	[SerializeField]
    private GameObject m_DetailObject;

	private List<MissonItemController> m_Items;
	private bool m_IsEnable;

	public override void Create(object data)
	{
        // The inherited row height must be set before CreateFromData lays out the rows.
        CELL_HEIGHT = 155;
		CreateFromData<MissonItemController, MissionData>(ref m_Items, data);

		for (int i = 0; i < m_Items.Count; ++i)
		{
			m_Items[i].Enable();
		}

		m_IsEnable = true;
	}

	public void Show(List<MissionData> data = null)
	{
		if (data != null)
		{
			Create(data);
			// Passing data rebuilds the list and resets scrolling; without it the existing rows
			// are shown again.
			StartCoroutine(IShowAnim(true));
		}
		else
		{
			StartCoroutine(IShowAnim(false));
		}
	}

	public void Hide(Action callback)
	{
		m_IsEnable = false;
		// Visible rows are collected before the coroutine starts, so only they get the staggered
		// hide animation.
		var visibleItems = new List<int>();
		for (var i = 0; i < m_Items.Count; ++i)
		{
			if (m_Items[i].IsVisible)
			{
				visibleItems.Add(i);
			}
		}

		// callback is invoked after all rows are disabled, so it must not be null.
		StartCoroutine(IHideAnim(visibleItems, callback));
	}

	public void Back()
    {
        StartCoroutine(IBack());
    }

    public void Disable()
	{
		for (var i = 0; i < m_Items.Count; ++i)
		{
			m_Items[i].Disable();
		}
	}

	public void Enable()
	{
		for (var i = 0; i < m_Items.Count; ++i)
		{
			m_Items[i].Enable();
		}
	}

    public void ForceDsiable(int index, bool value)
    {
        if (m_Items == null)
            return;
        // Indices at or above the row count are ignored.
        if (index >= m_Items.Count)
            return;
        m_Items[index].ForceDisable(value);
    }

	protected override void OnItemClick(int index)
	{
		if (!m_IsEnable)
		{
			Debug.Log("OnItemClick(" + index + ") disable.");
			return;
		}

		if (m_Class.IsSelected)
		{
			Debug.Log("Selected...");
			return;
		}

		m_Class.IsSelected = true;

		// Re-enables the previously selected row before switching to the new one.
		if (m_CurrentSelect >= 0 && m_CurrentSelect < m_Items.Count)
		{
			m_Items[m_CurrentSelect].Enable();
		}

		m_CurrentSelect = index;

        m_Class.MissionGoToDetail(m_Items[index]);
	}

	private IEnumerator IBack()
    {
        m_Items[m_CurrentSelect].SetVisibleOnly();

        var trans = m_Items[m_CurrentSelect].transform;
        var desPosition = trans.localPosition;
        // Places the row at the detail object's position, converted into grid local space, and
        // then tweens it back to its own slot.
        trans.localPosition = m_Grid.transform.InverseTransformPoint(m_DetailObject.transform.position);

        HOTween.To(trans, 0.2f, new TweenParms().Prop("localPosition", desPosition).Ease(EaseType.EaseInSine));

		yield return new WaitForSeconds(0.3f);

		for (var i = 0; i < m_Items.Count; ++i)
		{
			if (i != m_CurrentSelect)
			{
				m_Items[i].Back();
			}
			else
			{
				m_Items[i].Enable();
			}
		}

		m_IsEnable = true;
    }

	private IEnumerator IShowAnim(bool isNew)
	{
		if (isNew)
		{
			m_SrollBar.value = 0;

			for (var i = 0; i < m_Items.Count; ++i)
			{
				var position = m_Items[i].transform.localPosition;
				// The first four rows start offset to x 550; the rest start at x 0.
				position.x = i < 4 ? 550 : 0;
				m_Items[i].transform.localPosition = position;

				var show = m_Items[i].Show();
				// The delay only runs for rows whose Show returns true.
				if (show)
				{
					yield return new WaitForSeconds(DELAY);
				}
			}

			m_IsEnable = true;
			yield break;
		}

		for (var i = 0; i < m_Items.Count; ++i)
		{
			var show = m_Items[i].Show();
			if (show)
			{
				yield return new WaitForSeconds(DELAY);
			}
		}

		m_IsEnable = true;
	}

	private IEnumerator IHideAnim(List<int> visibleItems, Action callback)
	{
		for (var i = 0; i < visibleItems.Count; ++i)
		{
			m_Items[visibleItems[i]].Hide();
			yield return new WaitForSeconds(DELAY);
		}

		for (var i = 0; i < m_Items.Count; ++i)
		{
			m_Items[i].Disable();
		}

		callback.Invoke();
	}
}
