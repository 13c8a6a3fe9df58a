/*
 * Holds the settings for a common popup: the prompt flag, the title, the content text and its
 * colour, the titles, types and callbacks of the two buttons, and the button width. The
 * constructor fills in defaults, and content starting with "[" gets white text while any other
 * content gets a dark brown.
 */
using UnityEngine;
using Solnelix.Models;

public class CommonPopupSetting
{
  public bool IsPrompt;
  public string Title;
  public string Content;
  public Color ContentColor;

  public string YesButtonTitle;
  public CommonPopupButton YesButtonType;

  public string NoButtonTitle;
  public CommonPopupButton NoButtonType;

  public System.Action YesCallback;
  public System.Action NoCallback;

  public int ButtonWidth;

  public CommonPopupSetting(bool isPrompt, string title, string content)
  {
    IsPrompt = isPrompt;
    Title = title;
    Content = content;

    // Both button titles start empty rather than null.
    YesButtonTitle = string.Empty;
    NoButtonTitle = string.Empty;

    // Content color
    if (content.StartsWith("["))
      ContentColor = Color.white;
    else
      ContentColor = new Color(65 / 255f, 46 / 255f, 36 / 255f);

    // By default the Yes button is Yellow and the No button is Normal, with a width of 220.
    YesButtonType = CommonPopupButton.Yellow;
    NoButtonType = CommonPopupButton.Normal;

    ButtonWidth = 220;
  }
}
