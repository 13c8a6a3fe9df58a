/*
 * Builds and runs the row of sub-category toggles for the room item browser. SetMainMode switches
 * the parent category: it remembers the sub-category last picked under the old parent, rebuilds
 * the toggles from that parent's icon names, restores the parent's remembered choice, scrolls
 * toward it and restarts the item box. Toggle index i stands for sub mode i - 1, so index 0 is
 * mode -1. Init must run first, and input is accepted only while the scene's shared m_BottonFlg is
 * set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MyRoomSubCateGory : MonoBehaviour
{
    /* 初期化時引数 */
	[SerializeField]
	private int m_ToggleGroup;
    [SerializeField]
    private string[] m_IconName0;
    [SerializeField]
    private string[] m_IconName1;
    [SerializeField]
    private string[] m_IconName2;
    [SerializeField]
    private GameObject m_TogglePrefab;
    [SerializeField]
    private GameObject m_ScrollView;

    /* 要素 */
    private MyRoomItemBoxController m_ItemBox;
    private List<UIToggle> m_Toggle;

    /* mode関係 */
    public int m_Mode {get; private set;}
    private int m_MainMode;//今の親カテゴリ
    public int[][] m_PageNum;//このサブカテゴリで何ページ目を最後に開いていたか[親mode][子mode]
    private int[] m_SaveMode;//親modeの何が選択されていたか
    private string[][] m_IconName;

    private MyRoomSceneController m_Scene;

    /// <summary>
    /// Editor用に中身見たい時に
    /// </summary>
    [ContextMenu("グリッド読み直し")]
    public void ReGrid()
    {
    	// Setting maxPerLine to the toggle count lays every toggle out on a single line.
    	m_ScrollView.GetComponent<UIGrid>().maxPerLine = m_Toggle.Count;
    	m_ScrollView.GetComponent<UIGrid>().Reposition();
    }

	/// <summary>
	/// Init、ページ管理リストの用意とそれぞれの初期化
	/// </summary>
    public void Init(MyRoomItemBoxController a_ItemBox, MyRoomSceneController a_Scene)
    {
        m_Mode = -1;
        m_MainMode = -1;
        
        m_ItemBox = a_ItemBox;

        m_Scene = a_Scene;

        m_Toggle = new List<UIToggle>();
        
        m_IconName = new string[3][];
        m_IconName[0] = m_IconName0;
        m_IconName[1] = m_IconName1;
        m_IconName[2] = m_IconName2;

        // Both arrays have four slots indexed by main mode + 1, so slot 0 stands for "no parent"
        // (-1). A parent with n icons gets n + 1 page counters.
        m_SaveMode = new int[4];
        m_PageNum = new int[4][];
        for (int i = 0; i < m_PageNum.Length; i++)
        {
            m_SaveMode[i] = -1;
            if (i == 0)
            {
                m_PageNum[i] = new int[1];
            }
            else
            {
                m_PageNum[i] = new int[m_IconName[i-1].Length + 1];
            }
            for (int j = 0; j < m_PageNum[i].Length; j++)
            {
                m_PageNum[i][j] = 0;
            }
        }
    }
	
	/// <summary>
	/// 子カテゴリ生成
	/// </summary>
    private void Create()
    {
        DestroyPage();

        if (m_MainMode < 0)
        {
            return;
        }

        for (int i = 0; i < m_IconName[m_MainMode].Length; i++)
        {
            //Prefabの取得
            GameObject prefab = NGUITools.AddChild(m_ScrollView, m_TogglePrefab);

            //ボタンを配列に格納
            UIToggle toggle = prefab.GetComponent<UIToggle>();
            // Each parent category uses its own toggle group, offset from m_ToggleGroup.
            toggle.group = m_ToggleGroup + m_MainMode;

            toggle.startsActive = false;
            m_Toggle.Add(toggle);

            //イベント登録
            prefab.GetComponent<UIButton>().onClick.Add(new EventDelegate(OnClickToggle));

            //アイコンセットして終了
            prefab.GetComponent<MyRoomCateGoryToggle>().Init(m_IconName[m_MainMode][i]);
        }

        // Marks the remembered sub mode as active. Mode -1 selects the first toggle.
        m_Toggle[m_Mode + 1].startsActive = true;
        
        //内容、位置変えました
        ReGrid();
    }

	/// <summary>
	/// 子カテゴリ削除
	/// </summary>
    private void DestroyPage()
    {
        if (m_Toggle == null)
        {
            return;
        }

        for (int i = 0; i < m_Toggle.Count; i++)
        {
            if (m_Toggle[i] == null)
            {
                continue;
            }

            NGUITools.Destroy(m_Toggle[i].gameObject);
        }
        m_Toggle.Clear();
    }
	
	/// <summary>
	/// 生成して中央へone
	/// </summary>
	/// <param name="a_Mode"></param>
    private void SetCateGory(int a_MainMode, int a_Mode)
    {
        m_Mode = a_Mode;
        if (m_MainMode != a_MainMode)
        {
            m_MainMode = a_MainMode;
            Create();
        }
        
        StartCoroutine(ScrollCenter());
    }

	/// <summary>
	/// 生成して中央へone
	/// </summary>
    private IEnumerator ScrollCenter()
    {
        yield return new WaitForSeconds(0.15f);
        SetCenter(m_Mode + 1);
    }
	
	/// <summary>
	/// 真ん中に持ってくる
	/// </summary>
    private void SetCenter(int l_CenterID)
    {
        if (m_Toggle == null)
        {
            return;
        }

        //端のところだけ中央において、それ以外は真ん中へ（先頭=所持数 末尾=0なので）
        if (l_CenterID < 2)
        {
            l_CenterID = 2;
        }
        else if (l_CenterID > (m_Toggle.Count - 3) && (m_Toggle.Count > 2) )
        {
            l_CenterID = m_Toggle.Count - 3;
        }
        m_ScrollView.GetComponent<UICenterOnChild>().CenterOn(m_Toggle[l_CenterID].gameObject.transform);
    }

	/// <summary>
    /// 親カテゴリのmode変更
    /// 0 可愛い
    /// 1 かっこいい
    /// 2 その他（あまり英語使わないべき）
    /// 左から0順
	/// -1 なし
	/// </summary>
    public void SetMainMode(int a_MainMode)
    {
        if (m_MainMode == a_MainMode)
        {
            return;
        }

        //ボタン受付中でなければ処理しない
        if(!m_Scene.m_BottonFlg)  
        { return; }

        

        //ボタンフラグOFF
        m_Scene.m_BottonFlg = false;
        //画面遷移
        Solnelix.LoadingLite.Show();

        //今開いている大カテゴリを保存
        m_SaveMode[m_MainMode + 1] = m_Mode;

        if (a_MainMode < 0)
        {
            DestroyPage();
        }
        else
        {
            SetCateGory(a_MainMode, m_SaveMode[a_MainMode + 1]);
        }

        // SetCateGory already sets this for parent modes of 0 or more. This assignment also covers
        // switching to -1.
        m_MainMode = a_MainMode;
        Solnelix.LoadingLite.Hide();

        StartCoroutine(m_ItemBox.ResetType());
    }
	
	/// <summary>
	/// サブカテゴリの設定
	/// </summary>
    public void OnClickToggle()
    {
        //ボタン受付中でなければ選択を戻す
        if(!m_Scene.m_BottonFlg)
        { 
            // While locked, the click is undone by setting the toggle values back to the current
            // mode.
            CancelToggle();
            return; 
        }

        //SEの再生
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_select", 1.0f);
        }
        
        // Converts the clicked toggle index back to a sub mode by subtracting one.
        SetCateGory(m_MainMode, Get_SelectedToggleId(m_Toggle) - 1);

        StartCoroutine(m_ItemBox.ResetType());
    }

    private int Get_SelectedToggleId(List<UIToggle> toggles)
    {
        foreach (var toggle in toggles)
        {
            if (toggle.value)
            {
                return toggles.IndexOf(toggle);
            }
        }
        // If no toggle is selected, it returns 0, which the caller turns into mode -1.
        return 0;
    }

    private void CancelToggle()
    {
        for (int i = 0; i < m_Toggle.Count; i++)
        {
            m_Toggle[i].value = (i == (m_Mode + 1));
        }
    }
}
