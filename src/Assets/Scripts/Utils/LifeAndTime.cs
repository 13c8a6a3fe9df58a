/*
 * Shows remaining lives as a row of prefab icons and passes game time on to a MiniGameTime. Init
 * creates the icons only on its first call, and later calls just reset the count, so the number of
 * icons stays at the first maximum. SetLife and DecrementLife show the first m_NowLife icons and
 * hide the rest.
 */
using System;
using UnityEngine;

public class LifeAndTime : MonoBehaviour
{
	[SerializeField]
	private GameObject m_LifePrefub;
	[SerializeField]
	private GameObject m_LifeMaster;
	private GameObject[] m_LifeObj;
	private int m_NowLife;
	[SerializeField]
	private MiniGameTime m_Time;
	public void Init(int a_LifeMax)
	{
		if (this.m_LifeObj != null)
		{
			this.SetLife(a_LifeMax);
			return;
		}
		this.m_LifeObj = new GameObject[a_LifeMax];
		for (int i = 0; i < this.m_LifeObj.Length; i++)
		{
			this.m_LifeObj[i] = NGUITools.AddChild(this.m_LifeMaster, this.m_LifePrefub);
			this.m_LifeObj[i].transform.parent = this.m_LifeMaster.transform;
			// Icons are spaced 40 units apart, e.g. the third icon sits at x 80.
			this.m_LifeObj[i].transform.localPosition = new Vector3(40 * i, 0f, 0f);
		}
		this.SetLife(a_LifeMax);
	}
	public void SetLife(int a_Life)
	{
		this.m_NowLife = a_Life;
		for (int i = 0; i < this.m_LifeObj.Length; i++)
		{
			if (i < this.m_NowLife)
			{
				this.m_LifeObj[i].SetActive(true);
			}
			else
			{
				this.m_LifeObj[i].SetActive(false);
			}
		}
	}
	public void DecrementLife()
	{
		// There is no lower bound: below zero every icon is hidden and GetLife returns a negative
		// value.
		this.m_NowLife--;
		for (int i = 0; i < this.m_LifeObj.Length; i++)
		{
			if (i < this.m_NowLife)
			{
				this.m_LifeObj[i].SetActive(true);
			}
			else
			{
				this.m_LifeObj[i].SetActive(false);
			}
		}
	}
	public int GetLife()
	{
		return this.m_NowLife;
	}
	public void SetGameTime(TimeSpan timeSpan)
	{
		this.m_Time.SetGameTime(timeSpan);
	}
}
