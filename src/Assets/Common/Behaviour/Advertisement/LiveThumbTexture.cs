/*
 * Queues requests for avatar thumbnails and renders each one off-screen into a cropped Texture2D,
 * cached in memory under its file name. Each public Create method builds a CaptureCommand and
 * enqueues it. Only the command at the head of the queue is applied: RunCommand sets the avatar,
 * background sprites, crop rect and player transform, then activates the object and raises
 * m_Shooting. Update turns that flag into the TakeScreenShot coroutine, which renders, crops,
 * replaces alpha, caches the result and calls NextCommand to dequeue and start the next command.
 * Cancellation is only acted on in NextCommand, between captures.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

/// <summary>
/// アバターのスクリーンキャプチャを作成し、Texture2Dに戻す
/// </summary>
public class LiveThumbTexture : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so it refers to the last instance that woke.
	/// </summary>
	public static LiveThumbTexture Instance { get; private set; }
	/// <summary>
	/// Rendered into a 640x1136 RenderTexture; every crop rect below is in that texture's pixel
	/// space.
	/// </summary>
	[SerializeField] private Camera m_Camera;
	[SerializeField] private UISprite m_NormalBG;
	[SerializeField] private UISprite m_RoundBG;

	[SerializeField] private AvatarController m_AvatarController;

	[SerializeField] private GameObject m_Player;

	/// <summary>
	/// Alpha mask for 50x50 chat crops; m_Sample is used for the 300x300 crops. Mask pixels are
	/// matched to crop pixels by index, so each mask must be at least the size of its crop.
	/// </summary>
	[SerializeField] private Texture2D m_SmallSample;
	[SerializeField] private Texture2D m_Sample;

	/// <summary>
	/// Invoked only when the queue empties after a normal capture, not after Cancel() clears it.
	/// </summary>
	public Action QueueFinish;

	/// <summary>
	/// Set by RunCommand and cleared by Update, so each command starts exactly one coroutine.
	/// </summary>
	private bool m_Shooting = false;
	/// <summary>
	/// Remove sets a value to null but keeps its key, so Load returns null for removed names.
	/// </summary>
	private Dictionary<string, Texture2D> m_Textures;
	/// <summary>
	/// The head is the command being captured and stays queued until its capture finishes, which is
	/// how AddCommand and IsRunning detect activity.
	/// </summary>
	private Queue<CaptureCommand> m_Commands;

	private Rect m_CropRect;
	private string m_FileName = string.Empty;

	/// <summary>
	/// Set by Cancel(); checked in NextCommand once the current capture has finished.
	/// </summary>
	private bool m_IsCancel = false;

	/// <summary>
	/// File names of pending commands to skip. Only the head of the queue is checked against it.
	/// </summary>
	private List<string> m_CancelName = null;

	#region MONOBEHAVIOUR
	void Awake()
	{
		Instance = this;
		m_Textures = new Dictionary<string, Texture2D> ();
		m_Commands = new Queue<CaptureCommand> ();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Start ()
	{
		m_CropRect = new Rect (0, 0, 0, 0);
		// Stays inactive while idle; RunCommand activates it for each capture so that Update runs.
		this.gameObject.SetActive (false);
	}
	#endregion

	/// <summary>
	/// チャット用の背景を設定
	/// </summary>
	private void SetChatBackground(int memberIndex, Color color)
	{
		m_RoundBG.gameObject.SetActive (true);
		m_RoundBG.width = 50;
		m_RoundBG.height = 50;
		// Sprite name is built from the index, e.g. index 2 gives "bg_chatlog_user_02".
		m_RoundBG.spriteName = string.Format ("bg_chatlog_user_0{0}", memberIndex);
		m_NormalBG.gameObject.SetActive (true);
		m_NormalBG.width = 50;
		m_NormalBG.height = 50;

		// The colour is used only for member 0 with non-zero alpha. CreateForChat with an index
		// leaves Background at its default (alpha 0), so those icons get gray.
		if (memberIndex == 0 && color.a != 0)
		{
			m_NormalBG.color = color;
		}
		else
		{
			m_NormalBG.color = Color.gray;
		}

		// 50x50 crop at (295,543) of the 640x1136 render; the player is scaled to 0.2 to fit it.
		m_CropRect.x = 295;
		m_CropRect.y = 543;
		m_CropRect.width = 50;
		m_CropRect.height = 50;

		m_Player.transform.localScale = new Vector3 (0.2f, 0.2f, 1);
		m_Player.transform.localPosition = new Vector3 (2, -15, 0);
	}

	/// <summary>
	/// マッチング用の背景を設定
	/// </summary>
	private void SetMatchingBackground(int memberIndex)
	{
		m_RoundBG.gameObject.SetActive (true);
		m_RoundBG.width = 305;
		m_RoundBG.height = 305;
		m_RoundBG.spriteName = "bg_avtlist_player0" + memberIndex;
		m_NormalBG.gameObject.SetActive (true);
		m_NormalBG.width = 305;
		m_NormalBG.height = 305;
		m_NormalBG.color = Color.gray;

		// 300x300 crop at (170,418), inside the 305-pixel background sprites.
		m_CropRect.x = 170;
		m_CropRect.y = 418;
		m_CropRect.width = 300;
		m_CropRect.height = 300;

		m_Player.transform.localScale = new Vector3 (1.2f, 1.2f, 1);
		m_Player.transform.localPosition = new Vector3 (15, -75, 0);
	}

	/// <summary>
	/// オレンジの補正
	/// </summary>
	private void SetOrangeBackground()
	{
		m_RoundBG.gameObject.SetActive (true);
		m_RoundBG.width = 305;
		m_RoundBG.height = 305;
		// Same geometry as the matching layout, with a fixed sprite and a gray tint.
		m_RoundBG.spriteName = "bg_icon_npc";
		m_NormalBG.gameObject.SetActive (true);
		m_NormalBG.width = 305;
		m_NormalBG.height = 305;
		m_NormalBG.color = Color.gray;

		m_CropRect.x = 170;
		m_CropRect.y = 418;
		m_CropRect.width = 300;
		m_CropRect.height = 300;

		m_Player.transform.localScale = new Vector3 (1.2f, 1.2f, 1);
		m_Player.transform.localPosition = new Vector3 (15, -75, 0);
	}

	/// <summary>
	/// 色変更・エモジ用の補正
	/// </summary>
	/// <param name="color">Color.</param>
	private void SetCustomBackground(Color color)
	{
		m_RoundBG.width = 305;
		m_RoundBG.height = 305;

		m_RoundBG.gameObject.SetActive (true);
		m_RoundBG.spriteName = "bg_chatlog_user_00";
		m_NormalBG.gameObject.SetActive (true);
		m_NormalBG.width = 305;
		m_NormalBG.height = 305;
		// Same geometry again, with the tint taken from the command's colour.
		m_NormalBG.color = color;
		m_CropRect.x = 170;
		m_CropRect.y = 418;
		m_CropRect.width = 300;
		m_CropRect.height = 300;

		m_Player.transform.localScale = new Vector3 (1.2f, 1.2f, 1);
		m_Player.transform.localPosition = new Vector3 (15, -75, 0);
	}

	/// <summary>
	/// 作成したアバターにアピアランスを設定
	/// </summary>
	/// <param name="appearance">Appearance.</param>
	private void SetAvatar(Solnelix.Models.AvatarAppearance appearance, bool isFake = false)
	{
		m_AvatarController.LoadAvatar (appearance, isFake);
	}

	private void SetAvatar(AppearanceData appearance)
	{
		// Applies the textures by ID, then looks up the head and body equipment to set hair and
		// bottoms visibility. An ID with no database entry leaves that setting as the previous
		// capture left it.
		m_AvatarController.SetTexture (appearance.FaceId, appearance.HairCutId,
		                              appearance.BodyEquipmentId, appearance.FootEquipmentId, appearance.HeadEquipmentId, true);
		
		var headData = Beltelio.Data.GameDb.From<Solnelix.Models.EquipmentData> ().Get (appearance.HeadEquipmentId);
		if (headData != null)
		{
			m_AvatarController.ShowHair(headData.HairVisibility);
		}
		var bottomData = Beltelio.Data.GameDb.From<Solnelix.Models.EquipmentData> ().Get (appearance.BodyEquipmentId);
		if (bottomData != null)
		{
			m_AvatarController.ShowBottom(bottomData.Bottoms);
		}
	}
	
	/// <summary>
	/// 他人用のチャットアイコン作成
	/// </summary>
	/// <param name="filename">キャッシュ用のファイル名</param>
	/// <param name="avatar">アピアランスデータ</param>
	/// <param name="index">ユーザーのインデックス</param>
	public void CreateForChat(string filename, Solnelix.Models.AvatarAppearance avatar, int index)
	{
		// isFake is true for chat, matching and friend-list icons and false for SelectColor and
		// custom captures.
		CaptureCommand com = new CaptureCommand { Type = CaptureType.Chat, FileName = filename, Appearance = avatar, MemberIndex = index, isFake = true };
		AddCommand (com);
	}

	/// <summary>
	/// 自分用のチャットアイコン作成
	/// </summary>
	/// <param name="filename">キャッシュ用のファイル名</param>
	/// <param name="avatar">アピアランスデータ</param>
	/// <param name="background">色背景の色</param>
	public void CreateForChat(string filename, Solnelix.Models.AvatarAppearance avatar, Color background)
	{
		CaptureCommand com = new CaptureCommand { Type = CaptureType.Chat, FileName = filename, Appearance = avatar, Background = background, MemberIndex = 0, isFake = true };
		AddCommand (com);
	}

	/// <summary>
	/// マッチング用のアイコン作成
	/// </summary>
	/// <param name="filename">キャッシュ用のファイル名</param>
	/// <param name="avatar">アピアランスデータ</param>
	/// <param name="memberIndex">ユーザーのインデックス</param>
	public void CreateForMatching(string filename, Solnelix.Models.AvatarAppearance avatar, int memberIndex)
	{
		CaptureCommand com = new CaptureCommand { Type = CaptureType.Matching, FileName = filename, Appearance = avatar, MemberIndex = memberIndex, isFake = true };
		AddCommand (com);
	}
	
	/// <summary>
	/// フレンドリスト用のアイコン作成
	/// </summary>
	/// <param name="filename">キャッシュ用のファイル名</param>
	/// <param name="avatar">アピアランスデータ</param>
	public void CreateForFriendList(string filename, Solnelix.Models.AvatarAppearance avatar, bool saveLocal = false)
	{
		CaptureCommand com = new CaptureCommand { Type = CaptureType.FriendList, FileName = filename, Appearance = avatar, isFake = true };
		AddCommand (com);
	}

	/// <summary>
	/// 色変更画面用アイコン作成
	/// </summary>
	/// <param name="filename">キャッシュ用のファイル名</param>
	/// <param name="avatar">アピアランスデータ</param>
	/// <param name="background">色背景の色</param>
	public void CreateSelectColor(string filename, Solnelix.Models.AvatarAppearance avatar, Color background)
	{
		CaptureCommand com = new CaptureCommand { Type = CaptureType.SelectColor, FileName = filename, Appearance = avatar, Background = background, isFake = false };
		AddCommand (com);
	}

	/// <summary>
	/// カスタム用のアイコン作成
	/// </summary>
	public void CreateCustom(CaptureType type, string filename, int face, int hair, int body, int foot, int head)
	{
		AppearanceData appearanceData = new AppearanceData ();
		appearanceData.HeadEquipmentId = head;
		appearanceData.BodyEquipmentId = body;
		appearanceData.FootEquipmentId = foot;
		appearanceData.FaceId = face;
		appearanceData.HairCutId = hair;

		// Appearance is null, so RunCommand takes the Equip path. MemberIndex keeps its default of
		// 0, so a Custom command from here gets the orange background.
		CaptureCommand com = new CaptureCommand { Type = type, FileName = filename, Appearance = null, Equip = appearanceData, isFake = false };
		AddCommand (com);
	}

	/// <summary>
	/// 自身のアバターサムネイル作成
	/// </summary>
	/// <param name="filename"></param>
	public void CreateMine(string filename)
	{
		// Captures the current player as a member-0 chat icon tinted with the chat thumbnail
		// colour.
		var prof = Solnelix.Models.ProfileModel.Instance.CurrentPlayer.Avatar;
		var apear = new Solnelix.Models.AvatarAppearance (prof);
		Color background = ChatController.Instance.GetChatThumbColor (CharaInfo.AvatarType.MINE);
		CreateForChat (filename, apear, background);
	}

	/// <summary>
	/// テクスチャを取得
	/// </summary>
	/// <returns>The texture.</returns>
	/// <param name="textureName">Texture name.</param>
	public Texture2D Load(string textureName)
	{
		// Returns null for unknown names, removed names and names still waiting in the queue.
		if (m_Textures.ContainsKey (textureName))
		{
			return m_Textures [textureName];
		}
		return null;
	}

	/// <summary>
	/// テクスチャを削除
	/// </summary>
	public void RemoveAll()
	{
		// Only the cache is cleared, not the queue, so a capture in progress still adds its
		// texture afterwards.
		foreach (var item in m_Textures)
		{
			if (item.Value != null)
			{
				UnityEngine.Object.Destroy (item.Value);
			}
		}
		m_Textures.Clear ();
		Resources.UnloadUnusedAssets ();
		GC.Collect ();
	}

	/// <summary>
	/// テクスチャを削除
	/// </summary>
	/// <returns><c>true</c>, if remove was successfulled, <c>false</c> otherwise.</returns>
	/// <param name="textureName">Texture name.</param>
	/// <param name="removeFromLocal">If set to <c>true</c> remove from local.</param>
	public bool Remove(string textureName, bool removeFromLocal = false)
	{
		// The texture object is not destroyed here. The disk file is deleted only when the name is
		// in the cache.
		if (m_Textures.ContainsKey (textureName))
		{
			m_Textures [textureName] = null;
			if (removeFromLocal)
			{
				var filePath = GetFileNameForTexture (textureName);
				if (System.IO.File.Exists (filePath))
				{
					System.IO.File.Delete (filePath);
				}
			}
			return true;
		}
		return false;
	}

	private void AddCommand(CaptureCommand command)
	{
		m_Commands.Enqueue (command);
		// A count of 1 means the queue was empty, so nothing is capturing and this command can run
		// now. Otherwise it waits for NextCommand; for three calls in a row, the first runs at
		// once and the others run one per finished capture.
		if (m_Commands.Count == 1)
		{
			RunCommand (command);
		}
	}

	private void RunCommand(CaptureCommand command)
	{
		// Appearance takes priority over Equip. If both are null, the avatar from the previous
		// capture is reused.
		if (command.Appearance != null)
		{
			SetAvatar (command.Appearance, command.isFake);
		}
		else if(command.Equip != null)
		{
			SetAvatar (command.Equip);
		}
		// A type not listed here keeps the previous background and crop rect.
		switch (command.Type)
		{
		case CaptureType.Chat: SetChatBackground (command.MemberIndex, command.Background); break;
		case CaptureType.FriendList: SetOrangeBackground (); break;
		case CaptureType.Matching: SetMatchingBackground (command.MemberIndex); break;
		case CaptureType.SelectColor: SetCustomBackground (command.Background); break;
		case CaptureType.Custom: 
			//色によって変える
			if (command.MemberIndex > 0)
			{
				SetMatchingBackground (command.MemberIndex); 
			}
			else
			{
				SetOrangeBackground ();
			}
			break;
		}
		// Update runs only while the object is active. m_FileName is the cache key the coroutine
		// will use.
		this.gameObject.SetActive (true);
		m_Shooting = true;
		m_FileName = command.FileName;
	}

	private void NextCommand()
	{
		// Drops every queued command and skips QueueFinish. The texture just captured is already
		// cached, and resetting the flag lets later adds run.
		if (m_IsCancel)
		{
			while(m_Commands.Count != 0)
			{
				var com = m_Commands.Dequeue();
			}
			m_Commands.Clear();
			m_IsCancel = false;
			return;
		}

		//先頭のキューを削除
		m_Commands.Dequeue ();
		// The finished head was just dequeued, so a non-empty queue now has a waiting command at
		// its head.
		if (m_Commands.Count > 0)
		{
			// Skips a consecutive run of head commands whose names are in the cancel list,
			// removing each matched name. The list is then dropped, whatever it still holds.
			if (m_CancelName != null && m_CancelName.Count > 0)
			{
				var command = m_Commands.Peek();
				while (m_CancelName.Contains(command.FileName))
				{
					m_CancelName.Remove(command.FileName);
					m_Commands.Dequeue();
					if (m_Commands.Count > 0)
					{
						command = m_Commands.Peek();
					}
					else
					{
						break;
					}
				}
				m_CancelName = null;
			}
			if (m_Commands.Count > 0)
			{
				RunCommand (m_Commands.Peek ());
			}
		}
		else
		{
			// Queue drained: any leftover cancel names are discarded before QueueFinish is
			// signalled.
			m_CancelName = null;
			if (QueueFinish != null)
			{
				QueueFinish.Invoke();
			}
		}
	}

	/// <summary>
	/// True while a capture is running or waiting, because the head stays queued until its capture
	/// finishes.
	/// </summary>
	public bool IsRunning()
	{
		if (m_Commands.Count > 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only sets a flag. The current capture still completes and is cached.
	/// </summary>
	public void Cancel()
	{
		if (this.IsRunning())
		{
			m_IsCancel = true;
		}
	}

	/// <summary>
	/// Ignored while idle. If no list is held yet, the caller's list is stored by reference, so the
	/// AddRange and Remove calls later change that same list.
	/// </summary>
	public void Cancel(List<string> names)
	{
		if (this.IsRunning())
		{
			if (m_CancelName == null)
			{
				m_CancelName = names;
			}
			else
			{
				m_CancelName.AddRange(names);
			}
		}
	}

	void Update ()
	{
		// Clearing the flag first keeps later frames from starting a second coroutine for the same
		// command.
		if (m_Shooting)
		{
			m_Shooting = false;
			StartCoroutine(TakeScreenShot());
		}
	}
	
	IEnumerator TakeScreenShot()
	{
		bool done = false;
		// Polls each frame until the callback given to OnLoadEnd sets done.
		m_AvatarController.OnLoadEnd (()=>{
			done = true;
		});

		while (!done)
		{
			yield return null;
		}

		yield return new WaitForEndOfFrame();
		// 640x1136 with a 32-bit depth buffer; the crop coordinates assume this size.
		RenderTexture rt = new RenderTexture(640, 1136, 32);
		rt.Create();
		m_Camera.targetTexture = rt;
		// ReadPixels reads from the active RenderTexture, so it must be set before reading.
		RenderTexture.active = rt;
		m_Camera.Render();

		//スクリーンショット
		Texture2D screenShot = new Texture2D((int)m_CropRect.width, (int)m_CropRect.height, TextureFormat.ARGB32, false);
		// Copies the crop region to (0,0) of a texture the same size as the crop.
		screenShot.ReadPixels(m_CropRect, 0, 0);
		screenShot.Apply();

		//アルファの差し替え処理
		var rawData = screenShot.GetPixels32 ();
		// Chosen by crop width: 50 gives the small mask and 300 the large one. Only alpha is
		// replaced; RGB comes from the render.
		var alphaMap = m_CropRect.width > 100 ? m_Sample.GetPixels32():m_SmallSample.GetPixels32();
		for (int index = 0; index < rawData.Length; index++)
		{
			rawData [index].a = alphaMap [index].a;
		}
		Texture2D thumbTexture = new Texture2D ((int)m_CropRect.width, (int)m_CropRect.height, TextureFormat.ARGB32, false);
		thumbTexture.SetPixels32 (rawData);
		thumbTexture.Apply ();

		//キャッシュの中にファイルがあるかチェック、あったら差し替え
		if (m_Textures.ContainsKey (m_FileName))
		{
			// Recapturing an existing name replaces the entry without destroying the old texture.
			m_Textures[m_FileName] = thumbTexture;
		}
		else
		{
			m_Textures.Add(m_FileName, thumbTexture);
		}
		
		// The camera target and the active texture are released before rt is destroyed.
		m_Camera.targetTexture = null;
		RenderTexture.active = null;
		GameObject.Destroy(rt);
		// No yield follows, so this method still runs to its end after deactivation. NextCommand
		// reactivates the object if another command is waiting.
		this.gameObject.SetActive (false);
		m_Shooting = false;
		
		// Only an intermediate; its pixels already live in thumbTexture.
		GameObject.Destroy(screenShot);
		screenShot = null;
		
		// Must come last, because starting the next command overwrites m_CropRect and m_FileName.
		NextCommand ();
	}

	private string GetFileNameForTexture(string textureName)
	{
		// The path Remove deletes when removeFromLocal is true.
		return Application.persistentDataPath + "/Thumb/" + textureName + ".png";
	}
}
