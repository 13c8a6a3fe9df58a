/*
 * Fills a fixed set of popup buttons from a list of ButtonInfo and hides the ones left unused.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewCommonPopupButtons : MonoBehaviour {

    [SerializeField] private UIButton[] m_Buttons;

	private void Start()
    {
	}

	private void Update()
    {
	}

    public void SetData(List<NewCommonPopupButton.ButtonInfo> data)
    {
        if (data == null)
        {
            return;
        }

        int count = 0;
        // Stops at the shorter of the data list and the button array; extra entries are ignored,
        // and buttons lacking NewCommonPopupButton are skipped without being counted.
        for (int i = 0; i < data.Count; ++i)
        {
            if (i >= m_Buttons.Length)
            {
                break;
            }

            NewCommonPopupButton btn = m_Buttons[i].GetComponent<NewCommonPopupButton>();
            if (btn == null)
            {
                continue;
            }

            btn.SetTitle(data[i].Title);
            btn.SetBG(data[i].BG);

            ++count;
        }

        // 非表示
        for (int i = count; i < m_Buttons.Length; ++i)
        {
            // When every button has the component, count equals the number filled, so 2 entries
            // and 3 buttons hide button index 2; nothing here reactivates a button.
            m_Buttons[i].gameObject.SetActive(false);
        }

        UIGrid grid = this.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
            grid.repositionNow = true;
        }

        return;
    }
}
