/*
 * A placeholder page for the contest scene; every override and Start are empty.
 */
using Beltelio;
using Beltelio.UI;
using UnityEngine;
using ZendeTra;

public class ContestSceneController : TorlaNorPage
{
    protected override void Initialize()
    {

    }

    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
    }

    void Start()
    {
    }
}
