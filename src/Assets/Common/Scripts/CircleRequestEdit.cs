/*
 * Shows and edits a circle's join-request setting. Setting RequestType stores the value and swaps
 * the sprite. The policy button opens a selection popup, and the popup's result is written back
 * through the same setter.
 */
using UnityEngine;

public class CircleRequestEdit : MonoBehaviour
{
    [SerializeField]
    UISprite RequestSprite;

    private eCircleRequestType _RequestType = eCircleRequestType.None;
    public bool UseNoneSelect = true;

    public bool UseNoSelect = false;

    public eCircleRequestType RequestType
    {
        get { return _RequestType; }
        set
        {
            _RequestType = value;

            // Any value other than Auto, Judge or No, including None, falls back to this sprite.
            string spriteName = "noselect";

            switch (_RequestType)
            {
                case eCircleRequestType.Auto:
                    spriteName = "request_auto";
                    break;

                case eCircleRequestType.Judge:
                    spriteName = "request_judge";
                    break;

                case eCircleRequestType.No:
                    spriteName = "request_no";
                    break;
            }

            RequestSprite.spriteName = spriteName;
        }
    }

    public void OnChangePolicyButton()
    {
        PopUp.CreateCircleRequestSelectPopup(RequestType, UseNoSelect, UseNoneSelect, (result) =>
        {
            RequestType = result;
        });
    }
}
