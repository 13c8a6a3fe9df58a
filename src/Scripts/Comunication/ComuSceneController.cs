/*
 * Page for the communication scene. On Start it builds the topic list and resets the global UI
 * title and visibility, and its button handlers navigate to the friend list or talk list page.
 */
using UnityEngine;
using Beltelio;

namespace ZendeTra {
	public class ComuSceneController :TorlaNorPage
	{
		[SerializeField] private ComuTopicController m_TopicController;

		protected override void Initialize()
		{
		}

		protected override void OnNavigatedTo( Beltelio.UI.NavigationEventArgs e )
		{
		}
			

        void Start() {
            m_TopicController.Create();
			//UIの状態をリセット
			GlobalUIController.Instance.SetTitle(this);
			GlobalUIController.Instance.Show(true);
        }

		public void OnFriendListBtnTap()
		{
			NavigationHelper.Instance.Navigate(typeof(FriendListPage));
		}

		public void OnTalkListBtnTap()
		{
			NavigationHelper.Instance.Navigate(typeof(TalkListSceneController));
		}
	}
}
