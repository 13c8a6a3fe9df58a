/*
 * Dims the screen with a curtain and a highlight whose mask follows the highlight's scale. Show
 * resets the highlight to scale 1, resizes the mask and activates the object. It then either sets
 * both alphas to 0.4 or fades them there over CURTAIN_TIME. ScaleUp grows the highlight to 4x and
 * updates the mask at each tween step.
 */
using UnityEngine;
using Holoville.HOTween;

public class CurtainController : MonoBehaviour
{
    [SerializeField] private UISprite m_Curtain;
    [SerializeField] private UITexture m_HightLight;

    [SerializeField] private GameObject m_CurtainMask;

    public const float CURTAIN_TIME = 0.3f;

    void Awake()
    {
        // The object starts hidden; Show is what activates it.
        if (gameObject.activeSelf == true)
        {
            gameObject.SetActive(false);
        }

        // The mask is scaled by the highlight's pixel size, so a 200x150 highlight gives a mask
        // scale of (200,150,1).
        this.m_CurtainMask.transform.localScale = new Vector3(m_HightLight.width, m_HightLight.height, 1);

        this.m_HightLight.transform.localScale = Vector3.one;
    }

    public void ScaleUp(float time)
    {
        HOTween.To(this.m_HightLight.transform, time, new TweenParms()
                                                .Prop("localScale", new Vector3(4f, 4f, 1f))
                                                .OnUpdate(this.ScaleUpdate));
    }

    private void ScaleUpdate()
    {
        // All three axes are multiplied by the width: a 200-wide highlight at scale (4,4,1) gives
        // a mask scale of (800,800,200).
        this.m_CurtainMask.transform.localScale = this.m_HightLight.transform.localScale * m_HightLight.width;
    }

    public void Hide()
    {
        this.m_Curtain.enabled = false;
        this.m_HightLight.enabled = false;
    }

    public void ShowHightLight(bool isShow)
    {
        m_CurtainMask.SetActive(isShow);
        m_HightLight.enabled = isShow;
    }

    public void Show(bool immediate = false)
    {
        this.m_Curtain.enabled = true;
        this.m_HightLight.enabled = true;

        // Resets the scale left by an earlier ScaleUp before the mask is resized to match.
        this.m_HightLight.transform.localScale = Vector3.one;

        ScaleUpdate();

        gameObject.SetActive(true);

        if (immediate == true)
        {
            m_Curtain.alpha = 0.4f;
            m_HightLight.alpha = 0.4f;
        }
        else
        {
            m_Curtain.alpha = 0;
            m_HightLight.alpha = 0;

            HOTween.To(m_Curtain, CURTAIN_TIME, new TweenParms()
                                                    .Prop("alpha", 0.4f));

            HOTween.To(m_HightLight, CURTAIN_TIME, new TweenParms()
                                                    .Prop("alpha", 0.4f));
        }
    }
}
