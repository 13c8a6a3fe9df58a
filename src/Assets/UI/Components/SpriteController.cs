/*
 * Switches the sprite shown by m_Icon. A null atlas keeps the current atlas and changes only the
 * sprite name.
 */
using UnityEngine;

public class SpriteController : MonoBehaviour
{
	[SerializeField]
	protected UISprite m_Icon;

	protected virtual void Start ()
	{
	
	}

	protected virtual void Update ()
	{
	
	}

    /// <summary>
    /// スプライトの切り替えを行います
    /// </summary>
    public void SetIcon(string name, UIAtlas atlas)
    {
        if (atlas != null)
        {
            m_Icon.atlas = atlas;
        }
        m_Icon.spriteName = name;
    }

    /// <summary>
    /// アトラスを解放する
    /// </summary>
    public void ReleaseAtlas(){
        // Clears m_Icon's atlas reference; a later SetIcon must supply an atlas.
        m_Icon.atlas = null;
    }
}
