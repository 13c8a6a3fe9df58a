/*
 * Runs the sort dialog for the closet equipment list: one toggle group picks the sort key and
 * another picks ascending or descending. Both choices are stored in PlayerPrefs as one integer,
 * with the key value in the ones digit and the direction in the tens digit. The static decoders
 * are shared with ProfileModelExtension.OrderBy. Start restores the toggles from the stored value,
 * toggle changes update the fields, and confirm saves the value and raises SortResultEvent with
 * the same encoding.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class SortController : MonoBehaviour
{
    public event SortResultHandler SortResultEvent;
    /// <summary>
    /// PlayerPrefs key for the encoded setting. USER_DEFAULT_SORT (1) decodes to sort key value 1
    /// and direction value 0.
    /// </summary>
    public const string USER_DEFAULT_SORT_KEY = "user_default_sort";
    public const int USER_DEFAULT_SORT = 1;

    /// <summary>
    /// Length in seconds of the open and close scale tweens.
    /// </summary>
    private const float _animInterval = 0.3f;

    [SerializeField]private List<UIToggle> _sortToggles;
    [SerializeField]private List<UIToggle> _aseDesSortToggles;
    protected EquipmentSortOptions2 _sortOrder;
    protected EquipmentAscDesSortOptions _ascDesOrder;

    [SerializeField] private GameObject _maskGO;

    [SerializeField]
    private GameObject _alertSortGO;

    void Start()
    {
        Get_SortOption();
    }

    /// <summary>
    /// 装備ソート設定のプレファレンスデータを取得
    /// </summary>
    /// <returns>The equipment sort options.</returns>
    public static int Get_SortByPrefs()
    {
        // Falls back to USER_DEFAULT_SORT when nothing has been saved.
        return PlayerPrefs.GetInt(USER_DEFAULT_SORT_KEY, USER_DEFAULT_SORT);
    }

    /// <summary>
    /// 装備ソート設定のプレファレンスデータ変換
    /// </summary>
    /// <returns>The equipment sort options.</returns>
    public static EquipmentSortOptions2 Get_EquipmentSortOptions(int a_SortPrefs)
    {
        EquipmentSortOptions2 a_sortOrder = EquipmentSortOptions2.Rare;
        // Decodes the ones digit: a stored 13 gives 13 % 10 = 3, which maps to the member whose
        // value is 3. A digit that matches no member leaves Rare and also overwrites the stored
        // pref with USER_DEFAULT_SORT.
        switch ( a_SortPrefs % 10 )
        {
            case (int)EquipmentSortOptions2.Get:
                a_sortOrder = EquipmentSortOptions2.Get;
                break;
            case (int)EquipmentSortOptions2.Rare:
                a_sortOrder = EquipmentSortOptions2.Rare;
                break;
            case (int)EquipmentSortOptions2.Level:
                a_sortOrder = EquipmentSortOptions2.Level;
                break;
            case (int)EquipmentSortOptions2.Series:
                a_sortOrder = EquipmentSortOptions2.Series;
                break;
            case (int)EquipmentSortOptions2.Skill:
                a_sortOrder = EquipmentSortOptions2.Skill;
                break;
            case (int)EquipmentSortOptions2.BonusHP:
                a_sortOrder = EquipmentSortOptions2.BonusHP;
                break;
            case (int)EquipmentSortOptions2.BonusTechnique:
                a_sortOrder = EquipmentSortOptions2.BonusTechnique;
                break;
            case (int)EquipmentSortOptions2.BonusPower:
                a_sortOrder = EquipmentSortOptions2.BonusPower;
                break;
            case (int)EquipmentSortOptions2.BonusLuck:
                a_sortOrder = EquipmentSortOptions2.BonusLuck;
                break;
            default:
                PlayerPrefs.SetInt(USER_DEFAULT_SORT_KEY, USER_DEFAULT_SORT);
                break;
        }
        Debug.Log("ソート確認 " + a_sortOrder);
        return a_sortOrder;
    }

    public static EquipmentAscDesSortOptions Get_EquipmentAscDesSortOptions(int a_SortPrefs)
    {
        EquipmentAscDesSortOptions a_ascDesOrder = EquipmentAscDesSortOptions.Ascending;
        // Decodes the tens digit: 13 % 100 / 10 = 1. Digits above the tens are ignored. A digit
        // with no matching member gives Ascending and resets the stored pref.
        switch ( a_SortPrefs % 100 / 10)
        {
            case (int)EquipmentAscDesSortOptions.Ascending:
                a_ascDesOrder = EquipmentAscDesSortOptions.Ascending;
                break;
            case (int)EquipmentAscDesSortOptions.Descending:
                a_ascDesOrder = EquipmentAscDesSortOptions.Descending;
                break;
            default:
                PlayerPrefs.SetInt(USER_DEFAULT_SORT_KEY, USER_DEFAULT_SORT);
                break;
        }
        Debug.Log("ソート確認 " + a_ascDesOrder);
        return a_ascDesOrder;
    }

    /// <summary>
    /// ソート設定取得
    /// </summary>
    private void Get_SortOption()
    {
        int u_SortPrefs = Get_SortByPrefs();
        _sortOrder = Get_EquipmentSortOptions( u_SortPrefs );
        _ascDesOrder = Get_EquipmentAscDesSortOptions( u_SortPrefs );
        Debug.Log("ソート初期化　" + _sortOrder + ":" + _ascDesOrder );

        // Toggles are indexed by enum value, so each list's order must match its enum. Every
        // toggle is cleared first, so only the stored choice starts active.
        foreach(var t in _sortToggles)
        {
            t.startsActive = false;
            t.value = false;
        }
        _sortToggles[(int)_sortOrder].startsActive = true;
        _sortToggles[(int)_sortOrder].value = true;

        foreach(var t in _aseDesSortToggles)
        {
            t.startsActive = false;
            t.value = false;
        }
        _aseDesSortToggles[(int)_ascDesOrder].startsActive = true;
        _aseDesSortToggles[(int)_ascDesOrder].value = true;
    }
    
    /// <summary>
    /// ソートオーダーが変更された
    /// </summary>
    public void SortOrderChanged()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_select_move_02", 1f, false);
        // The index of the selected toggle is cast straight to the enum, which again relies on
        // list order matching enum values.
        _sortOrder = ( EquipmentSortOptions2 )OrderEnumOfSelectedToggle(_sortToggles);
        Debug.Log("ソート設定　" + _sortOrder );
    }

    public void AseDesOrderChanged()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_select_move_02", 1f, false);
        _ascDesOrder = (EquipmentAscDesSortOptions)OrderEnumOfSelectedToggle(_aseDesSortToggles);
    }

    /// <summary>
    /// Returns the index of the first toggle that is on, or 0 when none is on.
    /// </summary>
    private int OrderEnumOfSelectedToggle(List<UIToggle> toggles)
    {
        foreach(var t in toggles)
        {
            if(t.value)
            {
                return toggles.IndexOf(t);
            }
        }
        return 0;
    }
    /// <summary>
    /// The choice is saved and broadcast only when SortResultEvent has a listener, and the dialog
    /// closes either way. The value is encoded as key + direction * 10: key 3 with direction value
    /// 1 gives 13.
    /// </summary>
    public void ConfirmButtonClicked()
    {
        if(SortResultEvent != null)
        {
            // ユーザ設定をプレファレンス化
            PlayerPrefs.SetInt( USER_DEFAULT_SORT_KEY, (int)_sortOrder + ((int)_ascDesOrder * 10));

            SortResultEvent( (int)_sortOrder + ((int)_ascDesOrder * 10) );
        }
        Show(false);
    }

    /// <summary>
    /// Opening sets the dialog to 0.2 scale, activates it through the first sequence callback and
    /// then tweens it to full size. Closing tweens to zero first and deactivates only after the
    /// tween, so the shrink stays visible. The mask, when assigned, switches at once in both cases.
    /// </summary>
    public void Show(bool isShow)
    {
        if( _maskGO != null )
        {
            _maskGO.SetActive(isShow);
        }
        SoundManager.Instance.PlaySE("Sound/SE/se_window_pop", 1, false);
        if (isShow)
        {
            _alertSortGO.transform.localScale = new Vector3( 0.2f, 0.2f, 1 );
            Tweener tween = HOTween.To(_alertSortGO.transform, _animInterval, new TweenParms().Prop("localScale", Vector3.one)
                                               .Ease(EaseType.EaseOutBack));
            
            Sequence seq = new Sequence();
            seq.AppendCallback(Open);
            seq.Append(tween);
            seq.Play();
        }
        else
        {
            _alertSortGO.transform.localScale = Vector3.one;
            Tweener tween = HOTween.To(_alertSortGO.transform, _animInterval, new TweenParms().Prop("localScale", Vector3.zero)
                                               .Ease(EaseType.EaseInBack));
            
            Sequence seq = new Sequence();
            seq.Append(tween);
            seq.AppendCallback(Close);
            seq.Play();
        }
    }

    private void Open()
    {
        _alertSortGO.SetActive(true);
    }
    
    private void Close()
    {
        _alertSortGO.SetActive(false);
    }

    public delegate void SortResultHandler(int sortOrder);


}
