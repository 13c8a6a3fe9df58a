/*
 * Watches a text input every frame and shows the target objects while NGWordData.Check flags the
 * text, hiding them otherwise.
 */
using UnityEngine;
using Beltelio.ServiceCore;

using Solnelix;

public class CircleNGWordCheck : MonoBehaviour
{
	[SerializeField]
	private UIInput m_TextInput;
	[SerializeField]
	private GameObject[] m_TergetObjects;
	
	private string lastCheckText = string.Empty;
	#region MonoBehaviour
	
	// Use this for initialization
	void Start ()
	{
		// lastCheckText stays empty here, so a non-empty starting value is checked once more on
		// the first Update.
		check(m_TextInput.value);
	}
	
	
	// Update is called once per frame
	void Update ()
	{
		//テキストのチェック
		var text = m_TextInput.value;
		// Rechecks only when the text differs from the last value checked.
		if(text == lastCheckText) return;
		check(text);
		lastCheckText = text;
	}
	
	#endregion

	
	void check(string text)
	{
		if ( NGWordData.Check(text) )
		{
			for (var i = 0; i < m_TergetObjects.Length; i++)
			{
				m_TergetObjects[i].SetActive (true);
			}
		}
		else
		{
			for (var i = 0; i < m_TergetObjects.Length; i++)
			{
				m_TergetObjects[i].SetActive (false);
			}
		}
	}
}
