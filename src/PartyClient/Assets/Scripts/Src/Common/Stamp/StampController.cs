/*
 * On click, sends the sprite name as a Stamp token and the label text as a Text token, each only
 * when that widget is set.
 */
using UnityEngine;
using Solnelix.MiniGames;

public class StampController : MonoBehaviour {
	public UILabel Label;
	public UISprite Image;

	public void Click()
	{
		if(Image != null)
		{
			SystemManager.Instance.StampClick(MessageTokenType.Stamp, Image.spriteName);
			Debug.Log("Stamp! : " + Image.spriteName);
		}
		if(Label != null)
		{
			SystemManager.Instance.StampClick(MessageTokenType.Text, Label.text);
			Debug.Log("Stamp! : " + Label.text);
		}
	}
}
