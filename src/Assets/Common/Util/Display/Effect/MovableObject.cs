using System;
using UnityEngine;

/// <summary>
/// リニアで移動するオブジェクト
/// </summary>
public class MovableObject : MonoBehaviour
{
	/// <summary>
	/// 到達判定
	/// </summary>
	/// <value><c>true</c> if this instance is arrived; otherwise, <c>false</c>.</value>
	public bool IsArrived { get; protected set; }

	/// <summary>
	/// 基準点
	/// </summary>
	protected Vector3 m_BasePos;

	/// <summary>
	/// 移動開始点
	/// </summary>
	protected Vector3 m_SourcePoint;

	/// <summary>
	/// ターゲットとの差分
	/// </summary>
	protected Vector3 m_Distance;

	/// <summary>
	/// タイマーカウント
	/// </summary>
	protected float m_TimeCount;

	/// <summary>
	/// 移動時間
	/// </summary>
	protected float m_MoveTime;

	/// <summary>
	/// トランスフォーム。Awake()で取得する。
	/// </summary>
	protected Transform m_Trans;

	protected Action m_OnArrivedCallback;

	public Vector3 LocalPosition { get { return m_Trans.localPosition; } }

	/// <summary>
	/// 0進捗からの算出位置
	/// </summary>
	/// <returns>The position.</returns>
	public virtual Vector3 ConvertPos()
	{
		var pos = m_BasePos - LocalPosition;
		pos.y -= m_BasePos.y;
		return pos;
	}

	public virtual void Move(float time, Vector3 destination, Action onArrived = null)
	{
		InitMove (time, onArrived);
		m_Distance = destination - m_SourcePoint;
		OnStartMove();
	}

	public virtual void Move(float time, float deltaX, float deltaY, Action onArrived = null)
	{
		InitMove (time, onArrived);
		m_Distance = new Vector3 (deltaX, deltaY, 0);
		OnStartMove();
	}

	public virtual void CancelMove()
	{
		IsArrived = true;
		OnArrived ();
	}

	protected virtual void Awake()
	{
		IsArrived = true;
		gameObject.SetActive (true);

		m_Trans = transform;
		m_BasePos = LocalPosition;
	}

	protected virtual void InitMove(float time, Action onArrived)
	{
		IsArrived = false;
		m_OnArrivedCallback = onArrived;
		m_TimeCount = 0.0f;
		m_MoveTime = time;
		m_SourcePoint = m_Trans.localPosition;
	}

	protected virtual void Update()
	{
		if (IsArrived)
		{
			return;
		}

		m_TimeCount += Time.deltaTime;
		if (m_TimeCount >= m_MoveTime)
		{
			m_TimeCount = m_MoveTime;
			IsArrived = true;
			m_Trans.localPosition = m_SourcePoint + m_Distance;
			OnArrived ();
			return;
		}
		m_Trans.localPosition = m_SourcePoint + m_Distance * m_TimeCount / m_MoveTime;
	}

	/// <summary>
	/// 実際に移動するかの判定も行う。
	/// trueを返したらアニメーションを開始する。
	/// </summary>
	/// <returns><c>true</c>, if start move was called, <c>false</c> otherwise.</returns>
	protected virtual bool OnStartMove()
	{
		if (m_MoveTime == 0f|| m_Distance.magnitude == 0f)
		{
			// 0秒か、移動なしならアニメーションはしない
			IsArrived = true;
			OnArrived ();
			return false;
		}
		return true;
	}

	protected virtual void OnArrived()
	{
		if (m_OnArrivedCallback != null)
		{
			m_OnArrivedCallback();
		}
	}
}
