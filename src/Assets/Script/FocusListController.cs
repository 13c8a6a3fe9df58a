/*
 * Horizontal list that snaps one item to the center and scales items by their distance from it.
 * Drag and press events forwarded by FocusListDragScrollView move m_Base sideways; on release
 * CenterOn picks a neighbouring item when the drag passed CenterThreshold and starts
 * SpringPanelExt toward the offset that centers it. While the spring runs, Update rescales the
 * items until SpringFinished stops it. Callbacks report the start of a drag, the current scale
 * rate, centering and the end of the spring. Awake must run before AddItem, since it creates the
 * item list.
 */
using System.Collections.Generic;
using UnityEngine;

public class FocusListController : MonoBehaviour
{
    [SerializeField]
    private int m_FocusRange = 100;

    [SerializeField]
    private float m_MaxScale = 2;

    [SerializeField]
    private float m_MinScale = 1;

    [SerializeField]
    private GameObject m_Base;

    public int CenterIndex { get; private set; }
    public int CenterThreshold = 100;

    private List<GameObject> m_Items;
    private UIPanel m_Panel;
    private SpringPanelExt m_SpringPanel;
    private bool m_IsMoving;
    private bool m_OnDrag;
    private bool m_StartMove;
    private float m_ScaleFactor;
    private Vector3 m_StartPosition;
    private float m_CurScaleRate;

    public System.Action<float> OnMove;
    public System.Action OnStartMove;
    public System.Action OnFinishMove;
    public System.Action OnCenter;

    public Transform BaseTransform
    {
        get { return m_Base.transform; }
    }

    public void Awake()
    {
        m_SpringPanel = this.GetComponent<SpringPanelExt>();
        m_SpringPanel.SetTargetTransform(m_Base.transform);
        m_Panel = this.gameObject.GetComponent<UIPanel>();
        // Units of distance per unit of scale: range 100, max 2 and min 1 give 100, so an item at
        // x=50 is scaled to 2 - 50/100 = 1.5.
        m_ScaleFactor = m_FocusRange/(m_MaxScale - m_MinScale);
        m_Items = new List<GameObject>();
    }

    public GameObject AddItem(GameObject prefab)
    {
        GameObject item = NGUITools.AddChild(m_Base, prefab);
        m_Items.Add(item);

        return item;
    }

    public void CenterOn()
    {
        // Compares the base position with where it was on press: a drag of +150 against a
        // threshold of 100 moves to the previous item, clamped at 0, and a drag of -150 moves to
        // the next, clamped at the last index.
        Vector3 dif = m_Base.transform.localPosition - m_StartPosition;

        if (dif.x > CenterThreshold)
        {
            --CenterIndex;

            if (CenterIndex < 0)
                CenterIndex = 0;
        }
        else if (dif.x < -CenterThreshold)
        {
            ++CenterIndex;

            if (CenterIndex >= m_Items.Count)
                CenterIndex = m_Items.Count - 1;
        }

        // The item's position in this panel's space, negated and added to the base position, gives
        // a base target that puts the item at x=0; an item at x=120 moves the base 120 units left.
        Vector3 pos = transform.InverseTransformPoint(
                m_Items[CenterIndex].transform.position);
        pos.x *= -1;
        pos.y = 0;

        var target = m_Base.transform.localPosition + pos;

        SpringBegin(target);

        if (OnCenter != null)
            OnCenter();
    }

    public void CenterOn(int index)
    {
        // -1 and an empty list are ignored; other indexes are not range-checked.
        if (index == -1 || m_Items.Count <= 0)
            return;

        CenterIndex = index;

        Vector3 pos = transform.InverseTransformPoint(
            m_Items[index].transform.position);
        pos.x *= -1;
        pos.y = 0;

        var target = m_Base.transform.localPosition + pos;

        SpringBegin(target);

        if (OnCenter != null)
            OnCenter();
    }

    public void OnDrag(object delta)
    {
        if (!this.enabled)
            return;

        // Dragging stops any running spring so the list follows the finger directly.
        DisableSpring();

        if (!m_StartMove)
        {
            m_StartMove = true;

            if (OnStartMove != null)
                OnStartMove();
        }

        MoveChildren();
    }

    public void OnPress(bool isPress)
    {
        if (!this.enabled)
            return;

        if (isPress)
        {
            // Records the start point that CenterOn measures the drag against on release.
            m_StartPosition = m_Base.transform.localPosition;
        }
        else if (m_OnDrag)
        {
            m_OnDrag = false;
            m_StartMove = false;
            CenterOn();
        }

        UpdateItemScale();
    }

    public void DisableSpring()
    {
        m_IsMoving = false;
        m_SpringPanel.enabled = false;
    }

    void Update()
    {
        if (m_IsMoving)
        {
            UpdateItemScale();
        }
    }

    void MoveChildren()
    {
        m_OnDrag = true;
        Vector3 pos = m_Base.transform.localPosition;
        // Uses UICamera's current touch delta, not the delta passed to OnDrag; y is pinned to 0.
        pos.x += UICamera.currentTouch.delta.x;
        pos.y = 0;

        m_Base.transform.localPosition = pos;

        UpdateItemScale();
    }

    void UpdateItemScale()
    {
        // Ends as the scale of the last item in list order that lies within focus range, or 1 when
        // none does.
        m_CurScaleRate = 1;

        for (int i = 0; i < m_Items.Count; ++i)
        {
            Vector3 pos =
                transform.InverseTransformPoint(
                    m_Items[i].transform.position);

            if (Mathf.Abs(pos.x) > m_FocusRange)
            {
                SetScale(m_Items[i].transform, m_MinScale);
            }
            else
            {
                // At the edge of the range this gives exactly the minimum: max - range/factor =
                // max - (max - min) = min.
                var dif = m_MaxScale - (Mathf.Abs(pos.x) / m_ScaleFactor);
                SetScale(m_Items[i].transform, dif);
                m_CurScaleRate = dif;
            }
        }

        if (OnMove != null)
            OnMove(m_CurScaleRate);
    }

    void SpringBegin(Vector3 target)
    {
        m_SpringPanel.target = target;
        m_SpringPanel.strength = 8f;
        m_SpringPanel.enabled = true;
        // The finish callback is set on every start, so SpringFinished runs after each spring.
        m_SpringPanel.onFinished = SpringFinished;
        m_IsMoving = true;
    }

    void SpringFinished()
    {
        m_IsMoving = false;
        UpdateItemScale();

        if (OnFinishMove != null)
            OnFinishMove();
    }

    void SetScale(Transform transform, float s)
    {
        // Only x and y are scaled; z is kept.
        Vector3 scale = transform.localScale;
        scale.x = s;
        scale.y = s;
        transform.localScale = scale;
    }
}
