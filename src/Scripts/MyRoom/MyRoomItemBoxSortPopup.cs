/*
 * Shows the sort popup for the furniture box, holding the committed sort key and direction next to
 * pending values that the toggles edit. Init reads one saved integer from PlayerPrefs and splits
 * it into a key in the low four bits and a direction in bits 5 and 6. Init also picks the toggles
 * that begin selected. Show and Hide animate the popup and lock its two buttons while the
 * animation runs. OnDoButton commits the pending values, saves them and tells the item box to
 * refresh. OnBackButton throws the pending values away and puts the toggles back.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

/**
ボックス内のソート
*/
public class MyRoomItemBoxSortPopup : MonoBehaviour {
	//保存キー
	public const string USER_DEFAULT_SORT_KEY = "user_default_furniture_sort";

	/// <summary>
	/// Item box set by Init and refreshed through ResetType after a sort is confirmed.
	/// </summary>
	private MyRoomItemBoxController m_ItemBox;	

	[SerializeField]
	private List<UIToggle> m_SortToggle;		//順番指定ボタン
    [SerializeField]
    private List<UIToggle> m_AscDesToggle;		//昇降指定ボタン
    [SerializeField]
    private UIButton m_DoButton;				//決定ボタン
    [SerializeField]
    private UIButton m_BackButton;				//戻るボタン
    [SerializeField]
    private GameObject m_Mask;					//暗転
    
    //順番
    [HideInInspector]
    public FurnitureSortOptions m_SortOrder;
    //昇、降の順番
    [HideInInspector]
    public FurnitureSortOptions m_AscDesOrder;

    //未決定順番
    protected FurnitureSortOptions m_NewSortOrder;
    //未決定昇降
    protected FurnitureSortOptions m_NewAscDesOrder;

    /// <summary>
    /// True while the popup is shown or opening; guards Show, Hide and both buttons against
    /// repeated calls.
    /// </summary>
    private bool m_flg = false;
	public void Init(MyRoomItemBoxController a_ItemBox){
		ButtonActive(false);
		m_ItemBox = a_ItemBox;
		// The saved value holds both choices OR'd together, and ID|ASC is used when nothing has
		// been saved yet.
		FurnitureSortOptions val = (FurnitureSortOptions)PlayerPrefs.GetInt(USER_DEFAULT_SORT_KEY, (int)(FurnitureSortOptions.ID | FurnitureSortOptions.ASC));
        // Masking with 0xF keeps the low four bits, which hold the sort key; the direction bits
        // are dropped.
        m_NewSortOrder = m_SortOrder = (FurnitureSortOptions)((int)val & 0xF);
        // Masking with 0x60 keeps only bits 5 and 6, which are the bits that the direction toggles
        // produce through baseIndex 5.
        m_NewAscDesOrder = m_AscDesOrder = (FurnitureSortOptions)((int)val & 0x60);
        
		int sortType = 0;
		int ascDes = 0;
		// Maps the saved key to a toggle index. An unknown value, including 0, falls back to ID
		// and ascending and overwrites the saved value.
		switch(m_SortOrder){
			case FurnitureSortOptions.ID://ID
				sortType = 0;
				break;
			case FurnitureSortOptions.PLACED://設置順
				sortType = 1;
				break;
			case FurnitureSortOptions.RARITY://レア
				sortType = 2;
				break;
			case FurnitureSortOptions.PRICE://値段
				sortType = 3;
				break;
			default:
				m_SortOrder = FurnitureSortOptions.ID;
				m_AscDesOrder = FurnitureSortOptions.ASC;
				ascDes = 0;
				sortType = 0;
				PlayerPrefs.SetInt(USER_DEFAULT_SORT_KEY, (int)m_SortOrder | (int)m_AscDesOrder);
				break;
		}
		// Maps the direction to a toggle index. Any other value, such as 0 or both bits set
		// together, falls back to ascending and is saved again.
		switch(m_AscDesOrder){
            case FurnitureSortOptions.ASC://昇順
                ascDes = 0;
                break;
            case FurnitureSortOptions.DES://降順
                ascDes = 1;
                break;
            default:
                m_AscDesOrder = FurnitureSortOptions.ASC;
                ascDes = 0;
                PlayerPrefs.SetInt(USER_DEFAULT_SORT_KEY, (int)m_SortOrder | (int)m_AscDesOrder);
                break;
		}

		// The list indices must match the case order above, or the wrong toggle starts selected.
		UIToggle toggle = m_SortToggle[sortType];
		toggle.startsActive = true;
		UIToggle toggle2 = m_AscDesToggle[ascDes];
		toggle2.startsActive = true;

		gameObject.transform.localScale = Vector3.one * 0.5f;
	}

	public void Show(){
		if(m_flg)return;
		m_flg = true;
		if(SoundManager.Instance != null) SoundManager.Instance.PlaySE("Sound/SE/se_window_pop");
		if(SoundManager.Instance != null) SoundManager.Instance.PlaySE("Sound/SE/se_select");

		gameObject.transform.localScale = Vector3.one * 0.5f;
        gameObject.SetActive(true);
        m_Mask.SetActive(true);
		
		// Buttons stay disabled until the scale tween finishes, so a tap during the opening
		// animation is ignored.
		ButtonActive(false);
		HOTween.To(gameObject.transform, 0.3f,
			new TweenParms().Prop("localScale", Vector3.one)
			.Ease(EaseType.EaseInBack)
			.OnComplete(()=>{
				ButtonActive(true);
			})
		);
	}
	/// <summary>
	/// The flag clears at once so the buttons stop responding, and the mask and object are turned
	/// off only when the shrink tween completes.
	/// </summary>
	public void Hide(){
		if(!m_flg)return;
		m_flg = false;
		ButtonActive(false);

        HOTween.To(gameObject.transform, 0.3f,
            new TweenParms().Prop("localScale", Vector3.zero)
            .Ease(EaseType.EaseInBack)
            .OnComplete(() =>
            {
                m_Mask.SetActive(false);
                gameObject.SetActive(false);
            })
        );
	}
	//ならべ順が押されたときに呼ばれる
    public void SetSortOrder()
    {
        if (SoundManager.Instance != null) SoundManager.Instance.PlaySE("Sound/SE/se_select_move_02");
        // Only the pending value changes; nothing is applied or saved until OnDoButton.
        m_NewSortOrder = OrderEnumOfSelectedToggle(m_SortToggle);
    }
    //昇降順が押されたときに呼ばれる
    public void SetAscDesOrder()
    {
        if (SoundManager.Instance != null) SoundManager.Instance.PlaySE("Sound/SE/se_select_move_02");
        // With baseIndex 5, toggle 0 yields 1<<5 (32) and toggle 1 yields 1<<6 (64), both inside
        // the 0x60 mask.
        m_NewAscDesOrder = OrderEnumOfSelectedToggle(m_AscDesToggle, 5);
    }

    //選択中のトグルに紐づく並び順の値
    private FurnitureSortOptions OrderEnumOfSelectedToggle(List<UIToggle> toggles, int baseIndex=0)
    {
        foreach (UIToggle t in toggles)
        {
            // Addition binds tighter than the shift, so this is 1 << (index + baseIndex). The
            // first toggle that is on wins, and when no toggle is on the result is 0.
            if (t.value) return (FurnitureSortOptions)(1 << toggles.IndexOf(t) + baseIndex);
        }
        return 0;
    }
	
	///渡されたIdから対応するtoggleを有効化する
    private void Set_SelectedToggle(List<UIToggle> toggles, FurnitureSortOptions a_Id, int baseIndex=0){
    	// Finds which single bit among bits 0 to 6 is set. A value with several bits or none
    	// leaves num at 0. Example: 64 with baseIndex 5 gives 6 - 5 = 1, the second toggle.
    	int num = 0;
    	for(int j = 0;j < 7; j++){
    		if((1<<j) == (int)a_Id)num = j;
    	}
    	num -= baseIndex;
    	// An index outside the list leaves every toggle as it was.
    	if(num < 0 || num >= toggles.Count)return;
    	foreach(UIToggle t in toggles){
    		t.value = false;
    	}
    	toggles[num].value = true;
    }
    private void ButtonActive(bool a_flg){
    	m_DoButton.enabled = a_flg;
		m_BackButton.enabled = a_flg;
    }
    //決定ボタン(未決定を適用、localStorageに保存】
    public void OnDoButton()
    {
        if (!m_flg) return;
        if (SoundManager.Instance != null) SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");

        m_SortOrder = m_NewSortOrder;
        m_AscDesOrder = m_NewAscDesOrder;
        // Saves the key and the direction as one OR'd integer, the same layout that Init decodes.
        PlayerPrefs.SetInt(USER_DEFAULT_SORT_KEY, (int)m_SortOrder | (int)m_AscDesOrder);

        Hide();
        // Hide starts first, and the item box refresh runs as a coroutine on this component while
        // the popup shrinks.
        StartCoroutine(m_ItemBox.ResetType());
    }
    //戻るボタン(未決定をキャンセル)
    public void OnBackButton()
    {
        if (!m_flg) return;
        if (SoundManager.Instance != null) SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");

        m_NewSortOrder = m_SortOrder;
        m_NewAscDesOrder = m_AscDesOrder;
        // Resets the visible toggles as well, so the next Show displays the committed choice
        // rather than the abandoned one.
        Set_SelectedToggle(m_SortToggle, m_SortOrder);
        Set_SelectedToggle(m_AscDesToggle, m_AscDesOrder, 5);

        Hide();
    }
}
