/*
 * Looks up a banner texture under Textures/BannerNews/ by the entry's EventItem.AssetName and
 * shows it; if none loads, the previous texture stays.
 */
using UnityEngine;

public class EventBannerCellController : MonoBehaviour
{
    [SerializeField]
    UITexture _newsTexture;

    public void UpdateCellData(EventBannerData neData)
    {
        Texture2D texture = Resources.Load<Texture2D>("Textures/BannerNews/" + neData.EventItem.AssetName);
        if (texture != null)
        {
            _newsTexture.mainTexture = texture;
        }

    }
}
