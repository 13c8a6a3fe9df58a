/*
 * One numbered world tab. SetData writes the world number to both the enabled and disabled labels,
 * shows the border when it is the player's own world, and hooks OnChangeTab to the toggle's change
 * event, passing the button itself as the argument.
 */
using System;
using UnityEngine;

/// <summary>
/// 今どのWorldにいるかのボタン表示
/// </summary>
public class WorldButton : MonoBehaviour
{
    [SerializeField]
    private UILabel m_EnableLabel;
    [SerializeField]
    private UILabel m_DisableLabel;
    [SerializeField]
    private GameObject m_Border;
    private UIToggle m_Toggle;

    public Action<int> OnChange;
    public int Index;
    public int WorldNo;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetData(int index, int num, bool mine)
    {
        string str = num.ToString();
        m_EnableLabel.text = str;
        m_DisableLabel.text = str;

        EventDelegate eventDelegate = new EventDelegate(this, "OnChangeTab");
        EventDelegate.Parameter param = eventDelegate.parameters[0];
        param.obj = this;

        m_Toggle = transform.GetComponent<UIToggle>();
        if (m_Toggle != null)
        {
            m_Toggle.onChange.Add(eventDelegate);
        }

        Index = index;
        WorldNo = num;
        m_Border.SetActive(mine);
    }

    private void OnChangeTab(UnityEngine.Object obj)
    {
        var world = obj as WorldButton;

        // The toggle reports both switching on and switching off, so only the newly selected tab
        // plays the sound and reports its world number.
        if (m_Toggle.value)
        {
            SoundManager.Instance.PlaySE("Sound/SE/se_select");
            if (OnChange != null)
            {
                OnChange.Invoke(world.WorldNo);
            }
        }
    }
}
