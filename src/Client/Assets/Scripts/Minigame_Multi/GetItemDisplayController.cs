using UnityEngine;
using Holoville.HOTween;
using Solnelix.MiniGames;

/// <summary>
/// 正解時にドロップしたアイテムのアイコンと個数を並べて見せる
/// </summary>
public class GetItemDisplayController : MonoBehaviour
{
    [SerializeField] UISprite[] m_Icons;
    [SerializeField] UILabel[] m_Counts;

    public void Show(DropItemData[] items)
    {
        for (int i = 0; i < m_Icons.Length; i++)
        {
            bool show = items != null && i < items.Length;
            m_Icons[i].gameObject.SetActive(show);
            if (!show) { continue; }

            m_Icons[i].spriteName = "icon_drop_" + items[i].Type.ToString().ToLower();
            if (i < m_Counts.Length)
            {
                m_Counts[i].text = "x" + items[i].Count;
            }
            Transform trans = m_Icons[i].transform;
            trans.localScale = Vector3.zero;
            HOTween.To(trans, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Delay(0.1f * i).Ease(EaseType.EaseOutBack));
        }
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
