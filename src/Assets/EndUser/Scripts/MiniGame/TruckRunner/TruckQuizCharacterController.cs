/*
 * Controls one avatar riding the truck and keeps its NGUI widget depths relative, so the whole
 * avatar can be layered as one unit. Init walks the hierarchy depth-first, rewrites each widget's
 * depth as an offset from a master depth and stores the offsets. SetDepth then places every widget
 * at delta plus its offset and returns the highest result, which callers use to stack the next
 * character. The SetData and ResetData methods assign team index and player id, load the member's
 * appearance and show a numbered arrow only for the local player; they differ in whether they
 * cache and move the transform. Init must run before SetDepth.
 */
using Solnelix.Models;

public class TruckQuizCharacterController : MinigameCharacterBaseController
{
    protected System.Collections.Generic.List<UIWidget> m_Widgets;
    protected System.Collections.Generic.List<int> m_Depth;
    /// <summary>
    /// -1 marks "not set"; if the root has no widget, the first widget found in the search becomes
    /// the master.
    /// </summary>
    private int m_MasterDepth = GLOBAL.INT_NEGATIVE_1;

    public int PlayerId { get; private set; }

    public UnityEngine.Transform Transform { get; private set; }

    public void Init()
    {
        this.m_Widgets = new System.Collections.Generic.List<UIWidget>();
        this.m_Depth = new System.Collections.Generic.List<int>();

        UIWidget masterWidget = this.gameObject.GetComponent<UIWidget>();
        if (masterWidget != null)
        {
            // Using the root's own depth gives the root an offset of 0.
            this.m_MasterDepth = masterWidget.depth;
        }

        //再帰呼び出し
        this.SearchWidget(this.transform);
    }

    public void SetData(int teamIndex, int playerId, UnityEngine.Vector3 initPosition)
    {
        this.TeamIndex = teamIndex;
        this.PlayerId = playerId;
        this.Transform = this.transform;
        // The z coordinate is always forced to zero; only x and y come from initPosition.
        this.Transform.localPosition = new UnityEngine.Vector3(initPosition.x, initPosition.y, GLOBAL.INT_ZERO);

        // teamIndex indexes CurrentTeam.Members directly, so it must be within the member count.
        TeamMember teamMember = MissionModel.Instance.CurrentTeam.Members[teamIndex];

        this.m_AvatarCtrl.LoadAvatar(teamMember.Appearance, false);

        // Only the local player's avatar gets an arrow, numbered teamIndex + 1.
        if (SystemManager.Instance.CurrentProfile.BasicInfo.Id == playerId)
        {
            // self
            this.EnableArrow(teamIndex + 1);
        }
        else
        {
            this.DisableArrow();
        }
    }

    protected void SearchWidget(UnityEngine.Transform trans)
    {
        UIWidget widget = trans.GetComponent<UIWidget>();
        if (widget != null)
        {
            this.m_Widgets.Add(widget);
            if (this.m_MasterDepth == GLOBAL.INT_NEGATIVE_1)
            {
                this.m_MasterDepth = widget.depth;
            }
            // Depth is rewritten in place as an offset, e.g. master 10 and widget depth 13 give 3,
            // which is also stored.
            widget.depth = widget.depth - this.m_MasterDepth;
            this.m_Depth.Add(widget.depth);
        }

        int children = trans.childCount;
        for (int j = 0; j < children; j++)
        {
            this.SearchWidget(trans.GetChild(j));
        }
    }

    public virtual int SetDepth(int delta)
    {
        // Starting at 0 means the result is never below 0, even with an empty list or all-negative
        // depths. Worked: delta 5 and offsets [0,3,1] give depths 5, 8, 6 and return 8.
        int maxDepth = 0;
        for (int i = 0; i < this.m_Widgets.Count; i++)
        {
            this.m_Widgets[i].depth = delta + this.m_Depth[i];
            if (maxDepth < this.m_Widgets[i].depth)
            {
                maxDepth = this.m_Widgets[i].depth;
            }
        }
        return maxDepth;
    }

    /// <summary>
    /// Same as the other SetData overload, but leaves the position where it is.
    /// </summary>
    public void SetData(int teamIndex, int playerId)
    {
        this.TeamIndex = teamIndex;
        this.PlayerId = playerId;
        this.Transform = this.transform;

        TeamMember teamMember = MissionModel.Instance.CurrentTeam.Members[teamIndex];

        this.m_AvatarCtrl.LoadAvatar(teamMember.Appearance, false);

        if (SystemManager.Instance.CurrentProfile.BasicInfo.Id == playerId)
        {
            // self
            this.EnableArrow(teamIndex + 1);
        }
        else
        {
            this.DisableArrow();
        }
    }

    /// <summary>
    /// Does not assign Transform, so code that reads Transform afterwards relies on an earlier
    /// SetData call.
    /// </summary>
    public void ResetData(int teamIndex, int playerId)
    {
        this.TeamIndex = teamIndex;
        this.PlayerId = playerId;

        TeamMember teamMember = MissionModel.Instance.CurrentTeam.Members[teamIndex];

        this.m_AvatarCtrl.LoadAvatar(teamMember.Appearance, false);

        if (SystemManager.Instance.CurrentProfile.BasicInfo.Id == playerId)
        {
            // self
            this.EnableArrow(teamIndex + 1);
        }
        else
        {
            this.DisableArrow();
        }
    }
}
