using Beltelio.UI;
using UnityEngine;

/// <summary>
/// PopUp のベースページ。
/// </summary>
public abstract class PopupBase : Page
{
    /// <summary>
    /// 管理用ユニークID
    /// </summary>
    [HideInInspector]
    public int UniqueID = 0;

    /// <summary>
    /// 終了させたか？
    /// </summary>
    protected bool m_IsDone = false;
    /// <summary>
    /// Set only by Init; tells OnDisable whether a saved back key state exists to restore.
    /// </summary>
    protected bool m_IsSet = false;
    
    /// <summary>
    /// 属しているウィンドウの UI のカメラをいじるための準備
    /// </summary>
    /// <param name="baseCameraDepth"></param>
    /// <param name="position"></param>
    public abstract void Config(int baseCameraDepth, Vector3 position);

    // バックキー有効フラグ (初期値は有効)
    protected bool m_EnableBackKey = true;
    
    /// <summary>
    /// 初期設定
    /// </summary>
    /// <param name="data"></param>
    public virtual void OnSet(object data)
    {
    }

    /// <summary>
    /// 初期設定
    /// </summary>
    protected void Init()
    {
        // バックキーの設定を待避し、無効にします。
        m_EnableBackKey = GlobalUIController.Instance.EnableBackKey;
        // The back key stays off while this popup is open; OnDisable restores the saved value only
        // once m_IsSet is true.
        GlobalUIController.Instance.EnableBackKey = false;
        m_IsSet = true;
    }

    /// <summary>
    /// ポップアップを閉じます。
    /// </summary>
    public virtual void Close(CloseType type)
    {
        // The window's popup state is closed before PopUp.Close is handed this popup.
        Window.GetWindow(this).ClosePopup(type);

        PopUp.Close(this);
    }

    protected virtual void OnBackButtonPressed()
    {
        Debug.Log("OnBackButtonPressed : " + GlobalUIController.Instance.EnableBackKey + " : " + this.name);

        if (CatalogueComp.QuestLevel == CatalogueComp.Level.TUTORIAL_RUNNING)
        {
            return;
        }
    }
    

    protected virtual void OnDestroy()
    {
        Debug.Log("OnDestroy(" + this.name + ")");

        base.OnDestory();
    }
}
