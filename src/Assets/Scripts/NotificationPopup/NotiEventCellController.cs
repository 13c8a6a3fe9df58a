/*
 * Fills one event banner cell from an EventBannerData and then applies its banner texture once
 * that texture has loaded. UpdateCellData requests the texture as an asset bundle, sets the title,
 * new-mark, category, hold period and background color, and sets _phase to 1. Update then polls
 * the loader each frame and applies the texture once loading has finished. OnDestroy clears the
 * texture reference.
 */
using UnityEngine;
using System;

/// <summary>
/// Noti event cell controller.
/// </summary>
public class NotiEventCellController : MonoBehaviour
{
    [SerializeField] private UITexture  _newsTexture;
    [SerializeField] private Transform  _alertMarkTrans;
    [SerializeField] private UILabel    _nameLabel;
    [SerializeField] private UILabel    _timeSpanLabel;
    [SerializeField] private GameObject _spanRoot;
    [SerializeField] private UILabel    _startTimeLabel;
    [SerializeField] private UILabel    _endTimeLabel;
    [SerializeField] private GameObject _categoryRoot;
    [SerializeField] private UILabel    _categoryLabel;
    [SerializeField] private UISprite   _bgSprite;
    [SerializeField] private GameObject _noBannerRoot;
    [SerializeField] private UILabel    _bannerTitleLabel;
    /// <summary>
    /// Background color used when the event item has no category color.
    /// </summary>
    [SerializeField] private Color      _categoryDefaultColor;

    /// <summary>
    /// 0 means idle until UpdateCellData runs, and 1 means waiting for the loader. Update raises it
    /// to 2 after applying the texture; no case matches 2, so Update does nothing from then on.
    /// </summary>
    private int _phase = 0;
    /// <summary>
    /// Pending banner texture request, set by UpdateCellData and read by SetTexture.
    /// </summary>
    private SLoadObj _loader;

    void Update()
    {
        switch (_phase)
        {
            case 0: return;
            case 1:
                // A null loader does not wait here; SetTexture then returns without change and the
                // phase still advances.
                if (_loader != null && _loader.isLoaded == false)
                    return;
                SetTexture();
                _phase ++;
                break;
        }
    }

    /// <summary>
    /// Uses the cell data.
    /// </summary>
    /// <param name="neData">Ne data.</param>
    public void UpdateCellData(EventBannerData neData)
    {
        // The path comes from the asset name, e.g. "ev01" gives "Textures/BannerNews/ev01". A
        // second call replaces _loader, so only the newest request is polled.
        _loader = ResourceManager.Instance.LoadRequestStr(
            string.Format ("Textures/BannerNews/{0}", neData.EventItem.AssetName),
            string.Empty,
            EResDataType.ASSET_BUNDLE
        );

        // A non-empty banner title shows the no-banner root with that title; an empty one blanks
        // the label and hides the root. Both objects are optional here, so each is null-checked.
        if (string.IsNullOrEmpty (neData.EventItem.BannerTitle) == false) {
            if (_bannerTitleLabel != null)
                _bannerTitleLabel.text = neData.EventItem.BannerTitle;

             if (_noBannerRoot != null)
                  _noBannerRoot.SetActive (true);

        } else {
            if (_bannerTitleLabel != null)
                _bannerTitleLabel.text = string.Empty;
             if (_noBannerRoot != null)
                _noBannerRoot.SetActive (false);
        }

        _alertMarkTrans.gameObject.SetActive(neData.isNew);

        if (string.IsNullOrEmpty (neData.EventItem.CategoryText) == false) {
            _categoryLabel.text = neData.EventItem.CategoryText;
            // SetActive is called only when the hierarchy state differs from the wanted one.
            if (_categoryRoot.activeInHierarchy == false) {
                _categoryRoot.SetActive (true);
            }
        } else {
            if (_categoryRoot.activeInHierarchy == true) {
                _categoryRoot.SetActive (false);
            }
        }

        if (neData.EventItem.ExistsEventHoldDisplay) {
            // Start and end are shown in the "yyyy/MM/dd HH:mm" format.
            _startTimeLabel.text = neData.EventItem.EventStartDate.ToString ("yyyy/MM/dd HH:mm");
            _endTimeLabel.text = neData.EventItem.EventEndDate.ToString ("yyyy/MM/dd HH:mm");
            if (_spanRoot.activeInHierarchy == false) {
                _spanRoot.SetActive (true);
            }
        } else {
            if (_spanRoot.activeInHierarchy == true) {
                _spanRoot.SetActive (false);
            }
        }

        // This is set after the loader request, so the next Update begins polling that request.
        _phase = 1;

        if (string.IsNullOrEmpty (neData.EventItem.CategoryColor) == false) {
            // The "#" is stripped, e.g. "#FF8800" becomes "FF8800", and then the hex digits are
            // parsed from index 0.
            string colorCode = neData.EventItem.CategoryColor.Replace ("#", string.Empty);
            _bgSprite.color = NGUIText.ParseColor(colorCode, 0);
        } else {
            _bgSprite.color = _categoryDefaultColor;
        }
    }

    private void SetTexture ()
    {
        if (_loader == null)
            return;

        // A null texture leaves whatever texture the widget already shows.
        Texture2D image = _loader.getTexture2D ();
        if (image != null) {
            _newsTexture.mainTexture = image;
        }
    }

    private void OnDestroy ()
    {
        // Drops the widget's reference to the loaded texture when the cell is destroyed.
        _newsTexture.mainTexture = null;
    }
}
