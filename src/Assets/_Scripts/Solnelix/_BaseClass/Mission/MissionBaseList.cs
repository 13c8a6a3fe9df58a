/*
 * Base for vertical lists of MissionBaseListItem cells built from a prefab under a grid. Each cell
 * is placed CELL_HEIGHT below the one before it and is wired to call OnItemClick with its own
 * index. Subclasses supply Create and OnItemClick. CreateFromData syncs the cells with a data
 * list, and CreateWithoutData spawns cells through DebugInit with no data.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class MissionBaseList : MonoBehaviour
{
    [SerializeField] protected GameObject m_Prefab;
    [SerializeField] protected GameObject m_Grid;
    [SerializeField] protected UIScrollView m_ScrollView;
    [SerializeField] protected UIScrollBar m_SrollBar;
    [SerializeField] protected MinigameClassController m_Class;

    protected int m_CurrentSelect;
    
    /// <summary>
    /// Cell i sits at y = -150 * i, so the third cell (i = 2) is at -300.
    /// </summary>
    protected int CELL_HEIGHT = 150;

    public virtual void Create(object data)
    {
    }

    protected virtual void OnItemClick(int index)
    {
    }

    protected virtual void CreateFromData<T1, T2>(ref List<T1> list, object dataList) where T1 : MissionBaseListItem
    {
        if (list == null)
        {
            list = new List<T1>();
        }
    	var t2List = dataList as List<T2>;
        if(t2List == null)
        {
            Debug.Log (dataList.GetType ());
        }
        
        m_CurrentSelect = -1;
        // A positive result is treated as the number of cells added at the end. The first
        // list.Count - result cells only get new data, while the new ones are positioned and
        // initialized with a click callback. With 3 old cells and 5 items, a result of 2 gives t =
        // 3.
        var result = Utilities.ResizeList<T1>(list, t2List.Count, m_Grid, m_Prefab);
        if (result > 0)
        {
            var t = list.Count - result;
            for (int i = 0; i < t; i++)
            {
                T1 item = list[i];
                item.SetData(t2List[i]);
            }
            
            for (int i = t; i < list.Count; i++)
            {
                // Copies i so each callback captures its own index instead of the loop variable.
                int index = i;
                list[i].transform.localPosition = new Vector3(0, -CELL_HEIGHT * i, 1);
                list[i].Init(t2List[i], () => OnItemClick(index));
            }
        }
        else if (result < 0)
        {
            // A negative result means there are more cells than items, so only the first
            // t2List.Count cells get data.
            for (int i = 0; i < t2List.Count; i++)
            {
                list[i].SetData(t2List[i]);
            }
        }
        else
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i].SetData(t2List[i]);
            }
        }

        int visibleCount = list.Count(s => s.gameObject.activeInHierarchy);
        // With fewer than 4 active cells, the scroll view is told to stop dragging when its
        // content fits.
        m_ScrollView.disableDragIfFits = visibleCount < 4;
    }

    /// <summary>
    /// Adds count new cells on each call and keeps any cells already in the list.
    /// </summary>
    protected virtual void CreateWithoutData<T>(ref List<T> list, int count) where T : MissionBaseListItem
    {
        if (list == null)
        {
            list = new List<T>();
        }
        
        m_CurrentSelect = -1;
        for (int i = 0; i < count; i++)
        {
            var go = NGUITools.AddChild(m_Grid, m_Prefab);
            go.transform.localPosition = new Vector3(0, -CELL_HEIGHT * i, 1);
            var script = go.GetComponent<T>();
            int index = i;
            script.DebugInit(() => OnItemClick(index));
            list.Add(script);
        }
    }
}
