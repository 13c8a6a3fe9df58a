/*
 * Carries a shop cell's two message lines and its button title; only the constructor sets the
 * title.
 */
using UnityEngine;

public class GoodData
{
    public string Msg_1 { get; set; }

    public string Msg_2 { get; set; }

    protected GoodData(string buttonTitle)
    {
        ButtonTitle = buttonTitle;
    }

    protected GoodData()
    {
    }

    public string ButtonTitle { get; private set; }
}
