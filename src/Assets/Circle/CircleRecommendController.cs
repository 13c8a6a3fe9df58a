/*
 * Fetches recommended circles from CircleModel.SearchRecommend and rebuilds the table with one
 * CircleCellInfo per result, or with two placeholder cells when there are none. Start and the
 * re-search button both run the same fetch.
 */
using UnityEngine;

using Solnelix;
using Solnelix.Models;

public class CircleRecommendController : NaviItemBase {

	[SerializeField]
	GameObject  m_CircleCell;
	[SerializeField]
	UITable		m_TableList;
	[SerializeField]
	private GameObject m_EmptyCell;
	[SerializeField]
	private GameObject m_EmptyCircleCell;

	void Start()
	{
		CircleSceneController.Instance.ChangeTitle (SR.SceneCircleRecommend);

		CreateData ();
	}

	public override void SetData (object data)
	{

	}
	public void ReSearchButton()
	{
		SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap2");
		CreateData ();
	}

	void CreateData()
	{
		// The back button stays off until the list is built or the request fails.
		CircleSceneController.Instance.UsePageBackButton = false;

		CircleModel.Instance.SearchRecommend ().ContinueWith(
			(op) =>
			{
				if (op.Success)
				{
					CreateList(op.Result.CircleList);			
				}
				else
				{
					CircleSceneController.Instance.UsePageBackButton = true;
				}
			});

	}
	void CreateList( System.Collections.Generic.List<CircleModel.CircleCellInfoData> create)
	{
		int childCount = m_TableList.transform.childCount;
		// Old rows are deactivated and destroyed back to front, since DestroyImmediate removes
		// each child at once.
		for (int i = childCount - 1; i >= 0 ; i--) 
		{
			GameObject obj = m_TableList.transform.GetChild(i).gameObject;
			obj.SetActive(false);
			GameObject.DestroyImmediate(obj);
		}

		// A null list is treated the same as an empty one.
		if( create == null || create.Count <= 0 )
		{
			NGUITools.AddChild(m_TableList.gameObject , m_EmptyCell);
			NGUITools.AddChild(m_TableList.gameObject , m_EmptyCircleCell);
		}
		else
		{
			for (int i =0 ; i < create.Count ; i++)
			{
				GameObject	clone = NGUITools.AddChild (m_TableList.gameObject, m_CircleCell);
				CircleCellInfo	cell = clone.GetComponent<CircleCellInfo>();
				cell.Setup(create[i].CircleCellInfoData2CircleCellData());
			}
		}

		m_TableList.Reposition();
		m_TableList.GetComponent<UIScrollView>().ResetPosition();

		CircleSceneController.Instance.UsePageBackButton = true;
	}
}
