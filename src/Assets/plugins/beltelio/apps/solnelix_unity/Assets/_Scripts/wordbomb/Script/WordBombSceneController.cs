/*
 * Sets up the timers on Awake, builds the field from an int size passed to OnSet, advances the
 * timers every fixed step and closes the scene on back.
 */
using UnityEngine;

public class WordBombSceneController : SSController
{
    [SerializeField]private FieldManager    m_FieldManager;

	public override void Awake ()
	{
        TimerManager.Init();

		// キャッシュを持たない
		IsCache = false;
	}

	public override void OnSet(System.Object data)
	{                           
        // data must be a boxed int, or this cast throws.
        int size = (int)data;

        m_FieldManager.CreateField(size);
	}

	public override void OnKeyBack()
	{
        SSSceneManager.Instance.Close(false, () => { });
	}

    public void FixedUpdate()
    {
        TimerManager.Update(Time.fixedDeltaTime);
    }
}
