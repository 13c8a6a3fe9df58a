/*
 * Plays a warp-in or warp-out clip on an effect object that copies its target's local position
 * every frame. In and Out store a one-shot event callback, which OnEvent runs and clears, and a
 * finish callback, then set the phase that Update polls: 1 for in, 11 for out, 0 for idle. When
 * the clip stops playing, Update runs the finish callback once, deactivates the object and returns
 * to idle.
 */
using UnityEngine;

public class WarpEffect : MonoBehaviour
{
    [SerializeField]
    private Animation m_anim;

    private GameObject m_target;
    public GameObject Target
    {
        get
        {
            return m_target;
        }
        set
        {
            m_target = value;
        }
    }
    private int m_phase;

    private System.Action callback;

    private System.Action finishIn;
    private System.Action finishOut;



    // Use this for initialization
    void Start ()
    {
	    
	}

    // Update is called once per frame
    void Update ()
    {
	    switch(m_phase)
        {    
        case 0:
            break;
        case 1:
            if(IsIn())
            {
                if(finishIn != null)
                {
                    finishIn();
                    finishIn = null;
                }
                // The next In or Out needs the object active again, and these methods do not
                // reactivate it themselves.
                this.gameObject.SetActive(false);
                m_phase = 0;
            }
            break;
        case 11:
            if(IsOut())
            {
                if(finishOut != null)
                {
                    finishOut();
                    finishOut = null;
                }

                this.gameObject.SetActive(false);
                m_phase = 0;
            }
            break;
        }

        // Runs in every phase, so Target must be set before the object is active.
        this.transform.localPosition = m_target.transform.localPosition;
    }

    void OnEvent()
    {
        if(callback != null)
        {
            callback();
            callback = null;
        }
    }

    public void In(System.Action ev, System.Action finish)
    {
        callback = ev;
        finishIn = finish;
        m_anim.Play("WarpEffectIn");
        m_phase = 1;
    }

    public bool IsIn()
    {
        if(m_anim.IsPlaying("WarpEffectIn"))
        {
            return false;
        }
        return true;        
    }

    public void Out(System.Action ev, System.Action finish)
    {
        callback = ev;
        finishOut = finish;
        m_anim.Play("WarpEffectOut");
        m_phase = 11;
    }

    public bool IsOut()
    {
        if (m_anim.IsPlaying("WarpEffectOut"))
        {
            return false;
        }
        return true;
    }
}
