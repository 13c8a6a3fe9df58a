/*
 * Lets the player pick a world of lobby rooms. Init groups the room list by world in first-seen
 * order, builds carousel pages of world buttons, and notes the player's own room name and world. A
 * button press turns the chosen world into an index whose rooms are handed to the room list table.
 * Init must run before SetData, which indexes into the lists that Init builds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 部屋のWorld選択スクリプト
/// </summary>
public class WorldSelect : BannerController
{
    [SerializeField]
    private UILabel m_RoomName;

    [SerializeField]
    private GameObject m_Prefab;

    [SerializeField]
    private RoomListTable m_RoomListTable;

    private Dictionary<int, List<RoomData>> m_RoomTable;
    private List<int> m_WorldList;

    private int m_Index;

    // Use this for initialization
    void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Init(Solnelix.Models.LobbyRoomContentsList items)
    {
        m_RoomTable = new Dictionary<int, List<RoomData>>();
        m_WorldList = new List<int>();

        int current_world = 0;

        //自分のルーム番号.
        int my_room_no = Solnelix.Net.NetworkSettings.LobbyRoomNumber;

        // リストの中のデータを自分のところにためる
        for (int j = 0; j < items.list.Length; j++)
        {
            // テーブルに追加
            int world_id = items.list[j].world_id;
            if (!(m_RoomTable.ContainsKey(world_id)))
            {
                List<RoomData> list = new List<RoomData>();
                m_RoomTable[world_id] = list;
                m_WorldList.Add(world_id);
            }

            RoomData data = new RoomData(items.list[j]);
            m_RoomTable[world_id].Add(data);
            if (items.list[j].id == my_room_no) {
                m_RoomName.text = items.list[j].room_name;
                // If no room matches the player's room number, the name label is left unchanged
                // and current_world stays 0.
                current_world = world_id;
            }
        }

        // Ceiling division: 12 worlds with 5 per page give 3 pages; the loop below reassigns the
        // count to the number of pages it actually creates.
        int total_page = m_WorldList.Count / WorldButtonPage.PageSet;
        if ((m_WorldList.Count % WorldButtonPage.PageSet) != 0)
        {
            total_page++;
        }

        int room_index = 0;
        // Each pass consumes up to PageSet worlds starting at room_index, so 12 worlds fill pages
        // of 5, 5 and 2.
        for (int i = 0; room_index < m_WorldList.Count; i++)
        {
            GameObject banner = NGUITools.AddChild(m_BannerBase, m_Prefab);
            banner.name = BannerBase + i.ToString("000");
            WorldButtonPage page = banner.GetComponent<WorldButtonPage>();
            page.onClick = OnClickWorld;

            // 作成
            List<int> list = new List<int>();
            for (int j = 0; j < WorldButtonPage.PageSet; j++)
            {
                if (room_index >= m_WorldList.Count)
                {
                    break;
                }
                list.Add(m_WorldList[room_index]);
                room_index++;
            }

            // セット
            bool ret = page.SetData(list, current_world);

            m_banner.Add(banner);
            total_page = i + 1;
        }

        m_max = total_page;

        UIGrid grid = m_BannerBase.GetComponent<UIGrid>();
        grid.Reposition();
        grid.repositionNow = true;

        m_center = m_BannerBase.GetComponent<UICenterOnChild>();
        m_center.onCenter = DragBanner;

        SetPage(m_now);
    }

    public void SetData(int index, bool first)
    {
        m_Index = index;

        // index is a position in m_WorldList, not a world number; an index outside the list
        // throws.
        int world = m_WorldList[m_Index];
        m_RoomListTable.SetData(m_RoomTable[world]);
        m_RoomListTable.Reset(first);
    }

    private void OnClickWorld(int world)
    {
        // A world number that is not in the list is ignored.
        int index = m_WorldList.IndexOf(world);
        if (index < 0)
        {
            return;
        }

        SetData(index, false);
    }
}
