/*
 * One answer-box cell holding a label, a background and a current-input marker.
 */
using UnityEngine;

public class WordItemScript : MonoBehaviour {

    [SerializeField] private GameObject m_Background;
    [SerializeField] private GameObject m_CurrentItemInput;
    public UILabel m_Label;

    public bool isNeedFillText; 
    //*************************
    public void SetText(string text,bool isShowBackground,bool isNeedFill)
    {
        isNeedFillText = isNeedFill;
        m_Background.SetActive(isShowBackground);
        m_Label.text = text;
    }
    public void SetCurrentInput(bool isShowCurrentItemInput)
    {
        m_CurrentItemInput.SetActive(isShowCurrentItemInput);
    }

    public bool isEqualToString(string txt)
    {
        // The full label text is compared, colour tags included.
        return m_Label.text.Equals(txt);
    }
}
