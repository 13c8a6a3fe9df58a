using UnityEngine;

/// <summary>
/// LiveThumbTextureのキャプチャ要求
/// </summary>
public class CaptureCommand
{
	public CaptureType Type;
	public string FileName;
	public Solnelix.Models.AvatarAppearance Appearance;
	public AppearanceData Equip;
	public int MemberIndex;
	public bool isFake;
	public Color Background;
}
