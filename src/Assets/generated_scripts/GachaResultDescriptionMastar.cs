/*
 * Drives the gacha result reveal. SetList takes the dropped rewards, builds one grid cell per
 * equipment or furniture reward, and sets m_CountDown to the last index. IShowAnim reveals the
 * reward at m_CountDown with shield, sound, rarity glow, result text and description panel.
 * NextNewEquipment hides that reward and steps the index down, so rewards are revealed from last
 * to first. When NextNewEquipment is called at index 0, IShowGrid shows the whole grid and calls
 * Finish on the GachaResultController given to Init. Init must run before SetList, and SetList
 * before any reveal.
 */
using ZendeTra;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Solnelix.Models;

public class GachaResultDescriptionMastar : MonoBehaviour
{
    /// <summary>
    /// Set true by Init and cleared only by IShowAnim once a description is on screen; while it is
    /// true, NextNewEquipment ignores calls.
    /// </summary>
    public bool m_IsBusy { get; private set; }
    [SerializeField] GachaResultEquipmentDescription m_EquipmentDescriptionGrp;
    [SerializeField] GachaResultFurnitureDescription m_FurnitureDescriptionGrp;
    List<Reward> m_DropItems;
    /// <summary>
    /// Index into the drop list of the reward being revealed; it counts down from Count - 1 to 0,
    /// and -1 means the list was empty.
    /// </summary>
    public int m_CountDown;
    public GachaResultController m_Result { get; private set; }
    /// <summary>
    /// Number of RoomItem rewards in the last SetList call.
    /// </summary>
    public int m_FurnitureCount;
    /// <summary>
    /// One cell per Equipment or RoomItem reward, in drop-list order; other reward types get no
    /// cell, so indexes here can differ from drop-list indexes.
    /// </summary>
    [HideInInspector] public List<GachaGridItemController> m_GridItems;
    [SerializeField] public GameObject m_ItemGrid;
    [SerializeField] GameObject m_Shield;
    [SerializeField] GameObject m_WhiteShield;
    [SerializeField] BoxCollider m_BackgroundCollider;
    [SerializeField] GachaResultTextController m_TextCtrl;
    [SerializeField] GachaRainbowController m_RainbowCtrl;


    /// <summary>
    /// Stores the result controller, marks the reveal busy, and hides the grid, both shields and
    /// both description groups; each description group is also handed this object through its own
    /// Init.
    /// </summary>
    public void Init(GachaResultController a_Result)
    {
        m_Result = a_Result;
        m_IsBusy = true;
        m_ItemGrid.SetActive(false);
        m_Shield.SetActive(false);
        m_WhiteShield.SetActive(false);
        m_GridItems = new List<GachaGridItemController>();
        m_EquipmentDescriptionGrp.Init(this);
        m_FurnitureDescriptionGrp.Init(this);
        m_EquipmentDescriptionGrp.gameObject.SetActive(false);
        m_FurnitureDescriptionGrp.gameObject.SetActive(false);

    }

    public void SetList(List<Reward> a_DropItems)
    {
        m_DropItems = a_DropItems;
        if (m_DropItems.Count>0) m_CountDown = m_DropItems.Count - 1;    // カウンタのカウントダウンを開始
        else m_CountDown = -1;    // 空なら-1
        // 初期化
        m_EquipmentDescriptionGrp.gameObject.SetActive(true);           
        // Init deactivated the groups; here they are switched back on with their description part
        // hidden, so the first IShowAnim can fill and show them.
        m_EquipmentDescriptionGrp.Hide();
        m_FurnitureDescriptionGrp.gameObject.SetActive(true);
        m_FurnitureDescriptionGrp.Hide();
        // 自分の所持装備
        var OrderedList = ProfileModel.Instance.CurrentPlayer.Equipments.OrderBy(1);
        var reward_Equipments = new List<Solnelix.Models.Equipment>();                    // 獲得した装備
        // The first pass gathers every equipment reward so the second pass can count how many
        // copies of an id this draw gave.
        for (int i = 0; i < a_DropItems.Count; i++)
        {
            // 獲得アイテムのタイプがEquipmentなら
            if (m_DropItems[i].ItemType == GameItemType.Equipment)
            {
                Solnelix.Models.Equipment e_data = a_DropItems[i].GetItemAs<Solnelix.Models.Equipment>();  // e_Dataに獲得した装備を入れる
                reward_Equipments.Add(e_data);                            // 獲得した装備としてリストに入れる
            }
        }
        // The second pass creates the grid cells, and the counter is reset so that repeated
        // SetList calls do not add to it.
        m_FurnitureCount = 0;
        for (int i = 0; i < a_DropItems.Count; i++)
        {
            GameObject grid_item;
            GachaGridItemController newCtrl;
            switch (m_DropItems[i].ItemType)
            {
                case GameItemType.Equipment:
                    Solnelix.Models.Equipment l_data = a_DropItems[i].GetItemAs<Solnelix.Models.Equipment>();      // 装備アイテムを新しく入れる
                    grid_item = NGUITools.AddChild(m_ItemGrid, m_EquipmentDescriptionGrp.m_Description.m_GridItemPrefab);
                    newCtrl = grid_item.GetComponent<GachaGridItemController>();
                    // Five columns 120 apart starting at x = -240, with rows 160 apart going down;
                    // for example, i = 7 gives (0, -160). The position uses the drop-list index,
                    // so skipped reward types leave empty slots.
                    newCtrl.transform.localPosition = new Vector3(-240 + 120 * (i % 5), -160 * (i / 5), 0);
                    // The flag is true when the number of same-id rewards in this draw is at least
                    // the number of same-id entries in the player's equipment list; with 2 held
                    // and 2 drawn, 2 - 2 = 0 gives true. The ordering from OrderBy(1) does not
                    // change these counts.
                    newCtrl.SetData((OrderedList.FindAll(e => e.Data.Id == l_data.Data.Id).Count - reward_Equipments.FindAll(e => e.Data.Id == l_data.Data.Id).Count) <= 0);
                    newCtrl.m_IconController.GetComponent<EquipmentIconController>().Set(l_data.Data);
                    m_GridItems.Add(newCtrl);
                    break;
                case GameItemType.RoomItem:
                    var f_data = a_DropItems[i].GetItemAs<FurnitureData>();
                    grid_item = NGUITools.AddChild(m_ItemGrid, m_FurnitureDescriptionGrp.m_Description.m_GridItemPrefab);
                    newCtrl = grid_item.GetComponent<GachaGridItemController>();
                    newCtrl.transform.localPosition = new Vector3(-240 + 120 * (i % 5), -160 * (i / 5), 0);
                    // True when the scene's m_MyFurnitre list has no entry with this furniture id.
                    newCtrl.SetData(GachaSceneController.Instance.m_MyFurnitre.Find(f => f.Furniture_Id == f_data.Id) == null);
                    newCtrl.m_IconController.GetComponent<MyRoomFurnitureIcon>().Set(f_data, false);
                    m_GridItems.Add(newCtrl);
                    m_FurnitureCount++;
                    Debug.Log("ID" + f_data.Id + "家具" + f_data.Name + "レア度:"+ f_data.Rarity);
                    break;
            }
        }
    }

    // CapsuleTypeを返す
    public CapsuleType Get_CapsuleType(int a_Id)
    {
        // Casts the reward's rarity number straight to CapsuleType, so rarity values have to
        // follow the enum's numbering; reward types other than Equipment and RoomItem count as
        // Normal.
        switch (m_DropItems[a_Id].ItemType)
        {
            case GameItemType.Equipment:
                return (CapsuleType)m_DropItems[a_Id].GetItemAs<Solnelix.Models.Equipment>().Data.Rarity;
            case GameItemType.RoomItem:
                return (CapsuleType)m_DropItems[a_Id].GetItemAs<FurnitureData>().Rarity;
            default:
                return CapsuleType.Normal;
        }
    }

    public void NextNewEquipment()
    {
        // Ignored until the first reveal has shown its description, and also when there were no
        // rewards.
        if (m_IsBusy) return;
        if (m_CountDown == -1) return;
        // Hide runs before the index changes, so it closes the description of the reward that is
        // on screen.
        Hide();
        if (m_CountDown > 0)
        {
            m_CountDown--;
            // More rewards remain, so the index steps back one and that reward is revealed after a
            // 0.15 s white flash.
            StartCoroutine(IShowAnim(0.15f));
        }
        else
        {
            // Index 0 was the last reveal, so the full grid is shown instead.
            StartCoroutine(IShowGrid());
        }
    }

    IEnumerator IShowGrid()
    {
        SoundManager.Instance.PlaySE("Sound/SE/se_treasure_open", 1f, false);
        m_ItemGrid.SetActive(true);
        // Cells appear one every 0.05 s; ten cells take about 0.5 s before Finish is called.
        for (int i = 0; i < m_GridItems.Count; i++)
        {
            m_GridItems[i].Show();
            yield return new WaitForSeconds(0.05f);
        }
        m_Result.Finish();
    }

    public void Hide()
    {
        m_BackgroundCollider.gameObject.SetActive(false);
        m_BackgroundCollider.enabled = false;
        // Picks the group from the reward at the current index, so it must be called before
        // m_CountDown moves.
        switch (m_DropItems[m_CountDown].ItemType)
        {
            case GameItemType.Equipment:
                m_EquipmentDescriptionGrp.Hide();
                break;
            case GameItemType.RoomItem:
                m_FurnitureDescriptionGrp.Hide();
                break;
        }
        m_TextCtrl.Hide();
        m_RainbowCtrl.Show(false);
        m_BackgroundCollider.gameObject.SetActive(false);
        m_Result.HideUI();
    }

    /// <summary>
    /// Reveals the reward at m_CountDown in stages: a white flash lasting delay seconds (skipped at
    /// the default -1), then the shield and sound, 0.3 s later the rarity glow, and 0.3 s after
    /// that the text and description.
    /// </summary>
    public IEnumerator IShowAnim(float delay = -1)
    {
        if (m_CountDown == -1)
        {
            yield break;
        }

        // Background input stays off for the whole reveal.
        m_BackgroundCollider.gameObject.SetActive(false);
        m_BackgroundCollider.enabled = false;

        if(delay > 0)
        {
            m_WhiteShield.SetActive(true);
            yield return new WaitForSeconds(delay);
        }

        // Glow and result text are set while still hidden, ahead of the staged showing below.
        SetRainbowColor(Get_CapsuleType(m_CountDown));
        m_TextCtrl.SetResult(Get_CapsuleType(m_CountDown));

        switch (m_DropItems[m_CountDown].ItemType)
        {
            case GameItemType.Equipment:
                m_EquipmentDescriptionGrp.Set(m_DropItems[m_CountDown].GetItemAs<Solnelix.Models.Equipment>());
                break;
            case GameItemType.RoomItem:
                m_FurnitureDescriptionGrp.Set(m_DropItems[m_CountDown].GetItemAs<FurnitureData>());
                break;
        }
        m_WhiteShield.SetActive(false);
        m_Shield.SetActive(true);
        SoundManager.Instance.PlaySE("Sound/SE/se_rare_item", 1f, false);
        yield return new WaitForSeconds(0.3f);

        m_RainbowCtrl.Show(true);
        yield return new WaitForSeconds(0.3f);

        m_TextCtrl.Show();
        switch (m_DropItems[m_CountDown].ItemType)
        {
            case GameItemType.Equipment:
                m_EquipmentDescriptionGrp.Show();
                break;
            case GameItemType.RoomItem:
                m_FurnitureDescriptionGrp.Show();
                break;
        }
        // From here on, NextNewEquipment accepts calls.
        m_IsBusy = false;
        yield return new WaitForSeconds(0.3f);

        // A single reward ends the result after a further 0.5 s with no grid step; in every other
        // case the background collider is switched back on.
        if (m_CountDown == 0 && m_DropItems.Count == 1)
        {
            yield return new WaitForSeconds(0.5f);
            m_Result.Finish();
        }
        else
        {
            m_BackgroundCollider.gameObject.SetActive(true);
            m_BackgroundCollider.enabled = true;
        }
    }

    void SetRainbowColor(CapsuleType capsule)
    {
        // The glow is enabled by default. Normal turns it off, Rare and HighRare use gray,
        // SuperRare uses yellow, and UltraRare and SuperUltraRare use rainbow mode. Any other
        // value stays enabled with no color set here.
        m_RainbowCtrl.IsEnable = true;
        switch (capsule)
        {
            case CapsuleType.Normal:
                m_RainbowCtrl.IsEnable = false;
                break;
            case CapsuleType.Rare:
                m_RainbowCtrl.SetColor(Color.gray);
                break;
            case CapsuleType.HighRare:
                m_RainbowCtrl.SetColor(Color.gray);
                break;
            case CapsuleType.SuperRare:
                m_RainbowCtrl.SetColor(Color.yellow);
                break;
            case CapsuleType.UltraRare:// かがやく
                m_RainbowCtrl.RainbowMode();
                break;
            case CapsuleType.SuperUltraRare:// レインボー
                m_RainbowCtrl.RainbowMode();
                break;
            default:
                break;
        }
    }
}
