/*
 * Talk page that, on Start, loads the current player's avatar from ProfileModel into the m_Chara
 * avatar controller.
 */
using UnityEngine;

using Solnelix.Models;
using Solnelix.MiniGames;

namespace ZendeTra
{
	public class TalkSceneController : TorlaNorPage
	{
		[SerializeField]
		private AvatarController m_Chara;
		[SerializeField]
		private AvatarController m_Friend;

		protected override void Initialize ()
		{

		}

		protected override void OnNavigatedTo (Beltelio.UI.NavigationEventArgs e)
		{ 	


		}

		void Start ()
		{
			m_Chara.LoadAvatar (ProfileModel.Instance.CurrentPlayer.Avatar);
		}

	}
}
