/*
 * Base for minigame character views. It delegates avatar loading to AvatarController and animation
 * playback to CharacterAnimeController, and it shows or hides an indicator arrow sprite.
 */
using UnityEngine;
using System;

public class MinigameCharacterBaseController : MonoBehaviour
{
	[SerializeField] protected UISprite m_Arrow;
	[SerializeField] protected CharacterAnimeController m_AnimeCtrl;
	[SerializeField] protected AvatarController m_AvatarCtrl;

	[HideInInspector] public int TeamIndex;

	public void SetAvatar( Solnelix.MiniGames.GamePlayer member )
	{
		m_AvatarCtrl.SetAvater( member.Avatar.Character );
	}

	public bool IsLoadEnd() {
		return m_AvatarCtrl.IsLoadEnd();
	}

	public virtual void PlayAnime( string anime, Action onFinish = null )
	{
		m_AnimeCtrl.PlayAnime( anime, 0, onFinish );
	}

	public virtual void PlayAnimes( string[] animes, Action onFinish = null )
	{
		m_AnimeCtrl.PlayAnimes( animes, onFinish );
	}

	protected virtual void EnableArrow( int index )
	{
		m_Arrow.gameObject.SetActive( true );
		// The sprite name is built from index: 1 gives "arrow_you_01", and 12 would give
		// "arrow_you_012".
		m_Arrow.spriteName = string.Format( "arrow_you_0{0}", index );
	}

	protected virtual void DisableArrow() {
		m_Arrow.gameObject.SetActive( false );
	}
}
