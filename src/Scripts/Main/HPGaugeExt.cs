/*
 * Animated HP bar with a foreground fill, a blend layer behind it and a number label. Init must
 * run first: it sets max and current HP and caches the smoke base position and particle system.
 * SetCurrentHP clamps the target and either applies it at once or tweens the public CountAgent
 * field, whose per-step callback updates the label and fills. Rises flash a particle effect and
 * tint the label, while falls play a damage animation that is then moved to the fill edge.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class HPGaugeExt : MonoBehaviour
{
    [SerializeField] private UILabel m_HPLabel;
    [SerializeField] private UISprite m_Foreground;
    [SerializeField] private UISprite m_BlendLayer1;

    [SerializeField] private Animation m_DamageAnim;
    [SerializeField] private GameObject m_HPGaugeEffect;

    /// <summary>
    /// Public because HOTween drives it by name ("CountAgent"); holds the in-between HP shown on
    /// the label during a tween.
    /// </summary>
    [HideInInspector] public float CountAgent;
    /// <summary>
    /// Chooses what UpdateCountAgent moves: true moves only the blend layer, false moves both
    /// fills.
    /// </summary>
    private bool m_Decreasing;
    private Vector3 m_SmokeBasePosition;

    private ParticleSystem m_ParticleEffect;

    private readonly Color m_EffectColor = new Color(0.6f, 0.8862745f, 0.10980392f);

    private readonly Color m_NormalColor = new Color(0.98039216f, 0.91764706f, 0.79607844f);

    public int CurrentValue
    {
        get;
        private set;
    }

    public int MaxValue
    {
        get;
        private set;
    }

    public void Init(int maxValue)
    {
        MaxValue = maxValue;
        CurrentValue = maxValue;
        m_HPLabel.text = maxValue.ToString();
        // Base is the foreground x minus half its width; RepositionDamageAnim adds the filled
        // width to it.
        m_SmokeBasePosition = m_Foreground.transform.localPosition;
        m_SmokeBasePosition.x -= m_Foreground.width/2;
        m_ParticleEffect = m_HPGaugeEffect.GetComponent<ParticleSystem>();
        m_HPGaugeEffect.SetActive(false);

        UpdateFullGauge(1);
    }

    public void SetCurrentHP(int newHP, bool immediate)
    {
        if (newHP < 0)
        {
            newHP = 0;
        }
        else if (newHP > MaxValue)
        {
            newHP = MaxValue;
        }

        if (immediate)
        {
            if (newHP > -1)
            {
                CurrentValue = newHP;
                m_HPLabel.text = CurrentValue.ToString();
                // Example: 30 of 120 HP gives a rate of 0.25 on both fills.
                float rate = (CurrentValue*1f)/MaxValue;
                UpdateFullGauge(rate);
            }
        }
        else if (newHP > CurrentValue)
        {
            CreateIncreaseAnimation(newHP);
        }
        else if (newHP < CurrentValue)
        {
            CreateDecreaseAnimation(newHP);
        }
    }

    private void CreateIncreaseAnimation(int newHP)
    {
        // The tween starts from the old value while CurrentValue already holds the target, so
        // readers of CurrentValue see the new HP immediately.
        CountAgent = CurrentValue;
        CurrentValue = newHP;
        m_Decreasing = false;

        m_HPLabel.color = m_EffectColor;
        m_HPGaugeEffect.SetActive(true); 
        // Simulate(1) advances the particles one second so the burst appears already running;
        // HideEffect restores the label colour one second later.
        m_ParticleEffect.Simulate(1);
        m_ParticleEffect.Play();
        Invoke("HideEffect", 1);

        HOTween.To(this, 0.5f,
                    new TweenParms().Prop("CountAgent", CurrentValue)
                        .Ease(EaseType.Linear)
                        .OnUpdate(UpdateCountAgent)
                        .OnComplete(RepositionDamageAnim));
    }

    private void CreateDecreaseAnimation(int newHP)
    {
        CountAgent = CurrentValue;
        CurrentValue = newHP;
        m_Decreasing = true;
        // Foreground drops at once while the blend layer trails behind it, showing the lost
        // amount. Example: 100 to 60 of 100 sets the foreground to 0.6 and tweens the blend layer
        // from 1.0 to 0.6.
        m_Foreground.fillAmount = (CurrentValue*1f)/MaxValue;

        m_DamageAnim.Play();

        // Sequence: a 0.4 s pause, a 0.3 s linear count-down, then the damage animation moves to
        // the new fill edge.
        var seq = new Sequence();
        seq.AppendInterval(0.4f); // 插入空档
        seq.Append(HOTween.To(this, 0.3f,
                    new TweenParms().Prop("CountAgent", CurrentValue)
                        .Ease(EaseType.Linear)
                        .OnUpdate(UpdateCountAgent)));
        seq.AppendCallback(RepositionDamageAnim);
        seq.Play();
    }

    private void UpdateCountAgent()
    {
        float rate = CountAgent/MaxValue;
        m_HPLabel.text = ((int) CountAgent).ToString();

        if (m_Decreasing)
        {
            UpdateBlendLayer(rate);
        }
        else
        {
            UpdateFullGauge(rate);
        }
    }

    private void UpdateFullGauge(float rate)
    {
        m_Foreground.fillAmount = rate;
        UpdateBlendLayer(rate);
    }

    private void UpdateBlendLayer(float rate)
    {
        m_BlendLayer1.fillAmount = rate;
    }

    private void RepositionDamageAnim()
    {
        Vector3 temp = m_SmokeBasePosition;
        // Example: width 200 at fill 0.6 places the smoke 120 units right of the base, on the edge
        // of the remaining fill.
        temp.x += m_Foreground.width*m_Foreground.fillAmount;
        m_DamageAnim.transform.localPosition = temp;
    }

    private void HideEffect()
    {
        m_HPLabel.color = m_NormalColor;
        m_HPGaugeEffect.SetActive(false);
    }
}
