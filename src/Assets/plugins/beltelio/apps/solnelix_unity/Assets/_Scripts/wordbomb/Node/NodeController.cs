/*
 * Drives one lettered tile of the word grid. It stores the tile's grid column and row, its label
 * and the colour that deselecting restores. Selecting paints the background black. Move tweens the
 * tile downward and, once the tween finishes, writes the new row back to FieldManager and then
 * asks FieldManager to update the operating node at end of frame. HideNode plays a staggered
 * explosion, and Reset brings the tile back to its default look. Dragging over a tile adds it to
 * FieldManager's selection.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class NodeController : MonoBehaviour
{
    /// <summary>
    /// Background colour used only by Reset. It differs from _color, which Deselect restores.
    /// </summary>
    private static Color _defColor = new Color (0.1372549f, 0.2470588f, 0.4196078f);

    [SerializeField]private UISprite m_Background;
    [SerializeField]private UILabel  m_Label;

    [SerializeField]private UISprite m_SpriteAnimation;
    [SerializeField]private UISpriteAnimationExt m_Animation;

    public int FieldX { get; private set; }
    public int FieldY { get; private set; }

    /// <summary>
    /// Colour that Deselect restores. SetColor sets it, and SetLabel replaces it with a random
    /// colour.
    /// </summary>
    protected Color _color;

    // Use this for initialization
    void Start ()
    {
			
	}

    public void SetColor(Color color)
    {
        this._color = color;
    }

    /// <summary>
    /// 選択を解除する
    /// </summary>
    public void Deselect()
    {
        m_Background.color = _color;
    }


    public void Select()
    {
        m_Background.color = Color.black;
    }


    public void HideNode(int i)
    {
        this.Deselect();

        // The explosion waits 0.05 seconds times i, so i = 3 waits 0.15 seconds and tiles vanish
        // one after another.
        StartCoroutine(StartExplosion(i));
    }

    /// <summary>
    /// 落ちる
    /// </summary>
    public void Move(int step)
    {
        var pos = this.gameObject.transform.localPosition;
        // Each step lowers local y by 80, so step 2 moves the tile down 160 units while FieldY
        // grows by 2.
        pos.y += -step * 80;

        HOTween.To(this.gameObject.transform, 1f, new TweenParms()
            .Prop("localPosition", pos)
            .OnComplete(() =>
            {
                // The row changes only after the one-second tween completes, so FieldY still holds
                // the old row while the tile falls.
                this.FieldY += step;
                this.gameObject.name = Utilities.GetObjectName(this.FieldX, this.FieldY);

                FieldManager.Instance.UpdateField(this, this.FieldX, this.FieldY);
                StartCoroutine(UpdateOperatingCounter());
            }));
    }

    public void SetFieldPosition(int x, int y)
    {
        this.FieldX = x;
        this.FieldY = y;
    }

    public void SetLabel(string label)
    {
        m_Label.text = label;
		// Scales the label back to one, undoing HideLabel's shrink to zero.
		HOTween.To(m_Label.transform, 0.1f, new TweenParms().Prop("localScale", Vector3.one));

        // The integer overload of Random.Range excludes its maximum, so this yields 0 to 3 and
        // every case below can be reached.
        var color = Random.Range(0, 4);

        switch (color)
        {
            case 0// 赤
                :
                this._color = Color.red;
                break;
            case 1// 青
                :
                this._color = Color.blue;
                break;
            case 2// オレンジ
                :
                this._color = new Color(1, (float)(165.0 / 255), 0);
                break;
            case 3// 緑
                :
                this._color = new Color(0, (float)(100.0 / 255), 0);
                break;
        }

        m_Background.color = _color;
    }

    public void AddLabel(string label)
    {
        m_Label.text += label;  
    }

    public void HideLabel()
    {
		HOTween.To(m_Label.transform, 0.1f, new TweenParms().Prop("localScale", Vector3.zero).OnComplete(() =>
            {
                // The text is cleared only after the 0.1-second shrink ends, so HasLabel stays
                // true until then.
                m_Label.text = string.Empty;
            }));  
    }

    public bool HasLabel()
    {
        return m_Label.text.Length > 0;
    }

    public string GetLabel()
    {
        return m_Label.text;
    }

    public void MarkRemove()
    {
        // Coordinates of -1 mark the node as removed from the field.
        this.FieldX = -1;
     
        this.FieldY = -1;
    }

    public void Reset()
    {
        m_Label.enabled             = true;
        m_Background.color          = _defColor;
        m_Background.enabled        = true;
        // Undoes StartExplosion's state by showing the label and background again and hiding the
        // animation sprite.
        m_SpriteAnimation.enabled   = false;
    }

    private void OnDragOver()
    {
        // Drags add the node only while the field is Normal or Selecting.
        if (FieldManager.Instance.Status == FieldStatus.Normal || FieldManager.Instance.Status == FieldStatus.Selecting)
        {
            FieldManager.Instance.AddSelectNode(this);
        }
    }

    private IEnumerator UpdateOperatingCounter()
    {
        yield return new WaitForEndOfFrame();

        FieldManager.Instance.UpdateOperatingNode();
    }

    /// <summary>
    /// タイル消えるアニメ（爆発）
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    private IEnumerator StartExplosion(int i)
    {
        // Clears and hides the label and background, then shows the animation sprite and restarts
        // it.
        yield return new WaitForSeconds(0.05f*i);

        m_Label.text            = string.Empty;
        m_Label.enabled         = false;
        m_Background.enabled    = false;
        m_SpriteAnimation.enabled = true;
        m_Animation.Reset();
    }
}
