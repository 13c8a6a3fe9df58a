/*
 * A banner tile that shows a gacha item's signboard, title and group description, and reports the
 * chassis id once when tapped.
 */
using UnityEngine;
using Solnelix.Models;
using Beltelio.Data;

//-----------------------------------------
// 各種ガジェット表示用コントローラ
//-----------------------------------------
public class GachaChasissListBannerController : MonoBehaviour
{

	GachaTypeItemController	m_Item;

	[SerializeField] UILabel		m_Title;
	[SerializeField] UILabel		m_Message;
	[SerializeField] UITexture		m_Texture;
	[SerializeField] BoxCollider	m_BoxCollider;
	
	private System.Action<int> m_Action;

	//-----------------------------------------
	// 初期化＆ボード画像セット
	//-----------------------------------------
	public void Init(GachaTypeItemController a_Item, System.Action<int> a_Action)
	{
		m_Action = a_Action;
		m_Item = a_Item;
		m_Texture.mainTexture = null;
		m_Item.SetSignboard(m_Texture);
		m_Title.text = a_Item.m_ChassisData.AssetTitleName;
		// The description is looked up by the chassis type id, not by the chassis id.
		var groupData = GameDb.From<GachaGroupData>().Get(a_Item.m_ChassisData.ChassisType_Id);
		m_Message.text = groupData.Description;
	}

	void Update()
	{
		// Both fields are null until Init runs, so an uninitialised banner skips the retry.
		if (m_Item == null && m_Action == null) return;
		// Keeps asking the item for its signboard each frame until a texture has been set.
		if (m_Texture.mainTexture == null)
		{
			m_Item.SetSignboard(m_Texture);
		}
	}

    public void OnBanner()
    {
		// The collider is turned off first, so one banner can send its id only once.
		m_BoxCollider.enabled = false;
		if( m_Action != null )
		{
			m_Action( m_Item.m_ChassisData.Chassis_Id );
		}
    }
}
