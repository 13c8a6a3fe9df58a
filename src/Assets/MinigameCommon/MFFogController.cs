/*
 * Slides a fog sprite in from or out to the side, and fades it separately. Awake records the
 * starting local position as the base and makes the widget transparent. DoStart sets the sprite
 * and sizes the widget from its atlas entry, then calls Show, which moves the fog without changing
 * its alpha, so SetAlpha is needed to make it visible. Each helper first kills any running tween
 * on its target, so a new call replaces an unfinished one.
 */
using Holoville.HOTween;
using UnityEngine;

public class MFFogController : MonoBehaviour
{
    private const float ANIM_DURATION_SECOND = 1;

    private Transform m_Transform;
    private Vector3 m_BasePosition;

    private void Awake()
    {
        m_BasePosition = GetTransform().localPosition;
        GetComponent<UIWidget>().color = new Color(1f, 1f, 1f, 0);
    }

    public void DoStart(string imageName)
    {
        var sprite = GetComponent<UISprite>();

        sprite.spriteName = imageName;
        var spriteData = sprite.atlas.GetSprite(imageName);

        var widget = GetComponent<UIWidget>();
        widget.height = spriteData.height;
        widget.width = spriteData.width;

        Show();
    }

    public void Show()
    {
        // The offset points away from centre: a base x of 200 starts the slide at 300, while a
        // base x of 0 or less starts it 100 units to the left.
        var transAmount = -100f;
        if (m_BasePosition.x > 0)
        {
            transAmount = 100;
        }
        DoTransAnim(new Vector3(m_BasePosition.x + transAmount, m_BasePosition.y, m_BasePosition.z), m_BasePosition);
    }

    public void Hide()
    {
        DoColorAnim(Color.white, new Color(1f, 1f, 1f, 0));

        var transAmount = -100f;
        if (m_BasePosition.x > 0)
        {
            transAmount = 100;
        }
        DoTransAnim(m_BasePosition, new Vector3(m_BasePosition.x + transAmount, m_BasePosition.y, m_BasePosition.z));
    }

    public void SetAlpha(float alpha)
    {
        DoColorAnim(new Color(1f, 1f, 1f, 0), new Color(1f, 1f, 1f, alpha));
    }

    private void DoColorAnim(Color from, Color target)
    {
        var widget = GetComponent<UIWidget>();

        if (HOTween.IsTweening(widget))
        {
            HOTween.Kill(widget);
        }
        // The colour tween starts from whatever colour the widget currently has.
        HOTween.To(widget, ANIM_DURATION_SECOND, new TweenParms().Prop("color", target));
    }

    private void DoTransAnim(Vector3 from, Vector3 target)
    {
        var trans = GetTransform();

        if (HOTween.IsTweening(trans))
        {
            HOTween.Kill(trans);
        }

        // Snapping to the start point first makes every slide cover the full 100 units, even after
        // an interrupted tween.
        trans.localPosition = from;

        HOTween.To(trans, ANIM_DURATION_SECOND, new TweenParms().Prop("localPosition", target));
    }

    private Transform GetTransform()
    {
        // The transform is cached lazily; DoDispose clears the cache, so the next call fetches it
        // again.
        if (m_Transform == null)
        {
            m_Transform = GetComponent<Transform>();
        }

        return m_Transform;
    }

    public void DoDispose()
    {
        m_Transform = null;
    }
}
