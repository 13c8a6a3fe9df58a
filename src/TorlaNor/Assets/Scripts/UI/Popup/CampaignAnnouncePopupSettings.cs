/*
 * Holds the values a campaign announcement popup is built from; AddButtons creates the button list
 * the first time it is needed.
 */
using System.Collections.Generic;

public class CampaignAnnouncePopupSettings
{
    public string Title;
    public string Content;
    public CampaignResult Result;
    public int Count;
    public List<NewCommonPopupButton.ButtonInfo> Buttons;

    public void AddButtons(string title, NewCommonPopupButton.BGType bg = NewCommonPopupButton.BGType.Normal)
    {
        if (Buttons == null)
        {
            Buttons = new List<NewCommonPopupButton.ButtonInfo>();
        }
        NewCommonPopupButton.ButtonInfo info = new NewCommonPopupButton.ButtonInfo(title, bg);
        Buttons.Add(info);
    }
}
