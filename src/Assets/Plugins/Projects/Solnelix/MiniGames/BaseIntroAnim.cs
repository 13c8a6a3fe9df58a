using UnityEngine;

/// <summary>
/// ミニゲーム開始前の紹介アニメの基底（順に再生され、GetAnimTime 秒待ってから次へ進む）
/// </summary>
public abstract class BaseIntroAnim : MonoBehaviour
{
	public abstract void StartAnim();

	public abstract float GetAnimTime();
}
