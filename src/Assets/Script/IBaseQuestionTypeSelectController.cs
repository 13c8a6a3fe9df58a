/*
 * Abstract base for question-type selection panels: Init caches the transform, and subclasses
 * implement hiding and item selection and may override ShowItem.
 */
using UnityEngine;

public abstract class IBaseQuestionTypeSelectController : MonoBehaviour
{
    protected Transform m_Trans;

    [SerializeField]
    protected GameObject m_TurnShield;

    public virtual void Init()
    {
        m_Trans = this.transform;
    }

    public abstract void HideImmediate();

    protected virtual void ShowItem()
    {
    }

    protected abstract void OnSelectItem(int index);
}
