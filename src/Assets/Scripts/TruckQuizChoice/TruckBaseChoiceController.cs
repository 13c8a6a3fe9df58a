/*
 * Base class for the answer panels. It owns the list of item controllers and rebuilds it on
 * CreateSelection through the virtual Reset and SetItemData. It also forwards item clicks to
 * TruckQuizController and handles skill removal, the game-over slide-out and the closing
 * animation. m_Items is only created in Reset, so CreateSelection or Reset must run before the
 * counting, skill or finish methods use it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Solnelix.MiniGames;
using Solnelix.Net.Services;


/// <summary>
/// Truck base choice controller.
/// </summary>
public class TruckBaseChoiceController : MonoBehaviour
{
    [SerializeField]
    protected EraseEffectController m_StoneBrokenAnim;

    protected List<TruckBaseChoiceItemController> m_Items;

    /// <summary>
    /// Finish Answer. Close the answer game panel
    /// </summary>
    public virtual void FinishAnswer()
    {
        // StartCoroutine cannot run on an inactive object, so a panel that is already closed is
        // left alone.
        if(!gameObject.activeSelf)
        {
            return;
        }
        
        StartCoroutine(IFinishAnswer());
    }
    
    public virtual void Reset()
    {
        if(m_Items == null)
        {
            m_Items = new List<TruckBaseChoiceItemController>();
        }
        else
        {
            m_Items.Clear();
        }

        m_StoneBrokenAnim.Reset();
    }
    
    public virtual void HideWhenGameOver()
    {
        var newPosition = transform.localPosition;
        // The panel moves 350 down from wherever it is now, so each further call lowers it again.
        newPosition.y -= 350.0f;
        
        Holoville.HOTween.HOTween.To(transform, 0.3f, new Holoville.HOTween.TweenParms()
            .Prop("localPosition", newPosition)
            .Ease(Holoville.HOTween.EaseType.EaseOutQuad));
    }

    public virtual void RecvUseRemoveSkill(int index)
    {
        SoundManager.Instance.PlaySERetain("Sound/SE/se_skill_erase", 1.0f, false);
        var item = m_Items[index];
        item.RemoveWhileUsingSkill();

        // The broken-stone effect is placed at the removed item's world position.
        m_StoneBrokenAnim.Show(item.transform.position);
    }

    /// <summary>
    /// Counts the items that have not been hidden by a removal skill or otherwise deactivated.
    /// </summary>
    public virtual int CountCurrentActive()
    {
        var count = 0;
        for(int index = 0; index < m_Items.Count; index++)
        {
            if(m_Items[index].gameObject.activeSelf)
            {
                count++;
            }
        }

        return count;
    }

    public virtual void RecvSelectItem(int index, TruckRunnerData data)
    {

    }
    
    public virtual void CreateSelection(TruckRunnerData data)
    {
        Reset();
        SetItemData(data.Quiz.Options);
    }
    
    protected virtual void SetItemData(string[] options)
    {
        
    }
    
    /// <summary>
    /// Item callbacks arrive here with the item's Index, which is sent on as the chosen answer.
    /// </summary>
    protected virtual void OnSelectItem(int index)
    {
        TruckQuizController.Instance.SendChooseAnswer(index);
    }
    
    /// <summary>
    /// Each item drops 500 down over 0.5s. After the same 0.5s the list is cleared and the panel
    /// hidden, so the next CreateSelection starts from an empty list.
    /// </summary>
    protected virtual IEnumerator IFinishAnswer()
    {
        for(int index = 0; index < m_Items.Count; index++)
        {
            var trans = m_Items[index].transform;
            var position = trans.localPosition;
            position.y -= 500.0f;
            Holoville.HOTween.HOTween.To(trans, 0.5f, new Holoville.HOTween.TweenParms()
                .Prop("localPosition", position)
                .Ease(Holoville.HOTween.EaseType.EaseInBack));
        }
        yield return new WaitForSeconds(0.5f);

        Reset();
        gameObject.SetActive(false);
    }
}
