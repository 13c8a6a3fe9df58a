/*
 * Shows one FAQ image loaded from an asset bundle and writes the cell's height back into the data
 * object. UpdateCellData starts a load only while no loader exists, so a reused cell keeps its
 * first loader, and it sets phase 1. Update waits for the loader, assigns the texture and then
 * advances past phase 1.
 */
using UnityEngine;

public class FAQImageCellController : MonoBehaviour {
    [SerializeField]
    private UITexture _imgTexture = null;
    private int _phase;
    private SLoadObj _loader;

    // Update is called once per frame
    void Update () {
        switch (_phase)
        {
            case 0:
                break;
            case 1:
                if (_loader != null && !_loader.isLoaded)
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

    public void UpdateCellData(FAQImageData iData)
    {
	    if(_loader == null)
		{
	        _loader = ResourceManager.Instance.LoadRequestStr(iData.Name, string.Empty, EResDataType.ASSET_BUNDLE, false);
	        _phase = 1;
	    }

        
        if(_imgTexture != null)
        {
            // Height is the texture widget's height plus 50, and the widget is centred in that
            // span: a height of 200 gives Height 250 and y -125.
            iData.Height = _imgTexture.height + 50;
            Vector3 pos = _imgTexture.transform.localPosition;
            pos.y = -iData.Height / 2;
            _imgTexture.transform.localPosition = pos;
        }
    }
	
	private void SetTexture ()
    {
        if (_loader == null) return;
        Texture2D tex = _loader.getTexture2D();
        if (tex != null && _imgTexture != null)
        {
            _imgTexture.mainTexture = tex;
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
