/*
 * Base for a tappable quiz-genre item. It stores its list index and a callback, and OnTap reports
 * that index back. The collider is disabled by Init, SetData, Show and Hide alike, so a caller
 * must enable it with CollSet(true) before taps register.
 */
using UnityEngine;
using Solnelix.MiniGames;
using System;

public class MinigameQuestionTypeItemBase : MonoBehaviour
{
	[SerializeField] protected UILabel m_Genre;
	[SerializeField] protected UILabel m_Level;
	[SerializeField] protected BoxCollider m_BoxCollider;
	protected Action<int> m_OnTap;
	protected int m_Index;
	[SerializeField] protected UIWidget[] m_Widgets;
	[HideInInspector] public Transform m_Transform;

	public virtual void Init( int a_index, System.Action<int> a_callback )
	{
		m_Index = a_index;
		m_OnTap = a_callback;
		m_Transform = transform;
		CollSet( false );
	}

	public virtual void SetData( QuizTypeData a_data )
	{
		gameObject.SetActive( false );
		CollSet( false );
	}

	public void CollSet( bool a_flg )
	{
		m_BoxCollider.enabled = a_flg;
	}

	public virtual void Show()
	{
		gameObject.SetActive( true );
		for( int i = 0; i < m_Widgets.Length; i++ )
		{
			// Depth rises by 10 on every call, so two Show calls raise each widget by 20 in total.
			m_Widgets[i].depth += 10;
		}
		CollSet( false );
	}

	public virtual void Hide()
	{
		CollSet( false );
	}

	public virtual void OnTap()
	{
		if( m_OnTap != null )
		{
			m_OnTap( m_Index );
		}
	}
}
