/*
 * Lists circles that match the search data passed to SetData. With an empty id it runs a search
 * using the whole search data; otherwise it looks up one circle by code. Each run clears the table
 * and disables the scene's back button until the list is built or the request fails. It then fills
 * the table with circle cells, or with the two empty-result cells when nothing matched or the
 * status was not success.
 */
using UnityEngine;
using System.Collections;
using Solnelix.Models;
using System.Collections.Generic;

public class CircleSearchController : NaviItemBase
{
    [SerializeField]
    private GameObject m_CircleCell;

    [SerializeField]
    private UITable m_TableList;

    [SerializeField]
    private GameObject m_EmptyCell;
    [SerializeField]
    private GameObject m_EmptyCircleCell;

    [SerializeField]
    private GameObject m_EditButton;

    /// <summary>
    /// Set by SetData, which needs a boxed CircleSearchData or the unboxing cast throws; Start and
    /// ReSearchButton search with whatever is stored at that moment.
    /// </summary>
    private CircleSceneController.CircleSearchData serchData;

    // Use this for initialization
    void Start()
    {
        CreateData();
    }

    public override void SetData(object data)
    {
        serchData = (CircleSceneController.CircleSearchData) data;
    }


    public void ReSearchButton()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap2");
        CreateData();
    }


    private void CreateData()
    {
        // リスト作成するたびにナビゲーションできなくする。
        CircleSceneController.Instance.UsePageBackButton = false;
        // 追加したものを消す
        int TableMax = m_TableList.transform.childCount;
        // Walks backwards because DestroyImmediate removes the child at once and shifts the later
        // indices, and the table must not reposition old cells.
        for (int i = TableMax - 1; i >= 0; i--)
        {
            GameObject CloneCell = m_TableList.transform.GetChild(i).gameObject;
            CloneCell.SetActive(false);
            DestroyImmediate(CloneCell);
        }

        if (string.IsNullOrEmpty(serchData.id))
        {
            CircleModel.Instance.SearchCircleAsync(serchData).ContinueWith((op) =>
            {
                if (op.Success)
                {
                    if (op.Result.Status == CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_OK_STATUS_SUCCESS)
                    {
                        StartCoroutine(CreateList(op.Result.CircleList));
                    }
                    else
                    {
                        StartCoroutine(CreateList(null));
                    }
                }
                else
                {
                    // A failed request only unlocks the back button and leaves the table empty.
                    CircleSceneController.Instance.UsePageBackButton = true;
                }
            });
        }
        else
        {
            // The id must be numeric text, since Convert.ToInt32 throws on anything else; a circle
            // that is found is wrapped in a one-item list for CreateList.
            CircleModel.Instance.FindCircleByCode(System.Convert.ToInt32(serchData.id)).ContinueWith((op) =>
            {
                if (op.Success)
                {
                    if (op.Result.Status == CircleModel.eCircleStatusCode.SOLNELIX_CIRCLE_OK_STATUS_SUCCESS)
                    {
                        List<CircleModel.CircleCellInfoData> circles = new List<CircleModel.CircleCellInfoData>();
                        circles.Add(op.Result);
                        StartCoroutine(CreateList(circles));
                    }
                    else
                    {
                        StartCoroutine(CreateList(null));
                    }
                }
                else
                {
                    CircleSceneController.Instance.UsePageBackButton = true;
                }
            });

        }


    }

    public void SearchChangeButton()
    {
        CircleSceneController.Instance.NavigatePageBack();
    }

    /// <summary>
    /// Waits one frame after adding the cells before calling Reposition, then resets the scroll
    /// view position and unlocks the back button.
    /// </summary>
    private IEnumerator CreateList(List<CircleModel.CircleCellInfoData> create)
    {
        if ((create == null) || (create.Count <= 0))
        {
            NGUITools.AddChild(m_TableList.gameObject, m_EmptyCell);
            NGUITools.AddChild(m_TableList.gameObject, m_EmptyCircleCell);
        }
        else
        {

            for (int i = 0; i < create.Count; i++)
            {

                GameObject CloneCell = NGUITools.AddChild(m_TableList.gameObject, m_CircleCell);
                CircleCellInfo cell = CloneCell.GetComponent<CircleCellInfo>();
                cell.Setup(create[i].CircleCellInfoData2CircleCellData());
                // Gives each cell a reference back to this search page.
                cell.m_SearchScene = this;
            }
        }

        yield return 0;
        m_TableList.Reposition();
        // テーブルのリセットポジション
        m_TableList.GetComponent<UIScrollView>().ResetPosition();
        CircleSceneController.Instance.UsePageBackButton = true;
    }
}
