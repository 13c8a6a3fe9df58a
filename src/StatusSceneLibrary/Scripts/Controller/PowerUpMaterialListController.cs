/*
 * Builds and animates the pop-up list of materials the current equipment can be powered up with.
 * Create makes one list item per matching profile material, all sharing one slot controller. Show
 * slides the panel between a hidden offset and the centre and raises MaterialListShowEvent. With
 * more than five entries, centering keeps a five-wide window in range and toggles the arrow
 * buttons. RefreshIcon lets items and the slot controller gray entries out.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class PowerUpMaterialListController : MonoBehaviour {

    public delegate void MaterialListShowHandler (bool isShow);
    public event MaterialListShowHandler MaterialListShowEvent;

    [SerializeField]
    private GameObject m_MaterialPrefab;

    [SerializeField]
    private UIScrollView m_ScrollView;

    [SerializeField]
    private UIGrid m_Grid;

    [SerializeField]
    private UICenterOnChild m_Center;

    [SerializeField]
    private GameObject m_LeftArrow;

    [SerializeField]
    private GameObject m_RightArrow;

    [SerializeField]
    private PowerUpMaterialSlotController m_SlotController;

    [SerializeField]
    private UILabel m_Title;

    private List<GameObject> m_MaterialObjs;

    /// <summary>
    /// While hidden, the panel rests 500 units below the centre. Awake moves it there.
    /// </summary>
    private Vector3 m_HidePosition = new Vector3 (0, -500, 0);
    /// <summary>
    /// Changes only when a slide finishes, so it reads false throughout opening and true throughout
    /// closing.
    /// </summary>
    public bool IsShow { get; private set; }
    public bool Opening { get; private set; }
    public bool Closing { get; private set; }

	void Awake () {
        m_MaterialObjs = new List<GameObject>();
        transform.localPosition = m_HidePosition;

        IsShow = false;
        Opening = false;
        Closing = false;
	}

    #region Function

    public void Show (bool isShow) {
        if(isShow){
            // Opening always makes entries touchable again, then grays those with no amount left.
            RefreshIcon(true);

            // A repeated call during a slide only skips the sound. A new tween still starts.
            if(Opening) {
                Debug.LogWarning("MaterialList Opening...");
            } else {
                SoundManager.Instance.PlaySE("Sound/SE/se_window_pop");
            }

            Opening = true;
            // The scroll view stays off while the panel moves and is turned back on by the open
            // tween's completion callback.
            m_ScrollView.gameObject.SetActive(false);
            HOTween.To(transform, 0.5f, new TweenParms().Prop("localPosition", Vector3.zero).Ease(EaseType.EaseOutBack).OnComplete(() => {
                m_ScrollView.gameObject.SetActive(true);
                IsShow = isShow;
                Opening = false;
            }));
        } else {
            if(Closing) {
                Debug.LogWarning("MaterialList Closing...");
            } else {
                SoundManager.Instance.PlaySE("Sound/SE/se_btn_cancel");
            }

            Closing = true;
            HOTween.To(transform, 0.5f, new TweenParms().Prop("localPosition", m_HidePosition).Ease(EaseType.EaseInBack).OnComplete(() => {
                IsShow = isShow;
                Closing = false;
            }));
        }

        // Fires at the start of the slide, before IsShow is updated.
        if (MaterialListShowEvent != null) MaterialListShowEvent(isShow);
    }

    public void Create () {
        Solnelix.Models.Equipment equipment = ZendeTra.PowerUpSceneController.Instance.CurrentEquipment;
        
        // Lists only the profile materials the helper accepts for the equipment being powered up.
        List<Solnelix.Models.CraftMaterial> craftMaterials = SystemManager.Instance.CurrentProfile.CraftMaterials
            .Where((craftMaterial) => {
                return Solnelix.Models.PowerUpHelper.CanPowerUpWithMaterial(equipment, craftMaterial);
            }).ToList();

        foreach(Solnelix.Models.CraftMaterial data in craftMaterials) {
            GameObject go = NGUITools.AddChild(m_ScrollView.gameObject, m_MaterialPrefab);
            PowerUpMaterialItemController controller = go.GetComponent<PowerUpMaterialItemController>();
            controller.IsListItem = true;
            controller.SetSlotController(m_SlotController);
            controller.SetData(data);
            m_MaterialObjs.Add(go);
        }

        // Centering and arrows are used only with more than five entries. With five or fewer,
        // centering is disabled and both arrows are hidden.
        if (craftMaterials.Count > 5) {
            m_Center.onCenter = OnListCentering;
            m_Center.CenterOn(m_MaterialObjs[0].transform);
        } else {
            m_Center.enabled = false;
            m_LeftArrow.SetActive(false);
            m_RightArrow.SetActive(false);
        }

        // With no usable materials, the title is replaced by a fixed message.
        if(m_Title != null && craftMaterials.Count == 0) {
            m_Title.text = "強化アイテムがありません";
        }

        // Lays out the newly added children and scrolls back to the start.
        m_Grid.Reposition();
        m_ScrollView.ResetPosition();
    }

    public void OnOKTap () {
        Show(false);
    }

    public void OnLeftArrowTap () {
        SoundManager.Instance.PlaySE("Sound/SE/se_select");

        // IndexOf returns -1 when the centred object is not an entry. Here that fails index > 0,
        // so nothing moves.
        int index = m_MaterialObjs.IndexOf(m_Center.centeredObject);
        if (index > 0) {
            m_Center.CenterOn(m_MaterialObjs[index-1].transform);
        }
    }

    public void OnRightArrowTap () {
        SoundManager.Instance.PlaySE("Sound/SE/se_select");

        // With -1 from IndexOf, index+1 is 0 and the first entry is centred.
        int index = m_MaterialObjs.IndexOf(m_Center.centeredObject);
        if (index < m_MaterialObjs.Count-1) {
            m_Center.CenterOn(m_MaterialObjs[index+1].transform);
        }
    }

    /// <summary>
    /// Keeps two entries visible on each side of the centred one. With eight entries, centring
    /// index 0 gives leftIndex -2 and re-centres on 0-(-2)=2. Centring index 7 gives rightIndex 9
    /// and re-centres on 7-(9-8+1)=5. In those two branches only the arrow on the clamped side is
    /// changed.
    /// </summary>
    void OnListCentering (GameObject obj) {
        int center = m_MaterialObjs.IndexOf(obj);
        int leftIndex = center - 2;
        int rightIndex = center + 2;

        if(leftIndex < 0) {
            m_Center.CenterOn(m_MaterialObjs[center-leftIndex].transform);
            m_LeftArrow.SetActive(false);
        } else if(rightIndex > m_MaterialObjs.Count-1) {
            m_Center.CenterOn(m_MaterialObjs[center-(rightIndex-m_MaterialObjs.Count+1)].transform);
            m_RightArrow.SetActive(false);
        } else if(leftIndex == 0) {
            m_LeftArrow.SetActive(false);
            m_RightArrow.SetActive(true);
        } else if(rightIndex == m_MaterialObjs.Count-1) {
            m_LeftArrow.SetActive(true);
            m_RightArrow.SetActive(false);
        } else {
            m_LeftArrow.SetActive(true);
            m_RightArrow.SetActive(true);
        }
    }

    /// <summary>
    /// Sets every entry white or gray from isTouchable, then CheckItemAmount grays any entry whose
    /// amount is zero or less.
    /// </summary>
    public void RefreshIcon (bool isTouchable) {
        foreach(GameObject obj in m_MaterialObjs) {
            PowerUpMaterialItemController controller = obj.GetComponent<PowerUpMaterialItemController>();
            controller.SetMaterialIcon(isTouchable);
            controller.CheckItemAmount();
        }
    }

    #endregion
}
