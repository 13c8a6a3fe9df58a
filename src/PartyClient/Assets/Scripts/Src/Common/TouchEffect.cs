/*
 * Moves an animated effect to follow a single touch in this camera's space. Awake publishes the
 * instance. Update turns changes in touch count into press and release events, and otherwise
 * tracks the finger while pressed. Nothing reacts unless IsActive is true; the effect plays on
 * press and stops on release through AnimationHelper.
 */
using UnityEngine;
using Teldanor;

public class TouchEffect : MonoBehaviour {
	[SerializeField] private Camera m_camera;
	[SerializeField] private AnimationHelper m_anim;

	public static TouchEffect Instance { get; private set; }

	private bool m_click = false;
	private bool m_active = false;

	private float m_depth;

	public bool IsActive{
		get
		{
			return m_active;
		}
		set
		{
			m_active = value;
		}
	}

	/// <summary>
	/// The setter offsets the camera depth from the base value captured in Start rather than
	/// stacking offsets: setting 2 with a base of 5 gives 7.
	/// </summary>
	public float AddDepth{
		get
		{
			return m_depth;
		}
		set
		{
			m_camera.depth = m_depth + value;
		}
	}

	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start () 
	{
		m_depth = m_camera.depth;
		m_anim.PlayAnimation(1);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// A press starts only on exactly one touch, and release waits for zero touches, so the
		// press state holds while two fingers are down.
		if(!m_click && Input.touchCount == 1)
		{
			OnPress(true);
		}
		else if(m_click && Input.touchCount == 0)
		{
			OnPress(false);
		}
		else
		{
			OnDrag();
		}
	}

	public void Play()
	{
		if(m_anim == null){
			return;
		}
		if(m_click)
		{
			return;
		}
		m_anim.PlayAnimation(0);
	}
	
	public void Stop()
	{
		if(m_anim == null){
			return;
		}
		if(!m_click)
		{
			return;
		}
		m_anim.PlayAnimation (1);
	}

	private void OnPress(bool isPress)
	{
		if(!m_active)
		{
			return;
		}
		if(isPress)
		{
			UpdatePos();
			// Play runs before m_click is set, because Play returns early once m_click is true;
			// Stop likewise runs before m_click is cleared.
			Play();
			m_click = true;
		}
		else
		{
			Stop();
			m_click = false;
		}
	}

	private void OnDrag()
	{
		if(!m_active)
		{
			return;
		}
		if(!m_click)
		{
			return;
		}
		UpdatePos();
	}

	private void UpdatePos()
	{
		Vector3 mousePos = Input.mousePosition;

		// Converts the first touch to world space, then into the camera's local space, to place
		// this object.
		Vector3 worldPos = m_camera.ScreenToWorldPoint(Input.GetTouch (0).position);
		mousePos = m_camera.transform.InverseTransformPoint(worldPos);

		transform.localPosition = mousePos;
	}
}
