/*
 * Instantiates one list cell per AnnounceData entry and passes each entry and the shared atlas
 * dictionary to the cell, then lays out the grid.
 */
using System.Collections.Generic;
using UnityEngine;

public class CampaignAnnouncePopupList : NewCommonPopupIcons
{
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
      
    }
    
    /// <summary>
    /// 0のみのPrefabで上から順にセット
    /// </summary>
    /// <param name="max"></param>
    /// <param name="obj"></param>
    public void SetData(int max, object obj)
    {
        // The count comes from the list's length, which replaces max; a missing or non-matching
        // "List" entry makes the method return without creating cells.
        int count = max;
        Dictionary<string, object> hDic= obj as Dictionary<string, object>;
        Dictionary<string, UIAtlas> hatlasDic = null;
        if(hDic != null && hDic.ContainsKey("Atlas"))
        {
         hatlasDic= hDic["Atlas"] as Dictionary<string, UIAtlas>;
        }
        List<AnnounceData> hDataList = null;
        if (hDic != null && hDic.ContainsKey("List"))
        {
           hDataList = hDic["List"] as List<AnnounceData>;
        }

        if (hDataList == null)
        {
            return;
        }

        count = hDataList.Count;
        int prefabIndex = 0;
        for (int i = 0; i < count; ++i)
        {
            // prefabIndex stays 0, so every cell is built from the first prefab.
            GameObject icon = Instantiate(m_Prefabs [prefabIndex]) as GameObject;
            icon.transform.SetParent(m_Parent.transform, false);
            icon.name = "icon_" + i.ToString();

            AnnounceCell hAnouceiCell = icon.GetComponent <  AnnounceCell >();
            if ( hAnouceiCell != null )
            {
                hAnouceiCell.SetData (i, hDataList[i], hatlasDic);
            }
          }
        // The object is activated before the grid repositions, so the layout includes the newly
        // added cells.
        gameObject.SetActive(true);
        UIGrid grid = GetComponent<UIGrid>();
        grid.Reposition();
        grid.repositionNow = true;
    }
}
