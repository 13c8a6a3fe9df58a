/*
 * Holds one letter's text, letter type, image type and a position that starts at the origin; Clone
 * builds a separate instance carrying all four values.
 */
using UnityEngine;

/// <summary>1文字分のデータ</summary>
public class FireLetterData
{
	public FireLetterData(string text, FireLetterType type, FireLetterImageType imageType)
	{
		Text = text;
		Type = type;
		ImageType = imageType;
		Position = Vector3.zero;
	}

	public string Text { get; set; }
	public FireLetterType Type { get; set; }
	public FireLetterImageType ImageType { get; set; }
	public Vector3 Position { get; set; }

	/// <summary>クローンを作成する</summary>
	public FireLetterData Clone()
	{
		return new FireLetterData(Text, Type, ImageType)
		{
			Position = this.Position
		};
	}
}
