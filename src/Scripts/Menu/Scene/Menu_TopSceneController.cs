/*
 * Menu top scene page whose initialization, navigation and start hooks are all empty.
 */
using UnityEngine;

using ZendeTra;
using Solnelix.Models;

public class Menu_TopSceneController : TorlaNorPage
{
    protected override void Initialize()
    {
        
    }

    protected override void OnNavigatedTo(Beltelio.UI.NavigationEventArgs e)
    {
    }

    void Start()
    {
    }

}
