/*
 * Shows one circle news row from the three strings Convert returns: day, time and text; text of 14
 * or more characters is cut to its first 13 plus "...".
 */
using UnityEngine;

using Solnelix.Models;

public class CircleTopNewsCellController : MonoBehaviour
{
    [SerializeField]
    private UILabel NewsLabel;
    [SerializeField]
    private UILabel DayLabel;
    [SerializeField]
    private UILabel TimeLabel;

	public void Setup(CircleModel.CircleNewsContentData newsData)
    {
        string[] contents = newsData.Convert();

        if(contents[2].Length >= 14)
        {
            contents[2] = contents[2].Substring(0,13) + "...";
        }

        DayLabel.text = contents[0];
        TimeLabel.text = contents[1];
        NewsLabel.text = contents[2];
    }
}
