using UnityEngine;

public class NotiImgCellController : MonoBehaviour
{
    [SerializeField]
    private UITexture _imgTexture = null;
    private SLoadObj _loader;

    void Update()
    {
        if (_loader == null || !_loader.isLoaded)
        {
            return;
        }
        Texture2D tex = _loader.getTexture2D();
        if (tex != null && _imgTexture != null)
        {
            _imgTexture.mainTexture = tex;
        }
        _loader = null;
    }

    public void UpdateCellData(NotiImgData iData)
    {
        _loader = ResourceManager.Instance.LoadRequestStr(iData.Name, string.Empty, EResDataType.ASSET_BUNDLE, false);

        if (_imgTexture != null)
        {
            iData.Height = _imgTexture.height + 50;
            Vector3 pos = _imgTexture.transform.localPosition;
            pos.y = -iData.Height / 2;
            _imgTexture.transform.localPosition = pos;
        }
    }

    private void OnDestroy()
    {
        if (_imgTexture != null)
        {
            _imgTexture.mainTexture = null;
        }
    }
}
