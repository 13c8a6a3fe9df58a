/*
 * Builds a row of category toggles from the configured icon names and forwards the chosen category
 * to the sub-category selector. The selected toggle index minus one becomes m_Mode, so the first
 * toggle means -1, no sub level. m_Mode and the sub-selection's mode together index a table of
 * remembered page numbers. When the scene's input lock is held, a click is undone by restoring the
 * toggle that matches m_Mode.
 */
using UnityEngine;
using System.Collections.Generic;

/**
家具カテゴリー
*/
public class MyRoomMainCateGory : MonoBehaviour {
    [SerializeField]
    private int m_ToggleGroup;			//同じグループを指定して、選択＋１つを選んでいる状態を作る
    [SerializeField]
    private string[] m_IconName;		//ボタン画像
    [SerializeField]
    private GameObject m_TogglePrefab;	//トグルのプレファブ
    [SerializeField]
    private GameObject m_ScrollView;	//Gridをがっちゃんこする用
    private List<UIToggle> m_Toggle;    //トグルボタン
	[SerializeField]
    private MyRoomSubCateGory m_SubSelection;//第２階層の選択用
    public int m_Mode { get;private set;}//0以上の場合はその番号の第２階層を出す、-1の場合は第２階層は出さない
    /// <summary>
    /// Reports -1 while no main category is chosen, whatever the sub-selection holds.
    /// </summary>
    public int m_SubMode { get { return (m_Mode < 0) ? -1 : m_SubSelection.m_Mode; } }
	private MyRoomItemBoxController m_ItemBox;   //ボックス
	private MyRoomSceneController m_Scene;

	[ContextMenu("グリッド読み直し")]
    public void ReGrid()
    {
        // Setting maxPerLine to the toggle count keeps every toggle on a single line.
        m_ScrollView.GetComponent<UIGrid>().maxPerLine = m_Toggle.Count;
        m_ScrollView.GetComponent<UIGrid>().Reposition();
    }

	//第２階層のページ番号を記憶する
	public void SetPage(int a_page)
	{
		if(m_SubSelection.m_PageNum == null)return;
		// Both indices are shifted by one so that mode -1 uses row or column 0 of the table.
		m_SubSelection.m_PageNum[m_Mode+1][m_SubMode+1] = a_page;
		Debug.Log(m_Mode+":"+m_SubMode+":"+m_SubSelection.m_PageNum[m_Mode+1][m_SubMode+1]);
	}
	//ページ番号を取得
	public int GetPage()
	{
		return m_SubSelection.m_PageNum[m_Mode+1][m_SubMode+1];
	}
    public void Init(MyRoomItemBoxController a_ItemBox, MyRoomSceneController a_Scene)
    {
		m_ItemBox = a_ItemBox;
		m_Scene = a_Scene;
        m_Mode = -1;
        m_Toggle = new List<UIToggle>();
        for (int i = 0; i < m_IconName.Length; i++)
        {
            GameObject toggle = NGUITools.AddChild(m_ScrollView, m_TogglePrefab);
            UIToggle toggle_script = toggle.GetComponent<UIToggle>();
            toggle_script.group = m_ToggleGroup;
            m_Toggle.Add(toggle_script);
            toggle.GetComponent<UIButton>().onClick.Add(new EventDelegate(OnClickToggle));
            toggle.GetComponent<MyRoomCateGoryToggle>().Init(m_IconName[i]);
        }
        // The first toggle, mode -1, starts selected, which matches the m_Mode value set above.
        m_Toggle[0].startsActive = true;
        for (int i = 0; i < m_Toggle.Count; i++)
        {
            m_Toggle[i].gameObject.GetComponent<MyRoomCateGoryToggle>().SetActiveObj();
        }
        ReGrid();
        m_SubSelection.Init(m_ItemBox, m_Scene);
    }

    //トグルを選択したらコール
    public void OnClickToggle()
    {
        if (!m_Scene.m_BottonFlg)
        {
            CancelToggle();
            return;
        }
        // The subtraction makes toggle 0 mean -1, and toggle i mean category i-1. If no toggle is
        // on, the id is 0, so this also gives -1.
        SetCateGory(Get_SelectedToggleId(m_Toggle) - 1);
        //トグルボタンの画像などを切り替え
        for (int i = 0; i < m_Toggle.Count; i++)
        {
            m_Toggle[i].gameObject.GetComponent<MyRoomCateGoryToggle>().SetActiveObj();
        }
    }

    //選択中のトグルの番号
    private int Get_SelectedToggleId(List<UIToggle> toggles)
    {
        foreach (UIToggle t in toggles)
        {
            if (t.value) return toggles.IndexOf(t);
        }
        return 0;
    }

    //カテゴリーの切り替え
    public void SetCateGory(int a_Mode){
		if(!m_Scene.m_BottonFlg)return;
		//トグルを切り替えたときの効果音をここに
        if(SoundManager.Instance != null) SoundManager.Instance.PlaySE("Sound/SE/se_select");
		m_Mode = a_Mode;
        m_SubSelection.SetMainMode(a_Mode);
    }

    //割り込まれた場合は戻す
    private void CancelToggle()
    {
        for (int i = 0; i < m_Toggle.Count; i++)
        {
            // The toggle at m_Mode+1 is the one for the last accepted category, so the selection
            // snaps back to it.
            m_Toggle[i].value = (i == (m_Mode + 1));
            m_Toggle[i].gameObject.GetComponent<MyRoomCateGoryToggle>().SetActiveObj();
        }
    }

}
