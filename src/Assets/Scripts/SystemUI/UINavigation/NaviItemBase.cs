using UnityEngine;

/// <summary>
/// UINavigation に積まれる画面の基底：積まれるときにデータを受け取る
/// </summary>
public class NaviItemBase : MonoBehaviour
{
    public virtual void SetData(object data)
    {
    }
}
