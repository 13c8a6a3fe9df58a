/*
 * One page of world tabs. SetData shows a button for each world number passed in, marks the
 * player's world and hides the unused buttons, and each button's change is forwarded through
 * onClick as a world number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ボタンのページめくりみたいなところのスクリプト
/// </summary>
public class WorldButtonPage : MonoBehaviour
{
    public static int PageSet = 5; // 1ページに表示する数

    [SerializeField]
    private List<WorldButton> m_Buttons;

    public Action<int> onClick;

    private void Awake()
    {
        if (m_Buttons != null)
        {
            // This static count is shared by every page and read by WorldSelect to split worlds
            // into pages, so it follows the button count of the last page to wake with a button
            // list.
            PageSet = m_Buttons.Count;
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// ボタンの表示と表示グループの中に自分がいるかを返します.
    /// </summary>
    /// <returns>The data.</returns>
    /// <param name="no">No.</param>
    /// <param name="mine">Mine.</param>
    public bool SetData(List<int> no, int mine)
    {
        // For example, numbers [3, 7, 9] with mine = 7 on five buttons show three buttons, put the
        // border on button 1, hide two buttons and return true; numbers beyond the button count
        // are dropped.
        bool isMine = false;

        // 必要な数だけ、使用
        for (int i = 0; i < no.Count; i++)
        {
            if (i >= m_Buttons.Count)
            {
                break;
            }

            bool enable = false;
            if (no[i] == mine)
            {
                enable = true;
                isMine = true;
            }
            m_Buttons[i].gameObject.SetActive(true);
            m_Buttons[i].SetData(i, no[i], enable);
            m_Buttons[i].OnChange = OnChange;
            if (i == 0)
            {
                UIToggle toggle = m_Buttons[i].GetComponent<UIToggle>();
                toggle.startsActive = true;
            }
        }

        // 余った分は使用しない
        for (int i = no.Count; i < m_Buttons.Count; i++)
        {
            m_Buttons[i].gameObject.SetActive(false);
        }

        return isMine;
    }

    //　ボタン押した
    private void OnChange(int world)
    {
        if (onClick != null)
        {
            onClick.Invoke(world);
        }
    }
}
