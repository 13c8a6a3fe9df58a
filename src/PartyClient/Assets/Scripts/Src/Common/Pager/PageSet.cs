/*
 * Drives a page selector with back, first, next and last buttons over Page, a zero-based index
 * below PageMax. Each click handler adjusts Page, reports it through OnClickPage and then updates
 * the TextPagerController. InitPage must run first to set the range and to show or hide the
 * controls.
 */
using UnityEngine;
using System;

public class PageSet : MonoBehaviour {
	[SerializeField] GameObject _PageBack;
	[SerializeField] GameObject _PageBackMost;
	[SerializeField] GameObject _PageNext;
	[SerializeField] GameObject _PageNextMost;
	[SerializeField] TextPagerController _Pager;

	public Action<int> OnClickPage;

	public int Page;
	public int PageMax;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	public void OnClickPageBack()
	{
		// Stays at 0 instead of going negative, but still reports the page.
		if (Page > 0) {
			Page--;
		}
		if (OnClickPage != null) {
			OnClickPage(Page);
		}
		_Pager.Set (Page);
	}
	public void OnClickPageBackMost()
	{
		Page = 0;
		if (OnClickPage != null) {
			OnClickPage(Page);
		}
		_Pager.Set (Page);
	}
	public void OnClickPageNext()
	{
		Page++;
		// Clamped to the last page: with PageMax 5, a Page of 4 stays 4.
		if (Page >= PageMax) {
			Page = PageMax - 1;
		}
		if (OnClickPage != null) {
			OnClickPage(Page);
		}
		_Pager.Set (Page);
	}
	public void OnClickPageNextMost()
	{
		Page = PageMax - 1;
		if (OnClickPage != null) {
			OnClickPage(Page);
		}
		_Pager.Set (Page);
	}

	public void InitPage(int page, int pageMax)
	{
		Page = page;
		PageMax = pageMax;
		_Pager.Begin (PageMax, Page);

		// With one page or fewer, every control is hidden, including the pager itself.
		if (pageMax <= 1) {
			_PageBack.SetActive(false);
			_PageBackMost.SetActive(false);
			_PageNext.SetActive(false);
			_PageNextMost.SetActive(false);
			_Pager.gameObject.SetActive(false);
		} else {
			_PageBack.SetActive(true);
			_PageBackMost.SetActive(true);
			_PageNext.SetActive(true);
			_PageNextMost.SetActive(true);
			_Pager.gameObject.SetActive(true);
		}
	}
}
