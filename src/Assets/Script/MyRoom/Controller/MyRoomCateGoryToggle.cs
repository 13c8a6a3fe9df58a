/*
 * Swaps a category tab's icon between its off and on sprites and tweens the tab's master object up
 * or down to match the UIToggle on the same GameObject. Init sets both sprite names and then calls
 * SetActiveObj, so the first tween matches the toggle's current state.
 */
using UnityEngine;
using Holoville.HOTween;

public class MyRoomCateGoryToggle : MonoBehaviour
{
#region Member
    [SerializeField]
    private UISprite m_OffIcon;
    [SerializeField]
    private UISprite m_OnIcon;

    [SerializeField]
    private GameObject m_Master;
#endregion

#region Function
    /// <summary>
    /// 初期化
    /// </summary>
    public void Init( string a_IconName )
    {
        //--- 中身を設定
        this.m_OffIcon.spriteName = a_IconName;
        // The on sprite name is the off name plus "_on", so "chair" gives "chair_on".
        this.m_OnIcon.spriteName = a_IconName + "_on";
        this.SetActiveObj();
    }
    /// <summary>
    /// 何かしたときに揺らしたいね！
    /// </summary>
    public void SetActiveObj()
    {
        // Without a master object nothing moves, but Init still sets the sprites.
        if ( this.m_Master != null )
        {
            //--- 前の動きを止める
            HOTween.Kill( this.m_Master.transform );
            // When checked, the master rises to y 13 over 0.2 s with an overshoot ease; when
            // unchecked, it returns to the origin. The Kill above stops a half-finished tween from
            // fighting the new one.
            if ( this.gameObject.GetComponent<UIToggle>().value )
            {
                HOTween.To( this.m_Master.transform,
                    0.2f,
                    new TweenParms()
                    .Prop( "localPosition", new Vector3( 0.0f, 13.0f, 0.0f ) )
                    .Ease( EaseType.EaseOutBack )
                );
            }
            else
            {
                HOTween.To( this.m_Master.transform,
                    0.2f,
                    new TweenParms()
                    .Prop( "localPosition", new Vector3( 0.0f, 0.0f, 0.0f ) )
                    .Ease( EaseType.EaseOutBack )
                );
            }
        }
    }
#endregion
}
