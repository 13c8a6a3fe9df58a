/*
 * Cycles tips through a title label and a caption label. Awake shows a random first tip. Update
 * then runs phases: 0 reloads the list until it is non-empty, picks a random tip and plays
 * animation 0; 1 waits for that animation; 2 counts time only while Enable(true) is in effect,
 * then plays animation 1; 3 waits for that, shows the next tip, plays animation 0 and returns to
 * phase 1.
 */
using UnityEngine;
using System.Collections.Generic;
using Solnelix.Models;

public class TipsController : MonoBehaviour
{
    #region Inspector
    [SerializeField]
    private Teldanor.AnimationHelper m_AnimationHelper = null;
    [SerializeField]
    private UILabel m_Title = null;
    [SerializeField]
    private UILabel m_Tips = null;
    [SerializeField]
    private float m_Second = 7f;
    #endregion Inspector
    private List<TipsData> m_TipsList = null;
    private int m_Index = 0;
    private int m_NextIndex = 0;
    private int m_Max = 0;
    private int m_Phase = 0;
    private float m_Timer = 0f;
    private bool m_Move = false;

    void Awake()
    {
        m_TipsList = TipsData.GetTipsData();
        m_Max = m_TipsList.Count;
        // Range with int bounds excludes the maximum, so the index falls between 0 and Count-1.
        // With an empty list it returns 0, and Next returns before indexing.
        m_Index = UnityEngine.Random.Range(0, m_Max);

        Next(m_Index);

        m_AnimationHelper.InitAnimation(0);
        m_Phase = 0;
        m_Timer = 0f;
        m_Move = false;
    }
	// Use this for initialization
	void Start () 
    {

	}
	
	// Update is called once per frame
	void Update () 
    {
        switch (m_Phase)
        {
        case 0:
            m_TipsList = TipsData.GetTipsData();
            if ( m_TipsList.Count == 0 )
            {
                break;
            }

            m_Max = m_TipsList.Count;
            m_Index = UnityEngine.Random.Range(0, m_Max);

            Next(m_Index);

            m_AnimationHelper.PlayAnimation(0);
            m_Phase++;
            break;
        case 1:
            if ( m_AnimationHelper.IsPlayingAnimation(0))
            {
                break;
            }
            m_Phase++;
            break;
        case 2:
            if ( m_Move )
            {
                m_Timer += Time.deltaTime;
            }

            // With the default of 7 seconds, the tip changes once the accumulated time passes 7.
            // While m_Move is false, the timer holds and the tip stays on screen.
            if (m_Timer > m_Second)
            {
                m_Timer = 0f;
                m_AnimationHelper.PlayAnimation(1);
                m_Phase++;
            }
            break;
        case 3:
            if (m_AnimationHelper.IsPlayingAnimation(1))
            {
                break;
            }

            Next(m_Index + 1);
            m_AnimationHelper.PlayAnimation(0);
            m_Phase = 1;
            break;
        default:
            break;
        }
	}

    void Next(int index)
    {
        if ( m_TipsList == null )
        {
            return;
        }

        if ( m_TipsList.Count <= 0)
        {
            return;
        }

        // Moving past the end wraps to the first tip: with 5 tips, Next(5) shows index 0.
        if (index >= m_Max)
        {
            m_Index = 0;
        }
        else
        {
            m_Index = index;
        }

        m_Title.text = m_TipsList[m_Index].title;
        m_Tips.text = m_TipsList[m_Index].caption;
    }

    public void Enable(bool enable)
    {
        m_Move = enable;
    }
}
