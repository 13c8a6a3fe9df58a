/*
 * Shows a chat bubble or stamp over one avatar and plays that chat's motion on the avatar.
 * SetMessage stores the formatted text and the motion. It then either starts the display or flags
 * that a new message is waiting. Update runs a phase machine: play the show clip, wait for it,
 * play the motion, hold for _second seconds, play the hide clip, then either show the waiting
 * message or reopen the wish item. SetAvatar supplies the object the bubble follows every frame.
 * SetName and SetMark style the name label, frames and appeal mark.
 */
using UnityEngine;

public class CharaInfo : MonoBehaviour
{
	public enum AvatarType
	{
		MINE,
		PC,
		NPC,
		WORKER,
		UNKNOWN_LOGIN_PC, // ログイン状態は取得してれど、ゲーム中はどこにあるか分からない
	}

	[SerializeField]
	private UILabel _name;
	
	[SerializeField]
	private UISprite _mark;
	
	[SerializeField]
	private UILabel _message;
	
	[SerializeField]
	private UISprite _stamp;
	
	[SerializeField, Tooltip("1行あたりの表示文字数")]
	private int _count = 8;
	
	[SerializeField, Tooltip("最大行数")]
	private int _line = 2;
	
	[SerializeField, Tooltip("表示時間")]
	private float _second = 6f;
	
	[SerializeField, Tooltip("省略文字")]
	private string _trunc = "…";
	
	[SerializeField]
	private WantItem _item;
	
	private GameObject _avatar;
	
	[SerializeField]
	private Color _myColor;
	
	[SerializeField]
	private Color _pcColor;
	
	[SerializeField]
	private Color _npcColor;
	
	[SerializeField]
	private UISprite[] _frame;
	
	[SerializeField]
	private Color[] _nameColor;
	
	/// <summary>
	/// Update state: 0 idle, 1 start showing, 2 wait for the show clip, 3 hold, 11 start hiding, 12
	/// wait for the hide clip.
	/// </summary>
	private int _phase;
	
	private Teldanor.AnimationHelper _messageAnim;

	private Teldanor.AnimationHelper _stampAnim;
	
	private Teldanor.AnimationHelper _anim;
	
	private Solnelix.MiniGames.MessageTokenType _messType;
	
	private string _text;
	
	private string _motion;
	
	/// <summary>
	/// Set by SetMessage when a message arrives while the bubble is not idle; phases 3 and 12 read
	/// it to cut the hold short and go back to phase 1.
	/// </summary>
	private bool _isChange;
	
	private float _timer;
	
	
	
	private void Start()
	{
		// Clip 0 is played to show and clip 1 to hide in Update; both helpers are taken from the
		// parents of the label and the sprite.
		_messageAnim = _message.transform.parent.GetComponent<Teldanor.AnimationHelper>();
		_messageAnim.InitAnimation(0);
		
		_stampAnim = _stamp.transform.parent.GetComponent<Teldanor.AnimationHelper>();
		_stampAnim.InitAnimation(0);

		_stamp.atlas = GlobalUIController.Instance.GetAtlas(GlobalUIController.Atlas.ChatImage);
	}
	
	private void Update()
	{
		switch (_phase)
		{
		case 0:
			break;
			
		case 1:
			// Motion tokens leave _anim null, so no bubble opens and the later phases skip every
			// clip and only play the motion.
			switch (_messType)
			{
			case Solnelix.MiniGames.MessageTokenType.Stamp:
				_anim = _stampAnim;
				break;
				
			case Solnelix.MiniGames.MessageTokenType.Text:
			case Solnelix.MiniGames.MessageTokenType.Freeword:
				_anim = _messageAnim;
				break;
				
			case Solnelix.MiniGames.MessageTokenType.Motion:
				_anim = null;
				break;
			}

			if (_anim != null)
			{
				if (_anim == _messageAnim) _message.text = _text;
				if (_anim == _stampAnim) _stamp.spriteName = _text;

				_anim.PlayAnimation(0);
			}
			
			// Cleared here, so only a message set after this point counts as the next change.
			_isChange = false;
			_phase++;
			break;
			
		case 2:
			// Stays in phase 2 until the show clip ends, so the motion starts once the bubble is
			// fully open.
			if (_anim != null && _anim.IsPlayingAnimation(0))
			{
				break;
			}
			
			// モーション再生
			if (_motion != null)
			{
				var anim = _avatar.GetComponent<CharacterAnimeController>();
				if (anim != null)
				{
					// Returns to StandAnime when the motion ends; clearing _motion afterwards
					// makes it play once per message.
					anim.PlayAnime(_motion, 0f, () => {
						anim.PlayAnime("StandAnime", 0f, null);
					});
				}
				_motion = null;
			}
			
			_timer = 0f;
			_phase ++;
			break;
			
		case 3:
			// 次のチャット表示開始
			if (_isChange)
			{
				_phase = 11;
			}
			
			// 一定時間経過時に吹き出しを消す
			_timer += Time.deltaTime;
			// With _second = 6, the bubble starts hiding on the first frame after the summed
			// deltaTime passes 6 seconds.
			if (_timer > _second)
			{
				_timer = 0f;
				_phase = 11;
			}
			break;
		
		case 11: // チャット消し
			if (_anim != null)
			{
				_anim.PlayAnimation(1);
			}
			_phase++;
			break;
		
		case 12:
			// The empty branch keeps the phase at 12 while the hide clip is still playing.
			if (_anim != null && _anim.IsPlayingAnimation(1))
			{
			}
			else
			{
				// 表示途中だったら表示開始チャットへ
				if (_isChange) {
					_phase = 1;
				}
				// 表示終了
				else {
					if (_anim == _messageAnim) _text = null;
					if (_anim == _stampAnim) _text = null;
					// The wish item reopens only when a bubble fully closes with no message
					// waiting; SetMessage closes it when display starts from idle.
					_item.Open();
					_phase = 0;
				}
			}
			break;
		}
		
		// アバターの座標に合わせる
		if (_avatar != null)
		{
			// Copies localPosition every frame, which matches the avatar's position when both
			// share the same parent transform.
			transform.localPosition = _avatar.transform.localPosition;
		}
	}
	
	// 名前を設定する
	public void SetName(string name, AvatarType type)
	{
		if (_name == null) return;
		_name.text = name;

		// 種別による名前色変更
		switch (type)
		{
		case AvatarType.UNKNOWN_LOGIN_PC:
			// Only UNKNOWN_LOGIN_PC and WORKER change the name color; other types keep the label's
			// current color. _nameColor needs at least three entries.
			_name.color = _nameColor[2];	// ログイン状態は取得しているがゲーム間いないかもしれない状態のキャラ
			break;
		case AvatarType.WORKER:
			_name.color = _nameColor[1];	// ミニゲームに参加したがワーカー扱い
			break;
		}
		
		for (int i = 0; i < _frame.Length; i++)
		{
			if (_frame[i] == null) continue;
			
			// MINE gets _myColor, PC and UNKNOWN_LOGIN_PC get _pcColor, and NPC and WORKER fall to
			// _npcColor; null frames are skipped.
			switch (type)
			{
			case AvatarType.MINE:
				_frame[i].color = _myColor;
				break;
			case AvatarType.PC:
			case AvatarType.UNKNOWN_LOGIN_PC:
				_frame[i].color = _pcColor;
				break;
			default:
				_frame[i].color = _npcColor;
				break;
			}
		}
	}
	
	// アピールマークを設定する
	public void SetMark(UIAtlas atlas, int index)
	{
		if (_mark == null) return;
		
		// アピールマークの切り替え
		_mark.atlas = atlas;
		// Index 3 gives the sprite "appeal_3" in the given atlas.
		var mark = "appeal_" + index.ToString();
		_mark.spriteName = mark;
	}
	
	// メッセージを設定する
	public void SetMessage(Solnelix.MiniGames.MessageTokenType tokenType, string text)
	{
		if (_message == null) return;
		
		switch (tokenType)
		{
		case Solnelix.MiniGames.MessageTokenType.Stamp:
			_text = text;
			break;
		
		case Solnelix.MiniGames.MessageTokenType.Text:
		case Solnelix.MiniGames.MessageTokenType.Freeword:
			// Stamp text is kept as a sprite name, while Text and Freeword are wrapped using the
			// chat controller's wrap keys.
			_text = TextUtils.AutoReturn(text, _count, true, ChatController.Instance.GetWrapKeys, true, _line, _trunc);
			break;
			
		case Solnelix.MiniGames.MessageTokenType.Motion:
			_text = null;
			break;
		}
		
		// モーションはチャット以外でも再生できてしまう．．
		if (tokenType != Solnelix.MiniGames.MessageTokenType.Freeword)
		{
			// Freeword text is never looked up as a motion; for other types the motion name comes
			// from ChatController.GetMotion.
			_motion = ChatController.Instance.GetMotion(text);
		}
		
		// 表示中なら次の表示へ移行するフラグを立てる
		if (_phase != 0)
		{
			_isChange = true;
			Debug.Log("キャンセルして次へ");
		}
		// From idle, the item closes and display starts at phase 1. Otherwise only the flag is
		// set, and phase 3 or 12 restarts at phase 1.
		if(_phase == 0)
		{			
			_item.Close();
			//メッセージの表示開始
			_phase = 1;
		}
			// Update reads this at phase 1 to choose between the stamp clip and the message clip.
			_messType = tokenType;
		
	}

	// ほしい品を設定する
	public void SetItem(Solnelix.Models.PlayerWishList wish)
	{
		if (wish == null) return;
		
		_item.SetItem(wish);
	}
	
	// アバターを取得
	public void SetAvatar(GameObject avatar)
	{
		_avatar = avatar;
	}
}
