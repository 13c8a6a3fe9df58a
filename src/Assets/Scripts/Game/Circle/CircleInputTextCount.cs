/*
 * Shows how many characters remain in one input, or an over-limit message, and exposes IsMaxCount
 * to the circle forms. Update recomputes only when the text changes.
 */
using UnityEngine;
public class CircleInputTextCount : MonoBehaviour {

    [SerializeField]
    private UIInput m_TextInput;

    [SerializeField]
    private UILabel m_CountLabel;

    [SerializeField]
    private int m_MaxCount = 10;

    public string m_TextPattern = "あと{0}文字";

    public bool IsMaxCount { get; private set; }

    private string lastCheckText = string.Empty;

    void Start() {
        check(m_TextInput.value);
    }

    void Update() {
        string check_text = m_TextInput.value;
        if (check_text == lastCheckText) {
            return;
        }
        check(check_text);
        lastCheckText = check_text;
    }

    /// <summary>
    /// Computes count as m_MaxCount minus the length. With 10, 10 characters leaves 0 and passes,
    /// while 12 leaves -2 and sets IsMaxCount.
    /// </summary>
    void check(string text) {
        int count = m_MaxCount - text.Length;
        if (count < 0) {
            m_CountLabel.text = "文字数オーバーです";
            IsMaxCount = true;
        } else {
            m_CountLabel.text = string.Format(m_TextPattern,count);
            IsMaxCount = false;
        }
    }
}
