/*
 * Shows a value as a base label, with an optional arrow and target label. SetBaseValue stores the
 * base and whether to prefix "+", then hides the arrow and target. SetToValue shows them only for
 * a target above the stored base. The two Max methods write "MAX".
 */
using UnityEngine;

public class ItemValueChangeDisplay : MonoBehaviour
{
    [SerializeField] private UILabel m_BaseValue;

    [SerializeField] private UILabel m_ToValue;

    [SerializeField] private GameObject m_Arrow;

    public bool IsAdditional { get; private set; }

    private int m_BaseValueInt;

    public void SetBaseValue(int baseValue, bool additionalType)
    {
        m_BaseValueInt = baseValue;
        IsAdditional = additionalType;

        m_BaseValue.text = IsAdditional == true ? string.Format("+{0}", baseValue) : baseValue.ToString();

        m_Arrow.SetActive(false);
        m_ToValue.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Leaves the stored base number unchanged for later SetToValue comparisons.
    /// </summary>
    public void SetBaseMax()
    {
        m_BaseValue.text = "MAX";

        m_Arrow.SetActive(false);
        m_ToValue.gameObject.SetActive(false);
    }

    public void SetToValue(int toValue)
    {
        // With base 10, SetToValue(10) changes nothing, while SetToValue(12) shows the arrow and
        // 12.
        if (toValue <= m_BaseValueInt)
        {
            return;
        }

        m_ToValue.text = IsAdditional == true ? string.Format("+{0}", toValue) : toValue.ToString();

        m_Arrow.SetActive(true);
        m_ToValue.gameObject.SetActive(true);
    }

    public void SetToMax()
    {
        m_ToValue.text = "MAX";

        m_Arrow.SetActive(true);
        m_ToValue.gameObject.SetActive(true);
    }
}
