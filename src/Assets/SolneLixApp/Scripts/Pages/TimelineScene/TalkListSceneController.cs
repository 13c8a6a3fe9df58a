/*
 * Talk list page that, once started, sets the global title from itself and shows the global UI.
 */
using UnityEngine;

namespace ZendeTra
{
	public class TalkListSceneController : TorlaNorPage
	{
		protected override void Initialize ()
		{

		}

		protected override void OnNavigatedTo (Beltelio.UI.NavigationEventArgs e)
		{

		}

		void Start ()
		{
			GlobalUIController.Instance.SetTitle (this);
			GlobalUIController.Instance.Show (true);
		}
	}
}
