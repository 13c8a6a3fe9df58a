/*
 * Displays one entry as a name label plus a level icon that is loaded asynchronously. Set starts a
 * load request and moves to phase 1; Update polls the loader each frame and, once it reports
 * loaded, shows the texture and returns to phase 0. OnClick passes the index stored by SetData to
 * the callback stored with it, and OnDestroy releases the requested resource.
 */
using System;
using UnityEngine;
using Beltelio;
using Solnelix.Models;

public class GamePlantSet : MonoBehaviour
{
	#pragma warning disable 0169
    [SerializeField]
    UILabel m_Title;
    [SerializeField]
    UITexture m_Level;
    [SerializeField]
    GameObject m_Effect;

    [SerializeField]
    int m_LevelMax = 10;
    #pragma warning restore 0169

    int m_Phase;
    bool m_IsLoaded;
    SLoadObj m_Loader;
    protected Action<int> m_click;
    protected int m_index;

    void Start() {
    }

    protected void Update() {
        switch (m_Phase) {
            case 0:
                break;
            case 1:
                if (m_Loader.isLoaded) {
                    m_Level.gameObject.SetActive(true);
                    m_Level.mainTexture = m_Loader.getTexture2D();
                    m_Level.MakePixelPerfect();
                    m_IsLoaded = true;
                    m_Phase = 0;
                }
                break;
        }
    }

    public void OnClick() {
        if (m_click != null) {
            m_click(m_index);
        }
    }

    public void Set(int type, int level, string name) {
        if (m_Title != null) {
            m_Title.text = name;
        }

        // The level is capped at m_LevelMax: type 3, level 12 and a max of 10 give
        // "GameLevelIcon/plant_03_10".
        int l = level;
        if (l > m_LevelMax) {
            l = m_LevelMax;
        }
        const string kPathFormat = "GameLevelIcon/plant_{0}_{1}";

        string path = string.Format(kPathFormat, type.ToString("00"), l.ToString("00"));
        // The icon stays hidden until Update applies the loaded texture; with a level of 0 or
        // below no load is started, so it stays hidden.
        m_Level.gameObject.SetActive(false);

        if (l > 0) {
            m_Loader = ResourceManager.Instance.LoadRequestStr(path);
            m_IsLoaded = false;
            m_Phase = 1;
        }
    }

    public void SetData(int index, ClassData data, Action<int> click) {
        m_index = index;
        m_click = click;
        int level=0;
        // Without mastery data the level is 0, so no icon is shown.
        if (data.Mastery != null) {
            level=data.Mastery.MasteryLevel;
        }
        Set((int)data.MiniGameType, level, data.Name);
    }

    void OnDestroy() {
        m_Level.mainTexture = null;
        if (m_Loader != null) {
            ResourceManager.Instance.Release(m_Loader.resourceId);
        }
    }
}
