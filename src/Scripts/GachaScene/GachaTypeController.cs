/*
 * Builds a horizontal row of gacha cabinets from chassis data, lets the player swipe or step
 * between them, and starts a draw on the centered one. Init requests one bundle per chassis entry,
 * then Update retries LoadingChassis each frame until every requested bundle is ready; it builds
 * the cabinets, drops unusable ones, spaces the rest 450 units apart and registers them with
 * m_Center. Centering callbacks call Set, which records m_ChassisID, and Update then fills title,
 * banner and buttons for it. A price tap leads through capacity checks and a confirm popup to
 * RequestGachaResult.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Beltelio;
using Beltelio.Data;
using Solnelix;
using Solnelix.Models;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using LitJson;

// スクロールビューを横方向に初期化し、チャシス・ドラッグ操作ビューを初期化
// ぶっちゃけ「ガチャモードから入ったときはじめ表示される箱を置くコントローラー」

public class GachaTypeController : MonoBehaviour
{

	// ***Unityからの入力1つめ***
	// コンストラクタから入力したかったけど、
	// インスペクタで作らないと、引数がうんぬんとかちゃんと動かなかったのでここで受け取ります
	const int CHASISS_XSIZE = 450;


	/// <summary>
	/// Passed to every cabinet's Init in CreateChasiss.
	/// </summary>
	[SerializeField]
	GachaEffectController m_EffectCtrl;
	/// <summary>
	/// Receives the selected cabinet, option, discount flag and the flattened reward list after a
	/// draw succeeds.
	/// </summary>
	[SerializeField]
	GachaResultController m_ResultCtrl;
	/// <summary>
	/// Its mChildren is rebuilt in LoadingChassis, and its onCenter and onFinished events drive
	/// OnCenterItem and OnCenterFinish while this component is enabled.
	/// </summary>
	[SerializeField]
	UICenterOnChildExt m_Center;
	[SerializeField]
	UIScrollView m_ScrollView;
	/// <summary>
	/// Shown while Set steps toward a start cabinet, and hidden when that cabinet is reached.
	/// </summary>
	[SerializeField]
	GameObject m_Mask;
	[SerializeField]
	GameObject m_UI;
	[SerializeField]
	GameObject m_LeftArrowBtn;
	[SerializeField]
	GameObject m_RightArrowBtn;
	[SerializeField]
	protected GachaItemPagerController m_PagerController;
	[SerializeField]
	GachaButtonSet m_ButtonSet;
	[SerializeField]
	GachaConfirmPopupController m_ConfirmPopupCtrl;
	[SerializeField]
	GachaMaxPopupController m_MaxPopupCtrl;
	/// <summary>
	/// Raised by 300 on the y axis when a cabinet is zoomed in for a draw.
	/// </summary>
	[SerializeField]
	Transform m_TopGrpTrans;
	[SerializeField]
	UILabel m_Title;
	[SerializeField]
	UITexture m_Banner;
	[SerializeField]
	UILabel m_Text;
	[SerializeField]
	GameObject m_PercentBtn;
	/// <summary>
	/// Instantiated in CreateChasiss whenever a bundle or its object is missing, so m_Items keeps
	/// one entry per chassis entry until the cleanup pass.
	/// </summary>
	[SerializeField]
	GameObject m_EmptyGachaChassisPrefab;	//中身がからのチャシスをいれとく


	// ***メンバ変数*** //
	// ＞文法が分からないので 何がメンバ変数かは「_」で見分ける

	// 箱の生成したときの中身
	List<GachaTypeItemController>	m_Items;
	int		m_ChassisID;	//センターの番号を管理してるメンバ変数
	/// <summary>
	/// Set compares this value against each item's Chassis_Id, and -1 means no target.
	/// </summary>
	int		m_StartID = -1;		//flg、表示から始まるとき、すでに筐体の位置を設定しているので、しないように
	GachaTypeItemController m_SelectedItem;
	/// <summary>
	/// These two are captured by OnPriceButtonTap or ReGacha and read again inside the draw
	/// callbacks and GachaGetErr.
	/// </summary>
	Solnelix.Models.GachaOptionData m_SelectedGachaOptionData;
	int m_SelectedIsDiscount;
	/// <summary>
	/// Has one slot per m_ChassisData entry, with null where no prefab name exists or no request
	/// handle came back.
	/// </summary>
	List<SLoadObj> m_GachaChassisLoader;		//全筐体アセットを引っ張ってくるデータ

	// ***publicな変数
	[HideInInspector] public bool IsLoaded;		// ロードが完了しているかどうかのフラグ
	/// <summary>
	/// Update retries ChangeTitleAndBanner while this is false; UINot sets it true to suppress
	/// redraws until Set clears it.
	/// </summary>
	bool m_IsTextureSet;



	//ガチャチャシスデータだけ、ここに持ってくる
	List<GachaChassisData>			m_ChassisData;
	//もう一度ガチャる時にたまたま持っておきたい変数
	bool							IsReGacha;
	/// <summary>
	/// Set by Focus when an option is given, so LoadingChassis runs ReGacha instead of enabling
	/// scrolling.
	/// </summary>
	ZendeTra.GachaReChassisOptionData			m_ReGachaData;

	/// <summary>
	/// Once set, Err shows no second popup and Update stops retrying LoadingChassis.
	/// </summary>
	bool							IsErrPopup;


	// ***メソッド*** //
	public void Init(List<GachaChassisData> a_ChassisData)
	{

		// Scrolling stays off until LoadingChassis finishes, so the row cannot be dragged
		// half-built.
		m_ScrollView.enabled = false;
		UISetActive(false);
		m_PercentBtn.SetActive(false);
		m_Title.gameObject.SetActive(false);
		m_Banner.gameObject.SetActive(false);
		m_Items = new List<GachaTypeItemController>();

		m_ChassisData = a_ChassisData;

		m_ChassisID = 0;

		// This first attempt passes false, so an empty result shows no popup here; Update then
		// retries with true, and that call raises the error.
		Load();
		LoadingChassis(false);

		// フラグをおろす
		IsErrPopup = false;

		// ドラッグが始まったらUIを隠す
		m_ScrollView.onDragStarted = OnDragStarted;

	}

	void Load()
	{
		// フラグをおろす
		IsLoaded = false;

		// 底面を生成していく
		m_GachaChassisLoader = new List<SLoadObj>();
		// Every entry gets a slot, even a null one, so loader index i always matches chassis index
		// i.
		for(int index = 0; index < m_ChassisData.Count; ++index)
		{
			if(m_ChassisData[index].AssetPrefabName == null)
			{
				m_GachaChassisLoader.Add(null);
				continue;
			}
			
			string resStr = "GachaChassis/" + m_ChassisData[index].AssetPrefabName;
			// The returned handle is polled later through isLoaded in LoadingChassis.
			SLoadObj res = ResourceManager.Instance.LoadRequestStr( resStr, string.Empty, EResDataType.ASSET_BUNDLE, false );

			if (res != null)
			{

				m_GachaChassisLoader.Add(res);

			}
			else
			{
				m_GachaChassisLoader.Add(null);
			}
		}
	}

	public void LoadingChassis(bool a_isPopup)
	{
		// Null slots are skipped, and the method returns at the first bundle still loading, so
		// nothing is built until all are ready and the call can repeat each frame.
		int chassisCount = 0;
		Debug.Log("筐体ロード開始");
		if(m_GachaChassisLoader != null)
		{
			for(int index = 0; index < m_GachaChassisLoader.Count; ++index)
			{

				if (m_GachaChassisLoader[index] == null)
				{
					continue;
				}

				++chassisCount;

				if (!m_GachaChassisLoader[index].isLoaded)
				{
					Debug.Log(index + "番の筐体読み込み中");
					return;
				}
			}
		}

		// Zero means no bundle was requested at all, for example when every AssetPrefabName is
		// null.
		if(chassisCount == 0)
		{
			Debug.Log("筐体プレハブがなかった");

			// エラー
			if(a_isPopup)
				Err();
			return;
		}

		// ロードが終われば、筐体を生成していく
		for(int index = 0; index < m_GachaChassisLoader.Count; ++index)
		{
			// Null slots also get an item (the empty prefab), so here m_Items[i] still pairs with
			// m_ChassisData[i].
			CreateChasiss(index, m_GachaChassisLoader[index]);
		}

		// 一旦、筐体をアクティブを落とし
		for(int i = 0; i < m_Items.Count; ++i)
		{
			if(m_Items[i] == null)
				continue;
			m_Items[i].gameObject.SetActive(false);
		}

		// 再度アクティブにして処理をかませる
		for(int i = 0; i < m_Items.Count; ++i)
		{
			if(m_Items[i] == null)
				continue;

			// Placeholders stay inactive, which makes IsItem reject them in the cleanup pass.
			if (m_Items[i].m_IsEmpty)
			{
				continue;
			}

			// 筐体の情報をセットして
			if(m_Items[i].SetChassisData(m_ChassisData[i]))

				// アクティブへ
				m_Items[i].gameObject.SetActive (true);
			else
				continue;
		}

		// 　筐体の情報を入れられなかったやつを消す。
		for(int i = m_Items.Count-1; i >= 0; --i)
		{
			// The loop runs backward so a removal never shifts an index still to be visited, and
			// IsItem(i) still sees the right element.
			if(m_Items[i] == null)
			{
				m_Items.Remove(null);
				continue;
			}

			if(!IsItem(i))
			{
				GachaTypeItemController target = m_Items[i];
				m_Items.Remove(target);
				NGUITools.Destroy(target.gameObject);
				continue;
			}else{
				// One pager page is added for each cabinet that is kept.
				m_PagerController.AddPage();
			}
		}
		// Holds only the surviving cabinets, so center indices equal positions in m_Items.
		m_Center.mChildren = new Transform[m_Items.Count];

		// 筐体の位置を移動しとく
		for(int i = 0; i < m_Items.Count; ++i)
		{
			// Survivors are re-spaced compactly; if entries 0, 2 and 3 survive, they move to x =
			// 0, 450 and 900 with Index 0, 1 and 2.
			m_Items[i].gameObject.transform.localPosition = new Vector3(CHASISS_XSIZE*i, -260, 0);
			m_Items[i].Index = i;
			m_Center.mChildren[i] = m_Items[i].gameObject.transform;
		}
		m_PagerController.RePosition();

		Debug.Log("有効な筐体数" + m_Items.Count);
		if(m_Items.Count == 0)
		{
			Debug.Log("ガチャオプションがなかった");
			if(a_isPopup)
				Err();
			return;
		}

		Debug.Log("全筐体設定完了");

		// もういらないので開放
		for(int i = 0; i < m_ChassisData.Count; ++i)
		{
			// The chassis list is emptied and dropped here; later code reads chassis data only
			// through each item's m_ChassisData.
			m_ChassisData[i] = null;
		}
		m_ChassisData.Clear();
		m_ChassisData = null;

		// そして、先頭に移動しておく
		Debug.Log("LoadingChassis移動"+m_ChassisID+"を"+0+"へ変更");
		// m_ChassisID is still 0 from Init at this point, so the row centers on its first cabinet.
		m_Center.CenterOn(m_ChassisID);

		// フラグをたてて処理を終了する
		IsLoaded = true;

		if (IsReGacha)
		{
			// ReGacha leaves scrolling disabled, because the cabinet is fixed in place for the
			// repeat draw.
			ReGacha();
		}
		else
		{
			// データのセットが終わり次第、スクロールビューを有効に
			m_ScrollView.enabled = true;
		}
	}

	// データから直接、表示する場所を選ぶ
	public void SetItemByList(int a_index)
	{
		// 表示したい筐体を設定し
		m_StartID = a_index;

		// The current center is passed in, and Set then steps cabinet by cabinet until it reaches
		// m_StartID.
		Set(m_Center.CurrentCenterIndex);
	}

	void Err()
	{
		// This guard limits the prompt to one; the flag is cleared only by Init.
		if(IsErrPopup)
			return;

		IsErrPopup = true;

		GlobalUIController.Instance.HideBottomGroup(true);
		GlobalUIController.Instance.Show (false);

		// Confirming clears the shared textures, runs a GC pass and navigates to the top scene.
		PopUp.CreateCommonPrompt("ガチャ準備中",
		                         "現在、引けるガチャがありません。\nタイトルへ戻ります。",
		                         () =>
		                         {
			SoundManager.Instance.PlaySE ("Sound/SE/se_btn_tap2");
			ShareTexture.Instance.Clean();
			System.GC.Collect();
			NavigationHelper.Instance.Navigate (typeof(ZendeTra.TopSceneController));
		}, null);
	}

	public void CreateChasiss( int a_index,SLoadObj a_Load)
	{


		// 生成
		GameObject chasissObj = null;
		// A null handle or a null loaded object falls through to the empty prefab.
		if (a_Load != null)
		{
			GameObject load = (GameObject)a_Load.obj;
			if (null != load)
			{
				chasissObj = NGUITools.AddChild(m_ScrollView.gameObject ,load);
			}
		}

		// ダミー
		if (null == chasissObj)
		{
			Debug.Log(a_index + "はダミー");
			chasissObj = NGUITools.AddChild(m_ScrollView.gameObject ,m_EmptyGachaChassisPrefab);
		}

		// 絶対位置を調整
		chasissObj.transform.localPosition = new Vector3(CHASISS_XSIZE*a_index, -260, 0);

		// 筐体コンポーネント
		GachaTypeItemController item = chasissObj.GetComponent<GachaTypeItemController>();
		// Items are appended in call order, so callers must create them in index order to keep
		// positions aligned.
		item.Init(a_index, m_EffectCtrl, IsReGacha);

		m_Items.Add(item);

		// Both the cabinet prefabs and the empty prefab must carry GachaTypeItemController and
		// UIDragScrollView, because their results are used without a null check.
		UIDragScrollView ds = chasissObj.GetComponent<UIDragScrollView>();
		ds.scrollView = m_ScrollView;
	}



	void Update()
	{
		// Until Init has run Load there is nothing to poll.
		if (m_GachaChassisLoader == null)
		{
			return;
		}

		if (!IsLoaded)
		{
			Debug.Log("筐体の生成中");
			if(!IsErrPopup)
			{
				// Here an empty result raises the error popup, and the flag set by Err stops
				// further retries.
				LoadingChassis(true);
			}
			// すべてを生成するまでは、しない
			return;
		}

		// Runs every frame until the banner for the centered cabinet is set.
		if(IsItem(m_ChassisID) && !m_IsTextureSet)
		{
			// 看板とタイトルを更新
			ChangeTitleAndBanner();
		}

	}

	public void Focus(ZendeTra.GachaReChassisOptionData a_GachaData)
	{
		Debug.Log("Focusが呼ばれた");
		// An option means a repeat draw to run after loading, and no option means returning to the
		// cabinet given by ChassisId.
		if (a_GachaData.GachaOptionData != null)
		{
			Debug.Log("もう一回ガチャる");
			IsReGacha = true;
			m_ReGachaData = a_GachaData;
			ZendeTra.GachaSceneController.Instance.SetBackFlg(false);
		}
		else
		{
			Debug.Log("前のガチャに戻る");
			ZendeTra.GachaSceneController.Instance.SetBackFlg(true);
			m_StartID = a_GachaData.ChassisId;
		}
	}


	void UISetActive(bool a_flg)
	{
		m_ButtonSet.Set_ButtonEnabled(a_flg);
		// Rookie players never see m_UI, whatever the flag is.
		if (!ZendeTra.GachaSceneController.Instance.m_IsRookie)
		{
			m_UI.SetActive(a_flg);
		}
		else
		{
			m_UI.SetActive(false);
		}
		
		// Both arrows reset first, then each is shown only if a valid cabinet exists on that side;
		// with m_ChassisID 0 and a valid item 1, only the right arrow appears.
		m_LeftArrowBtn.SetActive(false);
		m_RightArrowBtn.SetActive(false);

		// フラッグからTrueの場合。
		if(a_flg)
		{
			// 右矢印
			for(int i = m_ChassisID + 1; i < m_Items.Count; ++i)
			{
				if(IsItem(i))
				{
					m_RightArrowBtn.SetActive(true);
					break;
				}
			}

			// 左矢印
			for(int i = m_ChassisID - 1; i >= 0; --i)
			{
				if(IsItem(i))
				{
					m_LeftArrowBtn.SetActive(true);
					break;
				}
			}

			if (!ZendeTra.GachaSceneController.Instance.m_IsRookie)
			{
				m_UI.SetActive(true);
			}
		}
	}

	void ReGacha()
	{

		// 内部データ初期化
		m_ChassisID = 0;
		// The repeat draw always uses the first cabinet, so m_ChassisID is reset to 0 to match it.
		m_SelectedItem = m_Items[0];
		m_SelectedGachaOptionData = m_ReGachaData.GachaOptionData;
		m_SelectedIsDiscount = m_ReGachaData.IsDiscount;

		UISetActive(false);
		m_ScrollView.enabled = false;

		// チャシスの位置が違う場合が多いので、原点へ移動させる。
		m_Items[0].gameObject.SetActive(false);
		// Reparenting to this transform detaches the cabinet from the scroll offset; x is then
		// zeroed and y kept.
		m_Items[0].transform.parent = transform;
		m_Items[0].transform.localPosition = new Vector3(0, m_Items[0].transform.localPosition.y, 0);
		m_Items[0].gameObject.SetActive(true);
		
		// 筐体が大きく映し出される
		transform.localScale = Vector3.one*1.2F;
		m_TopGrpTrans.localPosition = m_TopGrpTrans.localPosition + new Vector3(0,300,0);
		
		// ガチャを回しに行く、結果も表示される
		RequestGachaResult(m_SelectedGachaOptionData, m_SelectedIsDiscount, (itemsGet) =>
		                   {
			UISetActive(false);
			m_ResultCtrl.SetResult(m_SelectedItem, m_SelectedGachaOptionData, m_SelectedIsDiscount, itemsGet);
			m_Items[m_ChassisID].SetReady();
		});
	}

	void OnPopupConfirm()
	{
		// 戻れるようにする
		if(GlobalUIController.Instance != null)
		{
			// The back flag is cleared so the player cannot leave while the draw request is
			// running.
			GlobalUIController.Instance.HideBottomGroup(false);
			ZendeTra.GachaSceneController.Instance.SetBackFlg(false);
		}

		Debug.Log("筐体" + m_SelectedItem.m_ChassisData.ChassisType_Id + "のガチャ" + m_SelectedGachaOptionData.Id + "を回す");
		// ガチャを回しに行く結果表示
		RequestGachaResult(m_SelectedGachaOptionData, m_SelectedIsDiscount, (itemsGet) =>
		                   {
			Debug.Log("筐体" + m_SelectedItem.m_ChassisData.ChassisType_Id + "のガチャ" + m_SelectedGachaOptionData.Id + "を回した");
			m_ResultCtrl.SetResult
				(
					m_SelectedItem,
					m_SelectedGachaOptionData,
					m_SelectedIsDiscount,
					itemsGet);
			ChasissGachaOnSet();
		});

	}

	void RequestGachaResult(Solnelix.Models.GachaOptionData optionData, int a_IsDiscount, System.Action<List<Reward>> callback)
	{
		// A null option returns without a callback or an error popup.
		if (optionData == null)
			return;
		
		Debug.Log("筐体" + m_SelectedItem.m_ChassisData.ChassisType_Id + "のガチャ" + optionData.Id + "を" + optionData.CurrentPossibleDrawCount(a_IsDiscount) + "回引きたい");
		
		
		// もしかしたら、有効期限が切れているかもしれない。
		if (!optionData.WithinTimeWindow)
		{
			GachaGetErr();
			return;
		}
		
		// The request runs asynchronously, and only the OnCompleted handler consumes its result.
		GachaModel.Instance.GachaMaxAsync(optionData, a_IsDiscount).ContinueWith(gacha =>
		                                                                         {
		}).OnCompleted(gacha =>
		               {
			if(gacha == null)
			{
				GachaGetErr();
				return;
			}
			if(gacha.Result == null)
			{
				GachaGetErr();
				return;
			}


			// Rewards from all results are flattened in order; two results holding 5 and 1 rewards
			// give a list of 6.
			List<Reward> rewards = new List<Reward>();
			for(int i = 0; i < gacha.Result.Length; i++){
				
				Reward[] reward = gacha.Result[i].Rewards;
				for(int j = 0; j < reward.Length; j++){
					
					rewards.Add(reward[j]);
				}
			}
			
			// An empty reward list is treated as a failed draw, not as a zero-item result.
			if(rewards.Count > 0)
			{
				callback(rewards);
			}
			else
			{
				GachaGetErr();
			}
		});
		
	}

	void ChasissGachaOnSet()
	{
		m_ScrollView.enabled = false;
		// The centering component is disabled so it does not pull the row back after the manual
		// repositioning.
		m_Center.enabled = false;
		// 元居た位置から原点へ移動
		m_Center.gameObject.transform.localPosition = new Vector3(-450*m_SelectedItem.Index, 0, 0);

		// 自分以外に表示されているものは非表示
		for(int i = 0; i < m_Items.Count; ++i)
		{
			// Index equals the list position after the compaction in LoadingChassis, so this picks
			// the selected cabinet.
			if(i == m_SelectedItem.Index)
			{
				m_Items[i].SetReady();		// エフェクト
				m_Items[i].gameObject.SetActive(false);
				m_Items[i].transform.parent = transform;
				m_Items[i].gameObject.SetActive(true);

				// 全体を少し拡大
				HOTween.To(transform, 0.3F, new TweenParms().Prop("localScale",Vector3.one*1.2F)
				           .Ease(Holoville.HOTween.EaseType.Linear));

			}else{
				m_Items[i].Hide();
			}
		}

		Vector3 pos = m_TopGrpTrans.localPosition;
		pos.y += 300;
		HOTween.To(m_TopGrpTrans, 0.3F, new TweenParms().Prop("localPosition",pos));
	}



	bool IsItem(int a_index)
	{
		// An index is rejected when it is out of range, null, without chassis data, without
		// options, inactive or a placeholder.
		if(a_index < 0)
			return false;

		if(a_index >= m_Items.Count && m_Items.Count >= 1)
			return false;
		
		if(m_Items[a_index] == null)
			return false;
		
		if( m_Items[a_index].m_ChassisData == null)
			return false;

		if(m_Items[a_index].m_OptionData.Count == 0)
			return false;

		return m_Items[a_index].gameObject.activeSelf && !m_Items[a_index].m_IsEmpty;
	}

	void OnCenterItem(GameObject obj)
	{
		// スクロールビューを止める
		m_ScrollView.enabled = false;

		Debug.Log("中央に来た？");
		if(!IsLoaded)
			return;

		// 筐体のデータがない場合は元の位置へ
		GachaTypeItemController item = obj.GetComponent<GachaTypeItemController>();
		if(item == null)
		{
			m_Center.CenterOn(m_ChassisID);
			return;
		}

		Debug.Log("OnCenterItem移動" + m_ChassisID + "を" + item.Index + "へ変更");
		// Only the pager is updated here; selection and UI changes wait for OnCenterFinish.
		m_PagerController.SetPager(item.Index);
	}

	public bool IsDragging()
	{
		return m_ScrollView.isDragging;
	}

	// 初期化と片づけ
	void OnEnable()
	{
		// Each subscription here is removed in OnDisable, so re-enabling does not add duplicate
		// handlers.
		m_Center.onCenter += OnCenterItem;
		m_Center.onFinished += OnCenterFinish;
	}
	
	void OnDisable()
	{
		m_Center.onCenter -= OnCenterItem;
		m_Center.onFinished -= OnCenterFinish;
	}
	
	void OnCenterFinish()
	{
		Debug.Log("中央に来た");
		if(!IsLoaded)
			return;

		// No sound plays while auto-stepping toward m_StartID.
		if(m_StartID == -1)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap2");
		}

		// どこで始まるかを探す
		Set(m_Center.CurrentCenterIndex);

		// すべて終わったから、スクロールビューを有効に
		m_ScrollView.enabled = true;
	}

	void OnDragStarted()
	{
		Debug.Log("スクロールが始まった");
		UINot();
	}

	public void NextType()
	{
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_select");
		}

		NoSENextType();
	}


	void NoSENextType()
	{
		UINot();
		m_ScrollView.enabled = false;
		m_ScrollView.enabled = true;
		m_Center.Next();
	}


	public void PrevType()
	{
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_select");
		}
		
		UINot();
		m_ScrollView.enabled = false;
		m_ScrollView.enabled = true;
		m_Center.Prev();
	}

	// Index を受け取った時に、値の範囲について安全性を向上
	// 中央に来た場合	OnCenterFinish
	void Set(int a_index)
	{
		Debug.Log("移動");
		// The index is clamped into the item range; with 3 items, 5 becomes 2 and -1 becomes 0.
		int index = a_index;
		if(index < 0)
			index = 0;
		if(index >= m_Items.Count && m_Items.Count >= 1)
			index = m_Items.Count - 1;

		Debug.Log("移動" + m_ChassisID + "を" + a_index + "へ変更したかったけど" + index);
		m_PagerController.SetPager(index);
		// 確認
		Debug.Log("この筐体は" + m_Items[index].Index + "筐体タイプ" + m_Items[index].m_ChassisData.ChassisType_Id
		          + " data " + m_Items[index].m_ChassisData.ChassisType_Id
		          + " option " + m_Items[index].m_OptionData[0].ChassisType_Id
		          + "ガチャ数" + m_Items[index].m_OptionData.Count);




		// ランキングから来た時
		if (m_StartID != -1)
		{
			// The lookup matches Chassis_Id, not the list position.
			GachaTypeItemController item = m_Items.Find(g => g.m_ChassisData.Chassis_Id == m_StartID);
			m_Mask.SetActive(true);
			// If no cabinet matches, the move is handled as a normal landing and the target is
			// cleared.
			if (item == null)
			{
				m_ChassisID = index;
				UINot();
				m_IsTextureSet = false;
				m_StartID = -1;
				return;
			}

			// 目的の筐体に着いたら終了
			if (index == item.Index)
			{
				m_ChassisID = index;
				UINot();
				m_IsTextureSet = false;

				m_StartID = -1;
				m_Mask.SetActive(false);
			}
			else
			{
				// Moves one cabinet further right; the next OnCenterFinish calls Set again, so the
				// row steps right until the target is centered.
				NoSENextType();
			}
		}
		else if (!IsReGacha)
		{
			// 普通はここにくる
			m_ChassisID = index;
			UINot();
			m_IsTextureSet = false;
		}
		else
		{
			// During a repeat draw only the loading overlay is hidden, and m_ChassisID stays 0.
			LoadingController.Instance.HideBigLoading();
		}
	}

	public void OnPercentBtnTap()
	{
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");
		}

		Debug.Log(m_Center.CurrentCenterIndex + "のオプションは" + m_Items[m_Center.CurrentCenterIndex].m_OptionData.Count);

		// The odds popup shows only the first option of the centered cabinet.
		if (m_Items[m_Center.CurrentCenterIndex].m_OptionData.Count > 0)
		{
			PopUp.CreatePercentPopup(m_Items[m_Center.CurrentCenterIndex].m_OptionData[0]);
		}
	}

	void OnPopupClose()
	{
		m_ScrollView.enabled = true;
		UISetActive(true);
	}

	void GachaGetErr()
	{
		Debug.Log("筐体" + m_SelectedItem.m_ChassisData.ChassisType_Id + "のガチャ" + m_SelectedGachaOptionData.Id + "を回せなかった");
		// 戻るボタンを有効に
		StartCoroutine(GlobalUIShow());
		OnPopupClose();

		PopUp.CreateCommonPrompt("ガチャに失敗しました",
		                         "有効期限が過ぎている可能性があります。",
		                         () =>
		                         {
			SoundManager.Instance.PlaySE ("Sound/SE/se_btn_tap2");
			ShareTexture.Instance.Clean();
			System.GC.Collect();
			NavigationHelper.Instance.Navigate (typeof(ZendeTra.TopSceneController), null, null, 0.5f);
		}, null);
	}

	IEnumerator GlobalUIShow()
	{
		if(GlobalUIController.Instance != null)
		{
			yield return new WaitForSeconds(0.4F);
			GlobalUIController.Instance.ShowBottomGroup(false);
			ZendeTra.GachaSceneController.Instance.SetBackFlg(true);
		}
	}


	// 価格ボタンが押された時
	public void OnPriceButtonTap(GachaTypeItemController a_Item, Solnelix.Models.GachaOptionData a_GachaOptionData, int a_IsDiscount)
	{
		// すべてのチャシスをタッチ可能に
		foreach(var button in m_Items)
		{
			// This makes every cabinet touchable again.
			button.Touchable = true;
		}

		m_ScrollView.enabled = false;
		
		m_SelectedItem = a_Item;
		m_SelectedGachaOptionData = a_GachaOptionData;
		m_SelectedIsDiscount = a_IsDiscount;

		int[] num = { };
		// Each call returns {current count, capacity}.
		num = Get_NumAndMax(Solnelix.Models.GameItemType.Equipment);
		int[] num2 = { };
		num2 = Get_NumAndMax(Solnelix.Models.GameItemType.RoomItem);
		
		// The full-inventory popup applies only when the cabinet hands out that item type; holding
		// 100 of 100 equipment blocks equipment cabinets alone.
		if(num[0] >= num[1] && m_SelectedItem.m_ChassisData.GetItemType == (int)GameItemType.Equipment)
		{
			m_MaxPopupCtrl.CreateClosetFullPopup(m_SelectedItem,
												 GameItemType.Equipment,
				                                 num[0], num[1],
			                                     () =>
			                                     {
				m_ScrollView.enabled = true;
				
			});
		}
		else if (num2[0] >= num2[1] && m_SelectedItem.m_ChassisData.GetItemType == (int)GameItemType.RoomItem)
		{
			m_MaxPopupCtrl.CreateClosetFullPopup(m_SelectedItem,
				                                 GameItemType.RoomItem,
			                                     num2[0], num2[1],
			                                     () =>
			                                     {
				m_ScrollView.enabled = true;
				
			});
		}
		else
		{
			// Confirming runs OnPopupConfirm and closing runs OnPopupClose.
			UISetActive(false);
			m_ConfirmPopupCtrl.CreatePopup(m_SelectedItem, m_SelectedGachaOptionData, m_SelectedIsDiscount, OnPopupConfirm, OnPopupClose);
		}
	}

	public static int[] Get_NumAndMax(Solnelix.Models.GameItemType a_ItemType)
	{
		// Item types other than Equipment and RoomItem return {0, 0}.
		int num = 0;
		int max = 0;

		if(a_ItemType == GameItemType.Equipment)
		{
			num = SystemManager.Instance.CurrentProfile.Equipments.Count();
			max = SystemManager.Instance.CurrentProfile.BasicInfo.EquipmentCapacity;
		}
		else if(a_ItemType == GameItemType.RoomItem)
		{
			num = ZendeTra.GachaSceneController.Instance.m_MyFurnitre.Count;
			max = SystemManager.Instance.CurrentProfile.BasicInfo.FurnitureCapacity;
		}
		Debug.Log(ItemTypeData.GetItemData((int)a_ItemType).name + "上限" + max + "中" + num);
		return new int[]{num, max};
	}

	void UINot()
	{
		// Setting the flag to true stops Update from redrawing the banner until Set clears it for
		// the new center.
		m_IsTextureSet = true;
		UISetActive(false);
		m_Title.gameObject.SetActive(false);
		m_Banner.gameObject.SetActive(false);
		m_Text.gameObject.SetActive(false);
		m_PercentBtn.SetActive(false);
	}

	void ChangeTitleAndBanner()
	{
		// Nothing is drawn until the recorded cabinet is the one actually centered.
		if(m_ChassisID != m_Center.CurrentCenterIndex)
		{
			// 別のやつだったら戻る
			UINot();
			return;
		}

		Debug.Log("上看板の画像更新しそこなった場合,画像更新");

		// 画像制作
		Debug.Log(m_ChassisID + "番の筐体の看板データ読み込み");

		if(!IsItem(m_ChassisID))
		{
			UINot();
			return;
		}

		// On false the flag stays unset, so Update tries again next frame.
		m_IsTextureSet = m_Items[m_ChassisID].SetSignboard(m_Banner);

		if(!m_IsTextureSet || IsReGacha)
		{
			m_Title.gameObject.SetActive(false);
			m_Banner.gameObject.SetActive(false);
		}
		else
		{

			m_Title.gameObject.SetActive(true);
			m_Banner.gameObject.SetActive(true);
			m_Text.gameObject.SetActive(true);
			LoadingController.Instance.HideBigLoading();
			m_Title.text = m_Items[m_ChassisID].m_ChassisData.AssetTitleName;
			m_Text.text = GameDb.From<GachaGroupData>().Get(m_Items[m_ChassisID].m_ChassisData.ChassisType_Id).Description;
			m_ButtonSet.Set_ButtonEnabled(true);
			m_ButtonSet.Set_Chassis(m_Items[m_ChassisID], OnPriceButtonTap);
			// The odds button is shown only when the first option costs Diamond.
			m_PercentBtn.SetActive(m_Items[m_ChassisID].m_OptionData[0].CostType == GameItemType.Diamond);

			// 矢印とページャーを一旦非表示
			m_LeftArrowBtn.SetActive(false);
			m_RightArrowBtn.SetActive(false);
			m_PagerController.gameObject.SetActive(false);
			
			m_UI.SetActive(false);

			// 前後に筐体がある場合だけ矢印とページャーを表示
			for(int i = m_ChassisID + 1; i < m_Items.Count; ++i)
			{
				if(IsItem(i))
				{
					m_RightArrowBtn.SetActive(true);
					m_PagerController.gameObject.SetActive(true);
					break;
				}
			}
			for(int i = m_ChassisID - 1; i >= 0; --i)
			{
				if(IsItem(i))
				{
					m_LeftArrowBtn.SetActive(true);
					m_PagerController.gameObject.SetActive(true);
					break;
				}
			}

			if (!ZendeTra.GachaSceneController.Instance.m_IsRookie)
			{
				m_UI.SetActive(true);
			}

			// Snaps the row if it has drifted more than 25 units; for m_ChassisID 2 the expected x
			// is -900, and anything from -925 to -875 is accepted.
			if(m_Center.gameObject.transform.localPosition.x < -450*m_ChassisID - 25
			  || m_Center.gameObject.transform.localPosition.x > -450*m_ChassisID + 25)
			{
				m_Center.enabled = false;
				m_Center.gameObject.transform.localPosition = new Vector3(-450*m_ChassisID, 0, 0);
				m_Center.enabled = true;
			}

		}
	}

	// 看板をおした時にTextureを拡大して表示したい。
	public void OnBanner()
	{
		// 読み込み時、空の場合
		if(m_Items[m_ChassisID] == null)
			return;

		// An unset banner means there is no texture to enlarge yet.
		if(!m_IsTextureSet)
			return;

		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap");
		}

		// The popup still opens with a null texture when the cabinet has no picture loader.
		Texture2D tex = null;
		if(m_Items[m_ChassisID].m_PictureLoader != null)
		{
			tex = m_Items[m_ChassisID].m_PictureLoader.getTexture2D();
		}

		Debug.Log(m_Items[m_ChassisID].m_ChassisData.Caption + m_Items[m_ChassisID].m_ChassisData.AssetPictureName);
		// ポップアップを作る
		PopUp.CreateBannerPopup(m_Items[m_ChassisID].m_ChassisData.AssetTitleName,
			m_Items[m_ChassisID].m_ChassisData.Caption,
		    tex);

	}


	void Awake()
	{

	}

	/// <summary>
	/// The banner reference is cleared when this component is destroyed.
	/// </summary>
	void OnDestroy()
	{
		// 看板解放
		m_Banner.mainTexture = null;
	}
}
