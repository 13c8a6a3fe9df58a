using UnityEngine;

/// <summary>
/// 表示・非表示のアニメーションの基底：PlayShow で表示、PlayHide で非表示にする
/// </summary>
public class SSAnimation : MonoBehaviour
{
	public bool IsShown { get; private set; }

	public virtual void PlayShow()
	{
		IsShown = true;
		gameObject.SetActive(true);
	}

	public virtual void PlayHide()
	{
		IsShown = false;
		gameObject.SetActive(false);
	}
}
