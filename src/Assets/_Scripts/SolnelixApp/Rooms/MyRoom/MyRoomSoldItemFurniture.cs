/*
 * A cell in the sale bag that shows one furniture icon; tapping the cell removes that furniture
 * from the bag.
 */
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class MyRoomSoldItemFurniture : MonoBehaviour
{
    [SerializeField]
    private MyRoomFurnitureIcon m_IconCtrl;
	private MyRoomSoldBox m_SoldBox;
	[HideInInspector]
	public int Id;

    public void OnClick()
    {
		// Uses the scene's shared lock so this tap cannot overlap another action.
		if(!m_SoldBox.m_Scene.m_BottonFlg)
			return;
		m_SoldBox.m_Scene.m_BottonFlg=false;
		if (SoundManager.Instance!=null) SoundManager.Instance.PlaySE("Sound/SE/se_select");
        m_SoldBox.ModifiedSoldOut(MyRoomSoldBox.ModifiedType.Remove, Id);
		m_SoldBox.m_Scene.m_BottonFlg=true;
    }
	
	/**
	* 売却品のアタッチ
	*/
    public void SetItemData(MyRoomSoldBox a_SoldBox, MyRoomItemFurniture a_data)
    {
		m_SoldBox=a_SoldBox;
        // Id ties this cell to the item box cell and the owned-furniture entry.
        Id = a_data.m_MyData.Id;
        m_IconCtrl.Set(a_data.m_MyData.Data,m_SoldBox.m_Scene.m_Debug);
    }
}
