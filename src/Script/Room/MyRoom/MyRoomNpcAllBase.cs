/*
 * Base behaviour for room NPCs. Init links the NPC to the scene and the character. Each Update,
 * while the scene is in BROWSE mode, counts a frame and runs the subclass's AI; in any other mode
 * it stops the walk animation every frame. Movement happens in two steps: SetMoveTargetPos picks a
 * clamped target, a unit direction, the facing and the walk animation, and MoveForTargetPos then
 * steps toward that target on each call while m_Mode is MOVE. Subclasses supply AI, RandomAnimSet,
 * PlayWalk and StopWalk.
 */
using Fw.Systems.Util;
using UnityEngine;

public abstract class MyRoomNpcAllBase : MonoBehaviour
{
    public enum MYROOM_NPC_AI
    {
        WAIT = 0,
        MASTAR_TRACKING = 1,
        CUSTOMER_TRACKING = 2,
        WAIT_ACTION = 3,
        RANDOM = 4,
        NOISY = 5,
    }
    [TooltipAttribute("AI種別")]
    public MYROOM_NPC_AI m_AIMode;

    protected MyRoomSceneController m_Scene;
    protected MyRoomCharaController m_Chara;

    protected Vector3 m_SpeedVec;
    protected Vector3 m_TargetPos;     //ターゲット座標

    [SerializeField]
    [TooltipAttribute("移動速度")]
    [RangeAttribute(0.01f, 16f)]
    protected float m_Speed;       //移動速度

    /// <summary>
    /// Stop distance compared against MathFunction.Difference_2 of position and target; Init sets 4
    /// and SetMoveTargetPos overwrites it.
    /// </summary>
    protected float m_Range;

    protected MYROOM_ACTION m_Mode;           //アクションパターンのタイプ
    /// <summary>
    /// Counts BROWSE-mode Updates; Init and Wait reset it to zero.
    /// </summary>
    protected int m_Count;      


    /// <summary>
    /// 初期化
    /// </summary>
    public virtual void Init(MyRoomSceneController a_Scene, MyRoomCharaController a_Chara)
    {
        m_Scene = a_Scene;
        m_Chara = a_Chara;

        m_Mode = MYROOM_ACTION.WAIT;      //アクション作成のモード
        m_Count = 0;      //アクション作成のモード

        m_AIMode = MYROOM_NPC_AI.WAIT;

        // The target starts at the current position and m_SpeedVec at zero, so a MoveForTargetPos
        // call before any SetMoveTargetPos adds no offset.
        m_TargetPos = gameObject.transform.localPosition;
        m_SpeedVec = Vector3.zero;
        
        m_Range = 4f;
    }

    /// <summary>
    /// 有効化
    /// </summary>
    public virtual void ActiveSet(bool a_flg)
    {
        gameObject.SetActive(a_flg);

        //もし破棄になったら
        if (!a_flg)
        {
            // Hiding also stops the walk and drops the action back to WAIT, so a reactivated NPC
            // does not carry on an old MOVE.
            StopWalk();
            m_Mode = MYROOM_ACTION.WAIT;
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    protected void Update()
    {
        // Update can run before Init has supplied the scene.
        if (m_Scene == null)
        {
            return;
        }

        if (m_Scene.m_Mode != MyRoomSceneController.MyRoomMode.BROWSE)
        {
            StopWalk();
            return;
        }

        m_Count += 1;

        AI();
    }

    public virtual void Wait()
    {
        StopWalk();
        m_Mode = MYROOM_ACTION.WAIT;      //アクション作成のモード
        m_Count = 0;      //アクション作成のモード
    }

    abstract protected void AI();

    /// <summary>
    /// 決めた座標方向に歩く
    /// </summary>
    protected void MoveForTargetPos()
    {
        // Within m_Range of the target it zeroes the direction and stops; otherwise it adds
        // m_SpeedVec * m_Speed, e.g. direction (1,0,0) at speed 2 moves 2 units right per call.
        // m_Mode is not changed here.
        if (m_Scene.m_Mode != MyRoomSceneController.MyRoomMode.BROWSE)
        {
            return;
        }

        if (m_Mode != MYROOM_ACTION.MOVE)
        {
            return;
        }

        //近くになったら止まる
        if (MathFunction.Difference_2(transform.localPosition, m_TargetPos) < m_Range)
        {
            m_SpeedVec = Vector3.zero;
            StopWalk();
        }
        else
        {
            transform.localPosition = transform.localPosition + (m_SpeedVec * m_Speed);
        }
    }

    /// <summary>
    /// 座標を決める
    /// </summary>
    public void SetMoveTargetPos(Vector3 a_pos ,float a_Speed,float a_Range)
    {
        if (m_Scene.m_Mode != MyRoomSceneController.MyRoomMode.BROWSE)
        {
            return;
        }

        // A new destination cannot interrupt an IMPORTANT_ACTION.
        if (m_Mode == MYROOM_ACTION.IMPORTANT_ACTION)
        {
            return;
        }

        m_Speed = a_Speed;
        m_Range = a_Range;

        // The stop range is raised to at least one step, e.g. speed 8 with range 4 gives range 8.
        if (m_Range < m_Speed)
        {
            m_Range = m_Speed;
        }

        float Width = gameObject.GetComponent<UIWidget>().width * 0.5f ;
        float Height = gameObject.GetComponent<UIWidget>().height * 0.5f ;

        float pedding = 30f;

        // The target is lifted by half the widget height, and pedding keeps 30 units between the
        // widget edge and the room bounds.
        m_TargetPos = a_pos + new Vector3(0, Height,0);

        //右
        float Maximum_X = MyRoomSceneController.ROOM_HALF_SIZE_X - (Width + pedding);
        // With ROOM_HALF_SIZE_X 750 and a 100-wide widget (Width 50), x is clamped to [-670, 670];
        // the left clamp runs last, so it wins if the two limits cross.
        if (m_TargetPos.x > Maximum_X)
        {
            m_TargetPos.x = Maximum_X;
        }

        //左
         Maximum_X = -MyRoomSceneController.ROOM_HALF_SIZE_X  + (Width + pedding);
        if (m_TargetPos.x < Maximum_X)
        {
            m_TargetPos.x = Maximum_X;
        }

        //上
        float Maximum_Y =  -MyRoomSceneController.WALL_SIZE_Y  + Height - pedding;
        // With a 200-high widget (Height 100), y ends between -970 and -330; the lower clamp runs
        // last.
        if (m_TargetPos.y > Maximum_Y)
        {
            m_TargetPos.y = Maximum_Y;
        }

        //下
        Maximum_Y = -MyRoomSceneController.ROOM_BOTTOM_Y + Height + pedding;
        if (m_TargetPos.y < Maximum_Y)
        {
            m_TargetPos.y = Maximum_Y;
        }

        m_TargetPos.z = 0;

        // The direction comes from the clamped target. The sign of its x flips the sprite, with
        // localScale.y as the magnitude, and an x of exactly 0 keeps the current facing.
        m_SpeedVec = MathFunction.Vector3_Normalization(m_TargetPos - transform.localPosition);

        if (m_SpeedVec.x > 0)
        {
            transform.localScale = Vector3.one * transform.localScale.y;
        }

        if (m_SpeedVec.x < 0)
        {
            transform.localScale = new Vector3(-1, 1, 1) * transform.localScale.y;
        }

        // A target already within m_Range plus five steps counts as reached, e.g. range 8 at speed
        // 2 gives 18, so no walk starts for a short hop.
        if (MathFunction.Difference_2(transform.localPosition, m_TargetPos) < m_Range + (m_Speed * 5))
        {
            m_SpeedVec = Vector3.zero;
            StopWalk();
        }
        else
        {
            PlayWalk();
        }
    }

    /// <summary>
    /// キャラの方を見る
    /// </summary>
    protected void CharaDirection(){
        // Faces the character by the sign of the x difference; equal x keeps the current facing.
        if (m_Chara.gameObject.transform.localPosition.x > gameObject.transform.localPosition.x)
        {
            transform.localScale = new Vector3(transform.localScale.y, transform.localScale.y, transform.localScale.y);
        }

        if (m_Chara.gameObject.transform.localPosition.x < gameObject.transform.localPosition.x)
        {
            transform.localScale = new Vector3(-transform.localScale.y, transform.localScale.y, transform.localScale.y);
        }
    }

    /// <summary>
    /// ランダム設定
    /// </summary>
	abstract protected void RandomAnimSet();

    abstract protected void PlayWalk();
    abstract protected void StopWalk();
}
