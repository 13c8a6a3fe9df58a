/*
 * One row of the chat log: avatar thumbnail, appeal mark, player name, date, time and a line
 * background, all faded together through the public Alpha field. When no cached thumbnail exists,
 * SetAvatar asks LiveThumbTexture to build one and Update polls each frame until it can be loaded.
 * Clicking the avatar opens an info popup for anyone but the current player. The popup uses the
 * stored full profile, then the basic profile, and otherwise a lookup in the friend list.
 */
using System;
using Holoville.HOTween;
using UnityEngine;
using Solnelix.Models;

public class ChatBaseLine : MonoBehaviour
{
    [SerializeField]
    protected UITexture m_Avatar;
    [SerializeField]
    protected UISprite m_Appeal;
    [SerializeField]
    protected UILabel m_PlayerName;
    [SerializeField]
    protected UISprite m_NameBg;
    [SerializeField]
    protected UILabel m_Date;
    [SerializeField]
    protected UILabel m_Time;
    [SerializeField]
    protected UISprite m_LineBG;
    [SerializeField]
    protected float m_LineBGAlphaOffset;

    [HideInInspector]
    public float Alpha;

    private int m_ID;
    /// <summary>
    /// 0 means idle; 1 means waiting for a requested thumbnail to become loadable, after which it
    /// returns to 0.
    /// </summary>
    private int m_Phase;
    private string m_ThumbName;
    private MyPageProfile m_Profile;
    private BasicProfile m_BasicProfile;

    public int MessageId { get; set; }

    /// <summary>
    /// Prefers the full profile, then the basic one; returns -1 when neither was set.
    /// </summary>
    public int UserId
    {
        get
        {
            if (m_Profile != null)
            {
                return m_Profile.PlayerInfo.Id;
            }
            if (m_BasicProfile != null)
            {
                return m_BasicProfile.PlayerInfo.Id;
            }
            return -1;
        }
    }

    void Update()
    {
        switch (m_Phase)
        {
            case 0:
                break;
            case 1:
                // Load returns null until the thumbnail exists, so the phase stays 1 and polling
                // continues the next frame.
                if (LiveThumbTexture.Instance.Load(m_ThumbName) == null)
                {
                    break;
                }
                m_Avatar.mainTexture = LiveThumbTexture.Instance.Load(m_ThumbName);
                m_Phase = 0;
                break;
        }
    }

    public virtual void SetAvatar(int id, string thumbName, MyPageProfile profile, BasicProfile basicinfo)
    {
        m_ID = id;
        m_ThumbName = thumbName;
        m_Profile = profile;
        m_BasicProfile = basicinfo;
        m_Avatar.mainTexture = LiveThumbTexture.Instance.Load(thumbName);

        // change UserIconBtn
        var button = m_Avatar.GetComponent<UIButton>();
        if (button != null)
        {
            // The icon button on the player's own line is disabled, so clicking it does nothing.
            if (m_ID == ProfileModel.Instance.CurrentPlayer.BasicInfo.Id)
            {
                button.enabled = false;
            }
            else
            {
                button.enabled = true;
            }
        }
    }

    public virtual void SetAvatar(int id, string thumbName, AvatarAppearance avatar, MyPageProfile profile, BasicProfile basicinfo)
    {
        SetAvatar(id, thumbName, profile, basicinfo);
        // Runs only when the first SetAvatar found no cached thumbnail: it builds one with the PC
        // chat color and starts polling.
        if (m_Avatar.mainTexture == null)
        {
            var color = ChatController.Instance.GetChatThumbColor(CharaInfo.AvatarType.PC);
            LiveThumbTexture.Instance.CreateForChat(thumbName, avatar, color);
            m_Avatar.mainTexture = LiveThumbTexture.Instance.Load(thumbName);
            m_Phase = 1;
        }
    }

    public virtual void SetAppeal(UIAtlas atlas, int no)
    {
        if (m_Appeal == null)
        {
            return;
        }
        m_Appeal.atlas = atlas;
        // A no of 5 gives the sprite appeal_5 in the given atlas.
        var appealName = "appeal_" + no;
        m_Appeal.spriteName = appealName;
    }

    public virtual void SetName(string name)
    {
        m_PlayerName.text = name;
    }

    public virtual void SetDate(string date)
    {
        if (m_Date == null)
        {
            return;
        }
        m_Date.text = date;
    }

    public virtual void SetTime(string time)
    {
        if (m_Time == null)
        {
            return;
        }
        m_Time.text = time;
    }

    public virtual void ShowTime(bool isShow)
    {
        if (m_Time == null)
        {
            return;
        }
        m_Time.enabled = isShow;
    }

    public virtual void SetContent(string s)
    {
    }

    public virtual void ShowLine()
    {
        Alpha = 1;
        UpdateAlpha();
    }

    public virtual void SetNameBGColor(int index)
    {
        // The index follows a literal 0, so 2 gives bg_chatlog_username_02.
        m_NameBg.spriteName = string.Format("bg_chatlog_username_0{0}", index);
    }

    public virtual void SetLineBGColor(Color color)
    {
        // A fully transparent color is ignored and the current background color is kept.
        if (color.a != 0)
        {
            m_LineBG.color = color;
        }
    }

    public virtual void HideLine(Action callback)
    {
        // Tweens Alpha to 0 over 0.3 seconds, applies it to the widgets on each step, then calls
        // callback.
        HOTween.To(this, 0.3f, new TweenParms()
            .Prop("Alpha", 0)
            .OnUpdate(UpdateAlpha)
            .OnComplete(() => { callback(); }));
    }

    protected virtual void UpdateAlpha()
    {
        m_Avatar.alpha = Alpha;
        if (m_Appeal != null)
        {
            m_Appeal.alpha = Alpha;
        }
        m_PlayerName.alpha = Alpha;
        if (m_Date != null)
        {
            m_Date.alpha = Alpha;
        }
        if (m_Time != null)
        {
            m_Time.alpha = Alpha;
        }
        // The background stays fainter than the rest by its offset factor; Alpha 1 with an offset
        // of 0.5 gives 0.5.
        m_LineBG.alpha = Alpha * m_LineBGAlphaOffset;
    }


    public virtual void OnAvatarIconClick()
    {
        if (m_ID == ProfileModel.Instance.CurrentPlayer.BasicInfo.Id)
        {
            return;
        }
        if (m_Profile != null)
        {
            PopUp.CreateAvatarInforPopup(m_Profile, true);
        }
        else if (m_BasicProfile != null)
        {
            PopUp.CreateAvatarInforPopup(m_BasicProfile);
        }
        else
        {
            bool exist = false;
            // With no stored profile, the friend list is fetched and the popup opens for the first
            // friend whose id matches; if none matches, no popup opens.
            MessageModel.Instance.GetFriendsAsync().ContinueWith((items) => {
                foreach (var item in items.Result)
                {
                    if (item.PlayerInfo.Id == m_ID)
                    {
                        PopUp.CreateAvatarInforPopup(item);
                        exist = true;
                        break;
                    }
                }
            }).OnCompleted((result) => {
                if (!result.Success)
                {
                }
            });
        }
    }
}
