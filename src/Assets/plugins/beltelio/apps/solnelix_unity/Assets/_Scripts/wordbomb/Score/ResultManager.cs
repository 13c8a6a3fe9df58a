/*
 * Shows a correct, failed or time-up sprite and plays the attached animation. AnimationCompleted
 * hides the sprite and raises OnCompleted when it is set. The static Instance is set in Awake, but
 * the sprite and animation are fetched in Start, so the Set methods depend on Start having run.
 */
using UnityEngine;
using System;

public class ResultManager : MonoBehaviour
{
    public static ResultManager Instance { get; private set; }

    public Action OnCompleted;

    private UISprite _sprite;
    private Animation _anim;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        this._sprite = this.GetComponent<UISprite>();
        // Keeps the result hidden until one of the Set methods is called.
        this._sprite.enabled = false;
        this._anim = this.GetComponent<Animation>();
    }

    public void SetRight()
    {
        this.SetSprite("quiz_correct");
    }

    public void SetWrong()
    {
        this.SetSprite("quiz_failed");
    }

    public void SetTimeUp()
    {
        this.SetSprite("time_up");
    }

    private void SetSprite(string spriteName)
    {
        this._sprite.enabled = true;
        this._sprite.spriteName = spriteName;
        // Resizes the widget to the size of the newly chosen sprite.
        this._sprite.MakePixelPerfect();

        this._anim.Play();
    }

    void AnimationCompleted()
    {
        this._sprite.enabled = false;
        if (this.OnCompleted != null)
        {
            this.OnCompleted();
        }            
    }
}
