/*
 * Drives one tile of a drag-and-swap minigame, using HOTween for all its animation. Press scales
 * the tile up, dragging makes it follow the pointer, and a raycast under the pointer highlights at
 * most one other Hand-type tile as the swap target; the list controller is told about the drop
 * through OnDragEnded. Init must run first because every other method uses the Transform, collider
 * and manager it caches, and SetData must run before input arrives since each input handler reads
 * Data.Type. River-type tiles ignore press and drag. The remaining public methods are animation
 * entry points, some of which hand the tile back to the manager when they finish.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

/// <summary>文字１つ分のコントローラ</summary>
public class FireLetterController : MonoBehaviour
{
    /// <summary>
    /// Built with the two-argument constructor, so z is 0; tweening localScale to either of these
    /// also drives z to 0, whereas Vector3.one and the possession scale keep z at 1.
    /// </summary>
    private static Vector3 IDLE_SCALE = new Vector3(0.9f, 0.9f);
    private static Vector3 FOCUS_SCALE = new Vector3(1.3f, 1.3f);

	[SerializeField] private UILabel m_Label;
	[SerializeField] private UISprite m_Background;
	[SerializeField] private UISprite m_Effect;
	/// <summary>
	/// Sprite names filled by SetSpriteName; they stay null until SetData or Exchange runs, and
	/// keep their previous values for an image type the switch does not list.
	/// </summary>
	private string NORMAL_MODE;
	private string HIGHLIGHT_MODE;
	
	/// <summary>
	/// SetDepth puts the effect one below and the label one above the given depth, so the base
	/// gives 230/231/232 and a dragged tile at 236 draws over every resting tile.
	/// </summary>
	private const int DEPTH_POSSESSION = 71;
	private const int DEPTH_BASE = 231;

	private BoxCollider m_BoxCollider;
	private FireLetterListController m_Manager;
    /// <summary>
    /// The single tile currently highlighted as the swap target, or null when there is none.
    /// </summary>
    private FireLetterController m_LastDragOver;
    /// <summary>
    /// Set on press and cleared on release, drag end, CollSet, and when this tile itself receives
    /// DragOver or DragOut; OnDrag and OnDragStart do nothing while it is false.
    /// </summary>
    private bool DragFlg = false;

	/// <summary>文字情報</summary>
	public FireLetterData Data { get; private set; }
	/// <summary>Transform</summary>
	public Transform Transform { get; private set; }

	/// <summary>初期化</summary>
    public void Init(FireLetterListController manager)
	{
		Transform = transform;
		m_BoxCollider = GetComponent<BoxCollider>();
		m_Manager = manager;
        DragFlg = false;
		HideEffect();
	}

	private void OnPress(bool isPress)
	{
		if (Data.Type == FireLetterType.River) return;

		// Snapping to the idle scale first makes every press tween start from the same size,
		// whatever tween was running before.
		Transform.localScale = IDLE_SCALE;
		
		HOTween.To(Transform, 0.3f, new TweenParms()
			.Prop("localScale", isPress ? FOCUS_SCALE : IDLE_SCALE)
			.Ease(EaseType.EaseOutBack));
        if (isPress)
        {
            DragFlg = true;
        }
        else
        {
            DragFlg = false;
        }

        // Releasing clears any highlighted target so it does not stay lit after the finger lifts.
        if (!isPress && m_LastDragOver != null)
        {
            m_LastDragOver.DragOut();
            m_LastDragOver = null;
        }
	}
	
	private void OnDrag(Vector2 delta)
	{
		if (Data.Type == FireLetterType.River) return;
        if (!DragFlg) return;
		
		// 座標の補正
		Vector2 mousePos = UICamera.lastTouchPosition;
		Vector3 pos = UICamera.currentCamera.ScreenToWorldPoint(mousePos);
		Transform.position = pos;

        // 当たり判定
        RaycastHit[] hits = Physics.RaycastAll(UICamera.currentCamera.ScreenPointToRay(mousePos));
        // The highlight is dropped only when nothing at all is hit; hits that contain no Hand tile
        // leave the previous target highlighted.
        if (hits.Length == 0 && m_LastDragOver != null)
        {
            m_LastDragOver.DragOut();
            m_LastDragOver = null;
            return;
        }

        foreach (var hit in hits)
        {
            FireLetterController letter = hit.collider.GetComponent<FireLetterController>();
            if (letter == null || letter.Data.Type != FireLetterType.Hand) continue;

            // 自分自身は対象外
            if (letter == this) continue;

            // The first qualifying hit wins. Example: A is highlighted and the pointer moves onto
            // B, so A gets DragOut, B gets DragOver and B becomes the target; staying on A changes
            // nothing.
            if (m_LastDragOver == null)
            {
                letter.DragOver();
                m_LastDragOver = letter;
            }
            else if (letter != m_LastDragOver)
            {
                m_LastDragOver.DragOut();
                letter.DragOver();
                m_LastDragOver = letter;
            }
            break;
        }
	}
	
	private void OnDragStart()
	{
		if (Data.Type == FireLetterType.River) return;
        if (!DragFlg) return;

		// Raising the depth to DEPTH_BASE + 5 keeps the dragged tile drawn above the others while
		// it moves.
		m_LastDragOver = null;
		SetDepth(DEPTH_BASE + 5);
		HighlightMode();
		HideEffect();
	}
	
	private void OnDragEnd()
	{
		// There is no DragFlg check here, so the manager is notified even for a drag that
		// OnDragStart ignored.
		if (Data.Type == FireLetterType.River) return;

		SetDepth(DEPTH_BASE);
		NormalMode();
		HideEffect();
        m_Manager.OnDragEnded(this);
        DragFlg = false;
	}

    /// <summary>入れ替えできる</summary>
    public void DragOver()
    {
        if (Data.Type == FireLetterType.River) return;

        HighlightMode();
        ShowEffect();
        HOTween.To(Transform, 0.2f, new TweenParms()
            .Prop("localScale", FOCUS_SCALE)
            .Ease(EaseType.EaseOutQuad));
        // Clears the target tile's own flag, not the dragged tile's.
        DragFlg = false;
    }

    /// <summary>入れ替え可能範囲外に出た</summary>
    public void DragOut()
    {
        if (Data.Type == FireLetterType.River) return;

        NormalMode();
        HideEffect();
        // Returns to Vector3.one rather than IDLE_SCALE.
        HOTween.To(Transform, 0.2f, new TweenParms()
            .Prop("localScale", Vector3.one)
            .Ease(EaseType.EaseInQuad));
        DragFlg = false;
    }
	
	private void SetDepth(int depth)
	{
		m_Background.depth = depth;
		m_Effect.depth = depth - 1;
		m_Label.depth = depth + 1;
	}
	
	private void HighlightMode()
	{
		m_Background.spriteName = HIGHLIGHT_MODE;
		m_Background.MakePixelPerfect();
	}

	private void NormalMode()
	{
		m_Background.spriteName = NORMAL_MODE;
		m_Background.MakePixelPerfect();
	}

	private void HideEffect()
	{
		m_Effect.gameObject.SetActive(false);
	}

	private void ShowEffect()
	{
		m_Effect.gameObject.SetActive(true);
	}

	/// <summary>画像のスプライト切替</summary>
	private void SetSpriteName(FireLetterImageType imageType)
	{
		// Example: CARROT yields "obj_mf_carrot" for normal and "obj_mf_carrot_light" for
		// highlight.
		switch (imageType)
		{
		case FireLetterImageType.CABBAGE:
			NORMAL_MODE    = string.Format("obj_mf_{0}", "cabbage");
			HIGHLIGHT_MODE = string.Format("obj_mf_{0}_light", "cabbage");
			break;
		case FireLetterImageType.CARROT:
			NORMAL_MODE    = string.Format("obj_mf_{0}", "carrot");
			HIGHLIGHT_MODE = string.Format("obj_mf_{0}_light", "carrot");
			break;
		case FireLetterImageType.MEAT:
			NORMAL_MODE    = string.Format("obj_mf_{0}", "meat");
			HIGHLIGHT_MODE = string.Format("obj_mf_{0}_light", "meat");
			break;
		case FireLetterImageType.TOMATO:
			NORMAL_MODE    = string.Format("obj_mf_{0}", "tomato");
			HIGHLIGHT_MODE = string.Format("obj_mf_{0}_light", "tomato");
			break;
		case FireLetterImageType.TURNIP:
			NORMAL_MODE    = string.Format("obj_mf_{0}", "turnip");
			HIGHLIGHT_MODE = string.Format("obj_mf_{0}_light", "turnip");
			break;
		}
	}

	#region HOTweenを使ったPublic関数

	/// <summary>この文字を表示する</summary>
	/// <param name="delayTime">表示開始までの遅延時間</param>
	public void Show(float delayTime = 0f)
	{
		// Killing earlier tweens keeps pending scale or move tweens from fighting the pop-in; Hand
		// tiles grow to 1, all others to 0.9.
		HOTween.Kill(Transform);
		gameObject.SetActive(true);
		m_BoxCollider.enabled = true;
		Transform.localScale = Vector3.zero;
		Transform.localPosition = Data.Position;
		HOTween.To(Transform, 0.3f, new TweenParms()
			.Prop("localScale", Data.Type == FireLetterType.Hand ? Vector3.one : IDLE_SCALE)
			.Ease(EaseType.EaseOutBack)
			.Delay(delayTime));
	}

	/// <summary>文字を差し替える</summary>
	/// <param name="data">差し替える内容</param>
	public void Reset(FireLetterData data, float delayTime = 0f)
	{
        // Unity cannot start a coroutine on an inactive object, so an inactive tile skips the
        // animation and the new data is not applied; the collider is enabled either way.
        if (gameObject.activeSelf)
        {
            StartCoroutine(IReset(data, delayTime));
        }

        m_BoxCollider.enabled = true;
	}

    /// <summary>文字を差し替えて容器から削除</summary>
    /// <param name="data">差し替える内容</param>
    public IEnumerator ResetAndRemove(FireLetterData data, float delayTime = 0f)
    {
        // Waits for the whole swap animation (delayTime + 0.5 s) before shrinking the tile away.
        yield return StartCoroutine(IReset(data, delayTime));

        RemoveFromServer();
    }

    /// <summary>文字を下から取り出す
    /// <para>サーバから取り出さない時（全問不正解とか）はこの関数は呼ばれない事に留意</para></summary>
    public void RemoveFromServer()
    {
        // The collider goes off first so the tile takes no input during the 0.5 s shrink; the
        // object is deactivated when the shrink completes.
        m_BoxCollider.enabled = false;
        HOTween.To(Transform, 0.5f, new TweenParms()
            .Prop("localScale", Vector3.zero)
            .Ease(EaseType.EaseInBack)
            .OnComplete(() => { gameObject.SetActive(false); }));
    }

	/// <summary>親オブジェクトを設定する</summary>
	/// <param name="parent">親オブジェクト</param>
	public void SetParent(Transform parent)
	{
		Transform.parent = parent;
	}
	#endregion

	/// <summary>文字データ設定</summary>
	public void SetData(FireLetterData data)
	{
		Data = data;
		ApplyData();
	}

	/// <summary>別の文字と交換する</summary>
	public void Exchange(FireLetterData data)
	{
		// Only text and image are copied into the existing Data; Position and Type are kept, so a
		// dragged tile slides back to its own slot showing the other tile's content.
		Data.Text = data.Text;
		m_Label.text = data.Text;
		Data.ImageType = data.ImageType;
		SetSpriteName(data.ImageType);
		m_Background.spriteName = NORMAL_MODE;
		m_Background.MakePixelPerfect();
		HOTween.To(Transform, 0.4f, new TweenParms()
			.Prop("localPosition", Data.Position)
			.Ease(EaseType.EaseOutBack));
	}

	/// <summary>所有者変更時の見た目の変更をおこなう</summary>
	/// <param name="parent">親オブジェクト</param>
	/// <param name="localPosition">所有者セット後のローカル座標</param>
	public void PossessionMode(Transform parent, Vector3 localPosition)
	{
		Transform.parent = parent;
		HOTween.To(Transform, 0.3f, new TweenParms()
			.Prop("localPosition", localPosition));
		HOTween.To(Transform, 0.3f, new TweenParms()
			.Prop("localScale", new Vector3(0.9f, 0.9f, 1f)));
		// Possession is not River, so press and drag still reach this tile, but it can no longer
		// be chosen as a swap target, which requires Hand.
		Data.Type = FireLetterType.Possession;
		SetDepth(DEPTH_POSSESSION);
	}
	
	/// <summary>文字を画面外に投げる</summary>
	/// <param name="delaySecond">投げるまでの遅延時間（秒）</param>
	public void DoThrow(float delaySecond)
	{
		// The world point (0, 0.8) is converted into parent space so the tile heads to the same
		// screen spot whatever its parent is.
		Vector3 pos = Transform.parent != null ? Transform.parent.InverseTransformPoint(new Vector3(0, 0.8f)) : new Vector3(0, 0.8f);
		HOTween.To(Transform, 0.3f, new TweenParms().
			Prop("localPosition", pos)
			.Ease(EaseType.Linear)
			.OnComplete(() =>
			{
				SetDepth(2);
				// After 0.3 s at the top, the depth drops to 2, and after a further 0.1 s delay
				// the tile falls 1000 local units in 0.2 s before the manager deactivates it.
				pos.y -= 1000f;
				HOTween.To(Transform, 0.2f, new TweenParms()
					.Prop("localPosition", pos)
					.Ease(EaseType.Linear)
					.Delay(0.1f)
					.OnComplete(() =>
					{
						m_Manager.InactiveLetter(this);
					}));
			}));
		// Runs alongside the rise, doubling whatever scale the tile has when the throw starts.
		HOTween.To(Transform, 0.3f, new TweenParms()
			.Prop("localScale", Transform.localScale * 2f)
			.Ease(EaseType.EaseOutBounce));
	}

    /// <summary>文字の当たり判定設定</summary>
    public void CollSet(bool a_flg)
    {
        m_BoxCollider.enabled = a_flg;
        DragFlg = false;
    }

    /// <summary>〇解答時に落とす</summary>
    public void Drop()
    {
        // Falls 400 local units from the current position; nothing here moves it back.
        Vector3 pos = Transform.localPosition;
        pos.y -= 400f;
        HOTween.To(Transform, 0.3f, new TweenParms()
            .Prop("localPosition", pos)
            .Ease(EaseType.EaseInQuad));
    }

    /// <summary>〇解答時に持ち直してから右からスライドして入ってくる</summary>
    public void SlideIn()
    {
        // Starts 700 units toward smaller x from its slot and moves back to Data.Position over 0.3
        // s.
        Vector3 pos = Data.Position;
        pos.x -= 700f;
        Transform.localPosition = pos;
        HOTween.To(Transform, 0.3f, new TweenParms()
            .Prop("localPosition", Data.Position)
            .Ease(EaseType.EaseInQuart));
    }

	private void ApplyData()
	{
		m_Label.text = Data.Text;
		SetSpriteName(Data.ImageType);
		m_Background.spriteName = NORMAL_MODE;
		m_Background.MakePixelPerfect();
		SetDepth(DEPTH_BASE);
		// Placed instantly, with no tween.
		Transform.localPosition = Data.Position;
	}

    /// <summary>文字を差し替える</summary>
    /// <param name="data">差し替える内容</param>
    /// <param name="delayTime">文字を非表示に移行するまでの遅延時間</param>
    private IEnumerator IReset(FireLetterData data, float delayTime)
    {
        // Timing: wait delayTime, spend 0.2 s shrinking to zero with a half turn, swap the data
        // while the tile is invisible, then spend 0.3 s growing and turning back, for delayTime +
        // 0.5 s in total.
        yield return new WaitForSeconds(delayTime);

        HOTween.To(Transform, 0.2f, new TweenParms()
            .Prop("localScale", Vector3.zero)
            .Ease(EaseType.EaseInBack));
        HOTween.To(Transform, 0.2f, new TweenParms()
            .Prop("localEulerAngles", new Vector3(0f, 0f, 180f))
            .Ease(EaseType.EaseInBack));
        yield return new WaitForSeconds(0.2f);

        SetData(data);
        HOTween.To(Transform, 0.3f, new TweenParms()
            .Prop("localScale", Data.Type == FireLetterType.Hand ? Vector3.one : IDLE_SCALE)
            .Ease(EaseType.EaseOutBack));
        HOTween.To(Transform, 0.3f, new TweenParms()
            .Prop("localEulerAngles", Vector3.zero)
            .Ease(EaseType.EaseOutBack));
        yield return new WaitForSeconds(0.3f);
    }
}
