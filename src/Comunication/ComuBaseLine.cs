/*
 * Base view for one communication line, holding avatar, name, message and type sprites; CommonSet
 * copies the data object's user name and message into the two labels and leaves every sprite
 * untouched.
 */
using UnityEngine;

public class ComuBaseLine : MonoBehaviour
{
    [SerializeField] protected UISprite m_Avatar;
    [SerializeField] protected UILabel m_UserName;
    [SerializeField] protected UILabel m_Message;
    [SerializeField] protected UISprite m_TypeBG;
    [SerializeField] protected UISprite m_TypeLB;
    [SerializeField] protected UISprite m_TypeIC;
    [SerializeField] protected UISprite m_LineBG;

    protected void CommonSet(ComuBaseLineData data) {
        m_UserName.text = data.UserName;
        m_Message.text = data.Message;
    }
}

public class ComuBaseLineData
{
    public string UserName;
    public string Message;
    public ComuLineType LineType;
}
