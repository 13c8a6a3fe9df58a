/*
 * Points each body-part sprite at an atlas name built from the character ID plus a part suffix.
 * Both legs share one name and both arms share another, so ID 7 gives 7_h for the head and 7l for
 * each leg.
 */
using UnityEngine;

public class CharacterImageController : MonoBehaviour
{
	public UISprite headSprite;
	public UISprite hairSprite;
	public UISprite legRSprite;
	public UISprite legLSprite;
	public UISprite armRSprite;
	public UISprite armLSprite;
	public UISprite bodySprite;

	/// <summary>
	/// キャラクターの各パーツ画像を更新
	/// </summary>
	/// <param name="characterId">キャラクターID</param>
	public void UpdateImageForCharacter(int characterId)
	{
		headSprite.spriteName = characterId+"_h";

		hairSprite.spriteName = characterId+"_hh";
		legRSprite.spriteName = characterId+"l";
		legLSprite.spriteName = characterId+"l";
		armRSprite.spriteName = characterId+"a";
		armLSprite.spriteName = characterId+"a";
		bodySprite.spriteName = characterId+"b";
	}
}
