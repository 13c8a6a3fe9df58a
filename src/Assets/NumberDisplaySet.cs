/*
 * Init activates the wrapped number display, preloads a_Preload digits for zero filling, and shows
 * a_Number instantly without counting up.
 */
using UnityEngine;

/// <summary>
/// NumberDisplayController が２種類になるとどれをセットしたか分からなくなる対応
/// </summary>
public class NumberDisplaySet : MonoBehaviour
{
    [SerializeField]
    protected NumberDisplayController m_Number;

    /// <summary>
    /// 実際に表示する数値と
    /// zero埋めの設定
    /// </summary>
    /// <param name="a_Preload">NumberDisplayControllerが初期化されるとき使用する値です</param>
    public void Init(int a_Number ,int a_Preload)
    {
        m_Number.gameObject.SetActive(true);
        m_Number.Preload(a_Preload);
        m_Number.StaticSet(a_Number); 
    }
}
