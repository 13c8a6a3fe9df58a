using Beltelio.UI;

/// <summary>
/// ミニゲーム画面のテクスチャ読み込みが終わったかを返す（画面の読み込みと遷移が終わった時点で終了）
/// </summary>
public class TextureLoadFlgGetter
{
	private readonly Page m_Page;

	public TextureLoadFlgGetter( Page a_Page )
	{
		m_Page = a_Page;
	}

	public bool Get_LoaderEnd
	{
		get { return m_Page != null && m_Page.IsLoaded && !m_Page.IsTransiting; }
	}
}
