/*
 * Drives one quiz-category panel on the truck quiz selection screen. SetData fills the labels and
 * icon and tweens the four corner sprites back to their resting size. Show starts a coroutine that
 * plays a sound, zooms the panel in from three times its scale and fades the smoke sprites. Select
 * hides the content and stretches the corners to sizes picked by this panel's index, UnSelect
 * deactivates the panel and HideSelect slides it down. ChangeDepth lifts every listed widget by 80
 * during the entrance and drops them again, and a flag keeps repeated calls in the same direction
 * from stacking.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

public class TruckQuestionTypeItemController : MinigameQuestionTypeItemBase
{
	/// <summary>
	/// Depth offset added while the panel zooms in, so it draws above its neighbours during the
	/// entrance.
	/// </summary>
	private const int DELTA_DEPTH = 80;
    
    [SerializeField]
    private GameObject m_Content;

    [SerializeField]
    private UISprite m_TitleBackground;

    [SerializeField]
    private UILabel m_QuestionType;

    [SerializeField]
    private UISprite m_TypeIcon;

    [SerializeField]
    private UISprite[] m_Smokes;
    
    [SerializeField]
    private Animation m_SmokeAnim;

    [SerializeField]
    private UISprite m_TopLeftPart;
    [SerializeField]
    private UISprite m_TopRightPart;
    [SerializeField]
    private UISprite m_BottomLeftPart;
    [SerializeField]
    private UISprite m_BottomRightPart;

	/// <summary>
	/// Direction last applied by ChangeDepth; it starts false, so a ChangeDepth(false) before any
	/// ChangeDepth(true) changes nothing and the offset is applied at most once at a time.
	/// </summary>
	private bool m_LastChangeDepth;

    public override void Init(int a_index, System.Action<int> a_callback)
    {
        base.Init(a_index, a_callback);
    }

    public override void SetData(Solnelix.MiniGames.QuizTypeData a_data)
    {
        // Content is switched back on here because Select turns it off when the panel is chosen.
        this.m_Content.SetActive(true);
        this.m_QuestionType.text = a_data.QuizTypeName;
        this.m_Genre.text = a_data.GenreName;
		this.m_Level.text = "Lv" + a_data.Difficulty;
		// The sprite name comes from the genre id, e.g. GenreId 3 gives "category_3".
		this.m_TypeIcon.spriteName = string.Format("category_{0}", a_data.GenreId);
        this.m_TypeIcon.MakePixelPerfect();

        // Shrinks the corners back to their resting size, undoing any enlargement left by an
        // earlier Select.
        this.ResetBackground();

        base.SetData(a_data);
    }

    public override void Show()
    {
        base.Show();

        this.gameObject.SetActive(true);

        StartCoroutine(this.IShowAnim());

    }

    public void Select()
    {
        CollSet(false);

        // Only the content is hidden; the corner sprites stay visible and grow in ScaleBackground.
        this.m_Content.SetActive(false);
        this.ScaleBackground();
    }

    public void UnSelect()
    {
        this.gameObject.SetActive(false);
    }

    public void HideSelect()
    {
        Vector3 tmpPos = this.m_Transform.localPosition;
        // Moves the panel 500 units down over 0.5 s, easing in with a back-swing.
        tmpPos.y -= 500;
        HOTween.To(this.m_Transform, 0.5f, new TweenParms().Prop("localPosition", tmpPos).Ease(EaseType.EaseInBack));
    }

	private void ChangeDepth(bool isForward)
	{
		if (this.m_LastChangeDepth == isForward)
		{
			return;
		}
		this.m_LastChangeDepth = isForward;
		// Either +80 or -80, applied to the same nine widgets, so a true call followed by a false
		// call restores the original depths.
		int num = isForward ? TruckQuestionTypeItemController.DELTA_DEPTH : -TruckQuestionTypeItemController.DELTA_DEPTH;
		this.m_TitleBackground.depth += num;
		this.m_QuestionType.depth += num;
		this.m_Level.depth += num;
		this.m_Genre.depth += num;
		this.m_TypeIcon.depth += num;
		this.m_TopLeftPart.depth += num;
		this.m_TopRightPart.depth += num;
		this.m_BottomLeftPart.depth += num;
		this.m_BottomRightPart.depth += num;
	}

    private void ResetBackground()
    {
        // Resting sizes are 360x150 for three corners and 370x160 for the top-right one.
        this.ScaleBackgroundPart(this.m_TopLeftPart, 360, 150);
        this.ScaleBackgroundPart(this.m_TopRightPart, 370, 160);
        this.ScaleBackgroundPart(this.m_BottomLeftPart, 360, 150);
        this.ScaleBackgroundPart(this.m_BottomRightPart, 360, 150);
    }

    private void ScaleBackground()
    {
        // Each index stretches the corners toward a different area, e.g. index 0 makes the
        // top-left 370x290 and the bottom-right 1151x636. An index outside 0 to 3 leaves the
        // corners unchanged.
        switch (this.m_Index)
        {
            case 0:
                this.ScaleBackgroundPart(this.m_TopLeftPart, 370, 290);
                this.ScaleBackgroundPart(this.m_TopRightPart, 1160, 290);
                this.ScaleBackgroundPart(this.m_BottomLeftPart, 370, 636);
                this.ScaleBackgroundPart(this.m_BottomRightPart, 1151, 636);
                break;
            case 1:
                this.ScaleBackgroundPart(this.m_TopLeftPart, 1125, 290);
                this.ScaleBackgroundPart(this.m_TopRightPart, 413, 290);
                this.ScaleBackgroundPart(this.m_BottomLeftPart, 1125, 636);
                this.ScaleBackgroundPart(this.m_BottomRightPart, 405, 636);
                break;
            case 2:
                this.ScaleBackgroundPart(this.m_TopLeftPart, 380, 658);
                this.ScaleBackgroundPart(this.m_TopRightPart, 1160, 658);
                this.ScaleBackgroundPart(this.m_BottomLeftPart, 381, 300);
                this.ScaleBackgroundPart(this.m_BottomRightPart, 1150, 300);
                break;
            case 3:
                this.ScaleBackgroundPart(this.m_TopLeftPart, 1120, 650);
                this.ScaleBackgroundPart(this.m_TopRightPart, 415, 650);
                this.ScaleBackgroundPart(this.m_BottomLeftPart, 1120, 304);
                this.ScaleBackgroundPart(this.m_BottomRightPart, 406, 304);
                break;
        }
    }

    private void ScaleBackgroundPart(UISprite part, int width, int height)
    {
        // Width and height are two separate 0.25 s tweens that start together, so both dimensions
        // change at the same pace.
        HOTween.To(part, 0.25f, new TweenParms().Prop("width", width).Ease(EaseType.EaseOutSine));
        HOTween.To(part, 0.25f, new TweenParms().Prop("height", height).Ease(EaseType.EaseOutSine));
    }

    private IEnumerator IShowAnim()
    {
        SoundManager.Instance.PlaySERetain("Sound/SE/se_quiz_panel", 1f, false);
		this.ChangeDepth(true);

        // The panel starts at 3x scale and shrinks to 1x over 0.5 s.
        this.m_Transform.localScale = Vector3.one * 3;
        HOTween.To(this.m_Transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseInOutBack));

        // Smoke starts at 0.3 s, while the zoom still has 0.2 s left to run.
        yield return new WaitForSeconds(0.3f);
        
        this.m_SmokeAnim.Play();
        for (int i = 0; i < this.m_Smokes.Length; i++)
        {
            // Alpha is set back to 1 on every show, so the 0.4 s fade restarts even if an earlier
            // one had finished.
            this.m_Smokes[i].alpha = 1;
            HOTween.To(this.m_Smokes[i], 0.4f, new TweenParms().Prop("alpha", 0).Ease(EaseType.EaseInExpo));
        }

		// Depth drops back at the 0.3 s mark, before the zoom tween ends.
		this.ChangeDepth(false);

        yield return new WaitForSeconds(0.2f);
    }
}
