// Stand-in for the game's NGUI add-on UINumberSprite: shows an integer as one digit sprite (prefix + digit) per child.
using System.Collections.Generic;
using UnityEngine;

public class UINumberSprite : MonoBehaviour
{
	public string prefix = "";
	public int digitWidth = 32;

	int mInteger;
	readonly List<UISprite> mDigits = new List<UISprite>();

	public int integer
	{
		get { return mInteger; }
		set
		{
			mInteger = value;
			string s = value.ToString();
			var own = GetComponent<UISprite>();
			for (int i = 0; i < s.Length; i++)
			{
				if (i == mDigits.Count)
				{
					var sp = NGUITools.AddChild(gameObject, null).AddComponent<UISprite>();
					sp.name = "Digit" + i;
					if (own != null) sp.atlas = own.atlas;
					mDigits.Add(sp);
				}
				mDigits[i].gameObject.SetActive(true);
				mDigits[i].spriteName = prefix + s[i];
				mDigits[i].transform.localPosition = new Vector3((i - (s.Length - 1) * 0.5f) * digitWidth, 0f, 0f);
			}
			for (int i = s.Length; i < mDigits.Count; i++) mDigits[i].gameObject.SetActive(false);
		}
	}
}
