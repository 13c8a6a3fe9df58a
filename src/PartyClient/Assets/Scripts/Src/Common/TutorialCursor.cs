/*
 * Spawns the first prefab from m_Prefabs under m_Parent and plays its Animation, but only when the
 * tutorial quest level is running at Start.
 */
using UnityEngine;

public class TutorialCursor : MonoBehaviour {
	[SerializeField] private Teldanor.UIPrefabReference m_Prefabs;
	[SerializeField] private GameObject m_Parent;

	// Use this for initialization
	void Start () 
	{
		if(CatalogueComp.QuestLevel  == CatalogueComp.Level.TUTORIAL_RUNNING)
		{
			InitCursor();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	private void InitCursor()
	{
		if(m_Prefabs == null)
		{
			return;
		}
		if(m_Parent == null)
		{
			return;
		}

		var cursor = Instantiate(m_Prefabs[0]) as GameObject;
		if(cursor == null)
		{
			return;
		}
		cursor.transform.localPosition = Vector3.zero;
		// Passing false keeps the zeroed local position relative to the new parent instead of
		// preserving the world position.
		cursor.transform.SetParent(m_Parent.transform, false);

		/// anime
		Animation anim = cursor.GetComponent<Animation>();
		if(anim != null)
		{
			anim.Play();
		}
	}
}
