/*
 * Holds a furniture prefab by ID. The prefab is either given directly or requested from
 * ResourceManager as an asset bundle by type ID, and Set later copies out the loaded object and
 * releases the resource.
 */
using UnityEngine;
using Fw.Systems.Util;

public class FurniturePrefub
{
	public int	m_MyID;
	public	GameObject	m_Prefub;
	public 	SLoadObj	m_Load;

	public FurniturePrefub( int a_MyID, int a_TypeID )
	{
		m_MyID	= a_MyID;
		
		
		//リソース管理からロードリクエスト
		m_Load = new SLoadObj();
		
		string path = "";
		// The type ID is padded to five digits, so type 12 becomes furniture_00012.
		path = "Textures/MyRoom/Prefab/Furniture/furniture_" + a_TypeID.ToString("00000");
		m_Load = ResourceManager.Instance.LoadRequestStr( path, string.Empty , EResDataType.ASSET_BUNDLE, false );

		
		Debug.Log( m_MyID + "のロード設定" + (m_Load != null) );
	}
	
	public FurniturePrefub( int a_MyID, GameObject a_Prefub )
	{
		m_MyID = a_MyID;
		m_Prefub = a_Prefub;
	}
	
	
	public void Set()
	{
		// The instances built from a given prefab have no load, so Set does nothing for them.
		if( m_Load == null ){ return; }
		
		Debug.Log( m_MyID + "のプレハブ設定" );
		m_Prefub = (GameObject)m_Load.obj;
		if( m_Load != null)	{
			ResourceManager.Instance.Release(m_Load.resourceId);
		}
	}
}
