/*
 * Colors one player's holder frame: Init maps ids 0–3 to red, blue, purple and green sprite pairs,
 * and any other id leaves both sprites unchanged.
 */
using UnityEngine;

public class DaifugoPlayer : MonoBehaviour
{
    // UIパーツ
    [SerializeField]
    private UISprite m_Back;        // プレイヤーごとに固有の背景（色以外同じ）
    [SerializeField]
    private UISprite m_Row2;        // プレイヤーごとに固有のスプライト

    // サーバID情報からスプライト情報を取得しUIを初期化する
    public void Init( int a_GlobalPlayerID )
    {
        // Each case sets the background and the second-row sprite together, so the two always
        // share the same color.
        switch (a_GlobalPlayerID)
        {
            case 0:
                m_Back.spriteName = "mgm_dfg_holderred_bg";
                m_Row2.spriteName = "mgm_dfg_holderred_2";
                break;
            case 1:
                m_Back.spriteName = "mgm_dfg_holderblue_bg";
                m_Row2.spriteName = "mgm_dfg_holderblue_2";
                break;
            case 2:
                m_Back.spriteName = "mgm_dfg_holderpurple_bg";
                m_Row2.spriteName = "mgm_dfg_holderpurple_2";
                break;
            case 3:
                m_Back.spriteName = "mgm_dfg_holdergreen_bg";
                m_Row2.spriteName = "mgm_dfg_holdergreen_2";
                break;
        }
    }
}
