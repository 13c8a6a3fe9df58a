/*
 * HP gauge with two progress bars that chase a target HP every frame. UpdateHp only sets the
 * clamped target m_NowHp. Update then steps m_DrawHp (label and front bar) toward it, and moves
 * m_OldHp (rear bar) only once the front has caught up. SetHp jumps all three values at once, and
 * EndDraw reports when the rear bar has arrived.
 */
using UnityEngine;

public class MiniGameHPGauge : MonoBehaviour
{
	public	int		m_MaxHp{get; private set;}
	int		m_NowHp;
	int		m_DrawHp;
	int		m_OldHp;

	[SerializeField] UIProgressBar	m_DrawGauge;
	[SerializeField] UIProgressBar	m_OldGauge;

	[SerializeField] UILabel	m_HPLabel;
	[SerializeField] Transform	m_HPLabelTransform;
	[SerializeField] private GameObject m_HPGaugeEffect;

	/// <summary>
	/// HP設定
	/// </summary>
	public void Init( int a_maxHp )
	{
		m_MaxHp = a_maxHp;
		m_NowHp = m_MaxHp;
		m_DrawHp = m_NowHp;
		m_OldHp = m_DrawHp;
		m_HPLabel.text = m_DrawHp.ToString( "0" );
		m_DrawGauge.value = 1;
		m_OldGauge.value = 1;
		m_HPGaugeEffect.SetActive(false);
		m_HPLabel.color = new Color(1f, 1f, 1f, 1f);
	}

	/// <summary>
	/// 字體大小修改
	/// </summary>
	public void SetFontSize(int a_size)
	{
		m_HPLabel.fontSize = a_size;
	}

	/// <summary>
	/// 毎フレーム処理
	/// </summary>
	void Update()
	{
		if (m_MaxHp < 0)
		{
			return;
		}

		// Both bars have settled: stop the recovery particles and colour the label red at zero HP,
		// white otherwise.
		if( m_DrawHp == m_NowHp && m_OldHp == m_NowHp )
		{
			ParticleSystem particleSystem = m_HPGaugeEffect.GetComponent<ParticleSystem>();
			if (particleSystem.isPlaying)
			{
			m_HPGaugeEffect.GetComponent<ParticleSystem>().Stop();
			m_HPGaugeEffect.SetActive(false);
			}

			if (m_DrawHp == 0)
			{
				m_HPLabel.color = new Color(1f, 0, 0, 1);
			}
			else
			{	
			m_HPLabel.color = new Color(1f, 1f, 1f, 1f);
			}
			return;
		}

		if (m_DrawHp == m_NowHp)
		{
			// Step is 5% of max HP by integer division: 1000 max gives 5*10 = 50 per frame; below
			// 100 max it becomes 0, which Move raises to 1.
			m_OldHp = Move( m_OldHp,5*(m_MaxHp/100));
			m_OldGauge.value =( float )m_OldHp / m_MaxHp;
			return;
		}

		m_DrawHp = Move( m_DrawHp,5*(m_MaxHp/100));
		m_HPLabel.text = m_DrawHp.ToString( "0" );
		m_DrawGauge.value =( float )m_DrawHp / m_MaxHp;
	}

	/// <summary>
	/// 愛しの滑りゲージの更新に使用するHP設定関数
	/// </summary>
	public void UpdateHp( int a_hp, bool a_isRecoveryEffect)
	{
		if( m_MaxHp < 0 )
		{
			return;
		}
		
		// Recovery turns the label green; Update stops the particles and resets the colour once
		// both bars settle.
		if( a_isRecoveryEffect){
			m_HPGaugeEffect.SetActive(true);
			m_HPGaugeEffect.GetComponent<ParticleSystem>().Simulate(1);
			m_HPGaugeEffect.GetComponent<ParticleSystem>().Play();
			m_HPLabel.color = new Color(0.0f, 1.0f, 0.0f, 1.0f);
		}
		m_NowHp = a_hp;
		if (m_NowHp < 0)
		{
			m_NowHp = 0;
		}
		if (m_NowHp > m_MaxHp)
		{
			m_NowHp = m_MaxHp;
		}
	}

	/// <summary>
	/// HP設定
	/// </summary>
	public void SetHp( int a_hp )
	{
		if( m_MaxHp < 0 )
		{
			return;
		}
		
		m_HPLabel.color = new Color(1f, 1f, 1f, 1f);
		
		m_NowHp = a_hp;
		if (m_NowHp < 0)
		{
			m_NowHp = 0;
		}
		if (m_NowHp > m_MaxHp)
		{
			m_NowHp = m_MaxHp;
		}
		m_DrawHp = m_NowHp;
		m_OldHp = m_NowHp;
		m_HPLabel.text = m_DrawHp.ToString( "0" );
		m_DrawGauge.value =( float )m_DrawHp / m_MaxHp;
		m_OldGauge.value =( float )m_OldHp / m_MaxHp;
	}

	/// <summary>
	/// 現在のHP取得
	/// </summary>
	public int GetHp()
	{
		return m_NowHp;
	}

	/// <summary>
	/// ゲージが減るまで終了しない。
	/// </summary>
	public bool EndDraw()
	{
		return ( m_OldHp == m_NowHp );
	}

	/// <summary>
	/// ラベルの位置を修正
	/// </summary>
	/// <param name="a_pos"></param>
	public void LabelPos( Vector3 a_pos )
	{
		m_HPLabelTransform.localPosition = a_pos;
	}

	/// <summary>
	/// Moves hp toward m_NowHp. Rising steps use half the range (at least 1); falling steps use the
	/// full range and turn the label red; within one step it snaps to the target. Example: range
	/// 50, hp 600, target 400 gives 550; hp 400, target 600 gives 425.
	/// </summary>
	int Move( int hp, int range )
	{
		if( range == 0 )
		{
			range = 1;
		}

		if( hp + Mathf.Max( range / 2, 1 ) < m_NowHp )
		{
			hp += Mathf.Max( range / 2, 1 );
		}
		else if( hp - range > m_NowHp )
		{
			hp -= range;
			m_HPLabel.color = new Color(1, 0, 0, 1);
		}
		else
		{
			hp = m_NowHp;
		}

		return hp;
	}
}
