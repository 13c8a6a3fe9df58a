/*
 * Shows a campaign banner loaded from an asset bundle, covered by a mask sprite once the redeem
 * limit is reached. UpdateCellData starts the load and sets phase 1. Update polls the loader each
 * frame, and once it reports loaded (or there is no loader) it applies the texture and moves past
 * phase 1, so this happens once per request.
 */
using UnityEngine;
using Solnelix.Models;
using ZendeTra;

public class CampaignCodeCellController : BaseMenuCellController {
    #region Inspector
    [SerializeField]
    private UISprite _maskSprite = null;

    [SerializeField]
    private UITexture _bannerTexture = null;

    #endregion Inspector

    private int _phase;
    private SLoadObj _loader;
    private bool _mask;

    private void Awake()
    {
        // Both stay hidden until SetTexture runs, so no empty banner shows while the bundle loads.
        _maskSprite.gameObject.SetActive(false);
        _bannerTexture.gameObject.SetActive(false);
    }
    // Update is called once per frame
    void Update ()
    {
        switch (_phase)
        {
            case 0:
                break;
            case 1:
                if(_loader != null && !_loader.isLoaded)
                {
                    break;
                }
                SetTexture();
                ++_phase;
                break;
            default:
                break;
        }
    }

    public void UpdateCellData(RedeemOption option)
    {
        _loader = ResourceManager.Instance.LoadRequestStr(( "Textures/BannerCampaign/" + option.AssetName), string.Empty, EResDataType.ASSET_BUNDLE, false);
        // The mask is on when the count has reached or passed the limit, e.g. 3 redeemed of a
        // limit of 3 gives true.
        _mask = (option.CurrentRedeemCount >= option.RedeemLimit);
        _phase = 1;
    }

    private void SetTexture ()
    {
        if (_loader == null) return;
        Texture2D tex = _loader.getTexture2D();
        if(tex != null)
        {
            _bannerTexture.mainTexture = tex;
        }

        _maskSprite.gameObject.SetActive(_mask);
        _bannerTexture.gameObject.SetActive(true);
    }

    private void OnDestroy()
    {
        _bannerTexture.mainTexture = null;
    }
}
