/*
 * Forwards NGUI drag and press events from an item to the nearest FocusListController among its
 * parents, looking it up on enable and again whenever no controller has been found yet.
 */
using UnityEngine;

public class FocusListDragScrollView : MonoBehaviour
{
    private FocusListController m_List;

    void OnEnable()
    {
        FindList();
    }

    void OnDrag(Vector2 delta)
    {
        if (m_List == null)
            FindList();

        m_List.OnDrag(delta);
    }

    void OnPress(bool isPress)
    {
        if (m_List == null)
            FindList();

        m_List.OnPress(isPress);
    }

    void FindList()
    {
        FocusListController list = NGUITools.FindInParents<FocusListController>(
            transform);

        if (list != null)
        {
            m_List = list;
        }
    }
}
