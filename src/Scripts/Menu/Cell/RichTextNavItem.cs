using UnityEngine;
using System.Collections.Generic;
using System.Text;
using Solnelix.Models;

/// <summary>
/// Long text page built from rich text runs (data: {"Title", "Runs"}).
/// </summary>
public class RichTextNavItem : LongTextNavItemController
{
    public override void SetData(object data)
    {
        var dic = data as Dictionary<string, object>;
        var runs = dic["Runs"] as Run[];
        var text = new StringBuilder();
        foreach (var run in runs)
        {
            if (run.Type == RichContentType.PlainText || run.Type == RichContentType.Link)
            {
                text.Append(run.Text);
            }
        }
        SetText(dic["Title"] as string, text.ToString());
    }
}
