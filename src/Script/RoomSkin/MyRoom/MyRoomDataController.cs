using UnityEngine;
using System.Collections.Generic;
using Solnelix.Models;

/// <summary>
/// マイルームの家具データ：読込、配置の保存と取り消し、売却
/// </summary>
public class MyRoomDataController : MonoBehaviour
{
    public List<MyFurnitureData> m_MyFurniture = null;        //持っている家具（他の人の部屋では置いてある家具）
    public List<FurniturePrefub> m_PrefubFurniture = null;    //家具のプレハブ

    private MyRoomSceneController m_Scene;
    private Dictionary<int, int[]> m_Saved = new Dictionary<int, int[]>();  //最後に保存した配置
    private bool m_IsData = false;      //データ取得済み
    private bool m_IsPrefub = false;    //プレハブ設定済み

    /// <summary>
    /// 部屋の主のルーム設定・アバター・家具を読み込み、終わったらシーンをアイテム読込モードにする
    /// </summary>
    public void Init(MyRoomSceneController a_Scene)
    {
        m_Scene = a_Scene;
        m_IsData = false;
        m_IsPrefub = false;
        m_MyFurniture = new List<MyFurnitureData>();
        m_PrefubFurniture = new List<FurniturePrefub>();
        m_Saved.Clear();

        PlayerInfoSlim l_Master = a_Scene.m_MyRoomSceneData.m_PlayerImfoSlim;
        if (a_Scene.m_IsMyRoom)
        {
            FurnitureModel.Instance.Get_RoomOption().OnCompleted(api =>
            {
                MyRoomData l_Room = (api.Success && api.Result != null && api.Result.Length > 0) ? api.Result[0] : new MyRoomData { User_Id = l_Master.Id };
                AvatarAppearance l_Appearance = new AvatarAppearance(SystemManager.Instance.CurrentProfile.Avatar);
                LoadFurniture(FurnitureModel.Instance.GetMyFurnitureData(), l_Room, l_Appearance);
            });
        }
        else
        {
            ProfileModel.Instance.GetTargetPlayerAsync(l_Master.Id).OnCompleted(api =>
            {
                LoadFurniture(FurnitureModel.Instance.GetUserFurnitureData(l_Master.Id), new MyRoomData { User_Id = l_Master.Id }, api.Success ? api.Result : null);
            });
        }
    }

    private void LoadFurniture(Beltelio.Operation<IList<FurnitureModel.Get_MyFurnitureDataResult>> a_Op, MyRoomData a_Room, AvatarAppearance a_Appearance)
    {
        a_Op.OnCompleted(api =>
        {
            if (api.Success && api.Result != null)
            {
                foreach (FurnitureModel.Get_MyFurnitureDataResult l_Result in api.Result)
                {
                    if (l_Result == null || l_Result.MyFurniture == null) continue;
                    m_MyFurniture.Add(l_Result.MyFurniture);
                    m_PrefubFurniture.Add(new FurniturePrefub(l_Result.MyFurniture.Id, l_Result.MyFurniture.Furniture_Id));
                }
            }
            MyFurnitureListUpdate();
            m_IsData = true;
            m_Scene.Option_Init(a_Room, a_Appearance);
            m_Scene.Set_ItemLoadingMode();
        });
    }

    /// <summary>
    /// 読込が終わったか（終わったらプレハブを設定する）
    /// </summary>
    public bool Loading()
    {
        if (!m_IsData) return false;
        if (m_IsPrefub) return true;
        for (int i = 0; i < m_PrefubFurniture.Count; i++)
        {
            if (m_PrefubFurniture[i].m_Load != null && !m_PrefubFurniture[i].m_Load.isLoaded) return false;
        }
        for (int i = 0; i < m_PrefubFurniture.Count; i++)
        {
            m_PrefubFurniture[i].Set();
        }
        m_IsPrefub = true;
        return true;
    }

    public MyFurnitureData Get_MyFurnitureData(int a_Id)
    {
        return m_MyFurniture.Find(f => f.Id == a_Id);
    }

    /// <summary>
    /// 保存せずに戻る：最後に保存した配置に戻す
    /// </summary>
    public void MyFurnitureListReturn()
    {
        for (int i = 0; i < m_MyFurniture.Count; i++)
        {
            int[] l_Saved;
            if (!m_Saved.TryGetValue(m_MyFurniture[i].Id, out l_Saved)) continue;
            MyFurnitureData l_Data = m_MyFurniture[i];
            l_Data.Placed_Id = l_Saved[0];
            l_Data.Pos_X = l_Saved[1];
            l_Data.Pos_Y = l_Saved[2];
            l_Data.Depth = l_Saved[3];
            l_Data.Rot = l_Saved[4];
            l_Data.Special_Parent_Placed_Id = l_Saved[5];
        }
    }

    /// <summary>
    /// 今の配置を保存済みにする
    /// </summary>
    public void MyFurnitureListUpdate()
    {
        m_Saved.Clear();
        for (int i = 0; i < m_MyFurniture.Count; i++)
        {
            m_Saved[m_MyFurniture[i].Id] = Snapshot(m_MyFurniture[i]);
        }
    }

    private static int[] Snapshot(MyFurnitureData a_Data)
    {
        return new int[] { a_Data.Placed_Id, a_Data.Pos_X, a_Data.Pos_Y, a_Data.Depth, a_Data.Rot, a_Data.Special_Parent_Placed_Id };
    }

    /// <summary>
    /// 最後の保存から変わった家具の送信データ
    /// </summary>
    public List<FurnitureModel.Out_MyFurnitureData> Save()
    {
        List<FurnitureModel.Out_MyFurnitureData> l_Out = new List<FurnitureModel.Out_MyFurnitureData>();
        for (int i = 0; i < m_MyFurniture.Count; i++)
        {
            MyFurnitureData l_Data = m_MyFurniture[i];
            int[] l_Saved;
            if (m_Saved.TryGetValue(l_Data.Id, out l_Saved) && System.Linq.Enumerable.SequenceEqual(l_Saved, Snapshot(l_Data))) continue;

            l_Out.Add(new FurnitureModel.Out_MyFurnitureData
            {
                id = l_Data.Id,
                user_id = l_Data.User_Id,
                room_item_id = l_Data.Furniture_Id,
                placed_id = l_Data.Placed_Id,
                pos_x = l_Data.Pos_X,
                pos_y = l_Data.Pos_Y,
                depth = l_Data.Depth,
                rot = l_Data.Rot,
                special_parent_placed_id = l_Data.Special_Parent_Placed_Id,
            });
        }
        return l_Out;
    }

    /// <summary>
    /// 売った家具を持ち物から外す
    /// </summary>
    public bool Sold(List<MyFurnitureData> a_Sold, int a_Index)
    {
        MyFurnitureData l_Sold = a_Sold[a_Index];
        if (l_Sold == null) return false;

        MyFurnitureData l_Data = Get_MyFurnitureData(l_Sold.Id);
        if (l_Data == null || l_Data.Placed_Id != 0) return false;

        m_MyFurniture.Remove(l_Data);
        m_PrefubFurniture.RemoveAll(p => p.m_MyID == l_Data.Id);
        m_Saved.Remove(l_Data.Id);
        return true;
    }
}
