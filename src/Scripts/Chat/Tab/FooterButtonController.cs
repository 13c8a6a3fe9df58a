/*
 * Greys out or restores a set of footer sprites. SetEnable tints each sprite white when enabled
 * and grey when disabled, and does nothing if no array is assigned.
 */
using UnityEngine;

public class FooterButtonController : MonoBehaviour
{
    [SerializeField]
    protected UISprite[] m_Sprites;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetEnable(bool enable)
    {
        if (m_Sprites != null)
        {
            foreach (UISprite s in m_Sprites)
            {
                if (enable)
                {
                    s.color = Color.white;
                }
                else
                {
                    s.color = Color.grey;
                }
            }
        }
    }
}
