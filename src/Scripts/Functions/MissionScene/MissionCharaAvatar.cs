/*
 * Stages the small avatar characters of the mission scene for two uses. During matching,
 * AddNewMember brings members in one at a time: each runs in from off screen, jumps along a curve
 * to a destination point and is then hidden. At results, CreateByTeam lines up the whole team
 * flattened, ShowResultAnim springs them into place, PlayHappyAnim cheers or droops them by rank,
 * and HideResultAnim runs them off screen. Each spawned character's AvatarController is registered
 * with ShareTexture, and Dispose unregisters those held in m_Charas.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Solnelix.Models;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class MissionCharaAvatar : MonoBehaviour
{
    [SerializeField]
    private GameObject m_CharaPrefab;
    [SerializeField]
    private GameObject m_Mask;
    [SerializeField]
    private Transform m_DesPoint;
    [SerializeField]
    private Transform m_JumpPoint;
    [SerializeField]
    private Transform m_JumpPoint2;

    /// <summary>
    /// Spawned character objects. The results code indexes this list alongside m_Ranking, and
    /// AddNewMember uses it as a pool, reusing the entry at index 0.
    /// </summary>
    private List<GameObject> m_Charas;
    /// <summary>
    /// Rank per character, at the same index as m_Charas; only CreateByTeam fills it.
    /// </summary>
    private List<int> m_Ranking;

    /// <summary>
    /// Unregisters each listed character's AvatarController from ShareTexture; the character
    /// objects themselves are left in place.
    /// </summary>
    public void Dispose()
    {
        if (m_Charas != null)
        {
            for (int i = 0; i < m_Charas.Count; i++)
            {
                ShareTexture.Instance.UnregAvatarController(m_Charas[i].GetComponent<AvatarController>());
            }
        }
    }

    /// <summary>
    /// Raises the whole group 50 units for the results layout; MatchingMode puts it back at the
    /// origin.
    /// </summary>
    public void ResultMode()
    {
        transform.localPosition = new Vector3(0, 50f, 0f);
    }

    public void CreateByTeam(MissionResultProfile currentPlayer, MissionResultProfile[] otherMembers, bool isFake)
    {
        // The lists are created lazily and only appended to, so calling CreateByTeam again adds to
        // any characters already present.
        if (m_Charas == null)
        {
            m_Charas = new List<GameObject>();
        }
        if (m_Ranking == null)
        {
            m_Ranking = new List<int>();
        }

        m_Mask.SetActive(true);

        var posX = 0;
        // The current player counts as one extra character and is always placed last.
        var charaCnt = otherMembers.Length + 1;
        // The starting x centres the row at 50-unit spacing: with 3 characters x is -50, 0, 50,
        // and with 4 it is -75, -25, 25, 75. Any count outside 2 to 4 starts at 0.
        switch (charaCnt)
        {
            case 2:
                posX = -25;
                break;
            case 3:
                posX = -50;
                break;
            case 4:
                posX = -75;
                break;
        }
        for (int i = 0; i < charaCnt; ++i)
        {
            GameObject chara = NGUITools.AddChild(gameObject, m_CharaPrefab);
            Transform trans = chara.transform;
            trans.localPosition = new Vector3(posX, -100f, 0);
            // A zero y scale keeps each character flattened out of sight until ShowResultAnim sets
            // its scale to one.
            trans.localScale = new Vector3(1f, 0, 1f);

            // Index otherMembers.Length is the last pass, which takes the current player.
            AvatarAppearance ap = (i == otherMembers.Length) ? currentPlayer.Appearance : otherMembers[i].Appearance;

            ShareTexture.Instance.Add(ap, isFake);
            AvatarController ava = chara.GetComponent<AvatarController>();
            ava.LoadAvatar(ap, isFake);

            m_Charas.Add(chara);
            ShareTexture.Instance.RegAvatarController(ava);

            // Ranks are stored in the same order as m_Charas so that IPlayHappyAnim can pair them
            // by index.
            if (i == otherMembers.Length)
            {
                m_Ranking.Add(currentPlayer.Rank);
            }
            else
            {
                m_Ranking.Add(otherMembers[i].Rank);
            }
            posX += 50;
        }
    }

    public void ShowResultAnim()
    {
        StartCoroutine(IShowResultAnim());
    }

    public void HideResultAnim(System.Action onFinish)
    {
        StartCoroutine(IHideResultAnim(onFinish));
    }

    public void PlayHappyAnim(bool check, int rank)
    {
        StartCoroutine(IPlayHappyAnim(check, rank));
    }

    /// <summary>
    /// Plays a cheer or a droop on each character, 0.1 seconds apart. With check set, a character
    /// whose stored rank is 3 or more droops, and the last character (the current player) also
    /// droops when the rank argument is 3 or more; without check, all of them cheer. Example:
    /// stored ranks 1 and 4 with check true give a cheer, then a droop.
    /// </summary>
    private IEnumerator IPlayHappyAnim(bool check, int rank)
    {
        int mine = m_Charas.Count - 1;
        for (int i = 0; i < m_Charas.Count; ++i)
        {
            bool win = true;
            if (check && (m_Ranking[i] >= 3))
            {
                win = false;
            }
            else if (check && i == mine && rank >= 3)
            {
                win = false;
            }
            CharacterAnimeController anim = m_Charas[i].GetComponent<CharacterAnimeController>();
            if (win)
            {
                anim.PlayAnimes(new string[] { "HappyAnime", "HappyAnime", "StandAnime" });
            }
            else
            {
                anim.PlayAnimes(new string[] { "DroopAnime", "StandAnime" });
            }
            yield return new WaitForSeconds(0.1f);
        }

    }

    private IEnumerator IShowResultAnim()
    {
        // Targets are spaced 300 apart starting from x. Each path bows through a point 700 higher
        // and shifted by deltaX, which grows by 150 per character. With 4 characters the targets
        // are -450, -150, 150, 450, the shifts are -225, -75, 75, 225, and all end at y 260.
        var x = 0;
        var deltaX = 0;
        var y = 260;
        switch (m_Charas.Count)
        {
            case 2:
                deltaX = -75;
                x = -150;
                break;
            case 3:
                deltaX = -150;
                x = -300;
                break;
            case 4:
                deltaX = -225;
                x = -450;
                break;
        }
        for (int i = 0; i < m_Charas.Count; ++i)
        {
            Transform trans = m_Charas[i].transform;
            trans.localScale = Vector3.one;
            Vector3[] path = new Vector3[] { trans.localPosition, trans.localPosition + new Vector3(deltaX, 700, 0), new Vector3(x, y, 0) };
            // Characters from the third onward are mirrored horizontally.
            if (i > 1)
            {
                trans.localScale = new Vector3(-1f, 1f, 1f);
            }
            HOTween.To(trans, 1.6f, new TweenParms().Prop("localPosition", new PlugVector3Path(path, PathType.Curved)).Ease(EaseType.EaseOutBack));
            x += 300;
            deltaX += 150;
        }

        // The mask is dropped after 0.2 seconds, while the 1.6-second tweens are still running.
        yield return new WaitForSeconds(0.2f);
        m_Mask.SetActive(false);
    }

    private IEnumerator IHideResultAnim(System.Action onFinish)
    {
        // With no characters ever created, the callback still runs at once so the caller is not
        // left waiting.
        if (m_Charas == null)
        {
            onFinish();
            yield break;
        }

        for (int i = 0; i < m_Charas.Count; ++i)
        {
            Transform trans = m_Charas[i].transform;
            CharacterAnimeController animCtrl = m_Charas[i].GetComponent<CharacterAnimeController>();
            
            animCtrl.PlayAnime("RunAnime");

            // Characters left of centre face left and run 2000 units left; the rest run 2000 units
            // right. Each run takes one second.
            if (trans.localPosition.x < 0)
            {
                trans.localScale = new Vector3(-1, 1, 1);
                HOTween.To(m_Charas[i].transform, 1f, new TweenParms()
                    .Prop("localPosition", new Vector3(trans.localPosition.x - 2000, trans.localPosition.y, 0))
                 );
            }
            else
            {
                trans.localScale = new Vector3(1f, 1f, 1f);
                HOTween.To(m_Charas[i].transform, 1f, new TweenParms()
                    .Prop("localPosition", new Vector3(trans.localPosition.x + 2000, trans.localPosition.y, 0))
                 );
            }
        }

        // Waits for the one-second run-off tweens before hiding the characters and reporting
        // completion.
        yield return new WaitForSeconds(1f);

        for (int i = 0; i < m_Charas.Count; ++i)
        {
            if (m_Charas[i].gameObject)
            {
                m_Charas[i].gameObject.SetActive(false);
            }
        }

        onFinish();
    }

    public void MatchingMode()
    {
        transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Gets a character object: a new child when the list is missing or empty, otherwise the
    /// character at index 0, which is unregistered and removed from the list for reuse. It starts
    /// 2000 units left, at the jump point's height, and only moves once its avatar has loaded.
    /// </summary>
    public void AddNewMember(AvatarAppearance appearance, System.Action animFinish, bool isFake)
    {
        GameObject chara;
        m_Mask.SetActive(true);
        if (m_Charas == null)
        {
            m_Charas = new List<GameObject>();
            chara = NGUITools.AddChild(gameObject, m_CharaPrefab);
        }
        else if (m_Charas.Count > 0)
        {
            chara = m_Charas[0];
            ShareTexture.Instance.UnregAvatarController(chara.GetComponent<AvatarController>());
            m_Charas.RemoveAt(0);
        }
        else
        {
            chara = NGUITools.AddChild(gameObject, m_CharaPrefab);
        }
        Transform trans = chara.transform;

        trans.localPosition = new Vector3(-2000f, m_JumpPoint.localPosition.y, 0f);
        trans.localScale = Vector3.one;
        chara.SetActive(true);

        AvatarController avatarController = chara.GetComponent<AvatarController>();
        ShareTexture.Instance.RegAvatarController(avatarController);
        avatarController.LoadAvatar(appearance, isFake);
        // Texture sharing and the run animation wait until the avatar finishes loading.
        avatarController.OnLoadEnd(() =>
            {
                chara.SetActive(true);
                ShareTexture.Instance.Add(appearance, isFake);
                CharacterAnimeController animCtrl = chara.GetComponent<CharacterAnimeController>();
                animCtrl.PlayAnime("RunAnime");

                // 跑動
                StartCoroutine(IAddNewMemberAnim(trans, animCtrl, animFinish));
            });
    }

    /// <summary>
    /// Runs to m_JumpPoint linearly in 0.8 seconds, then follows a curve through m_JumpPoint2 to
    /// m_DesPoint in 1.1 seconds. Each wait matches its tween length, so the steps run in sequence.
    /// The character ends hidden and goes back on the end of m_Charas before onFinish runs.
    /// </summary>
    private IEnumerator IAddNewMemberAnim(Transform trans, CharacterAnimeController animCtrl, System.Action onFinish)
    {
        // 跑動
        HOTween.To(trans, 0.8f,
                   new TweenParms()
                   .Prop("localPosition", m_JumpPoint.localPosition)
                   .Ease(EaseType.Linear));
        yield return new WaitForSeconds(0.8f);

        // 跳pose
        Vector3[] path = new Vector3[3];
        path[0] = m_JumpPoint.localPosition;
        path[1] = m_JumpPoint2.localPosition;
        path[2] = m_DesPoint.localPosition;

        HOTween.To(trans, 1.1f,
                   new TweenParms()
                   .Prop("localPosition", new PlugVector3Path(path, EaseType.Linear, PathType.Curved))
                   .Ease(EaseType.Linear));
        animCtrl.PlayAnime("JumpToMachineAnime");
        yield return new WaitForSeconds(1.1f);

        trans.gameObject.SetActive(false);
        SoundManager.Instance.PlaySE("Sound/SE/se_btn_tap2");

        m_Charas.Add(trans.gameObject);

        onFinish();
    }
}
