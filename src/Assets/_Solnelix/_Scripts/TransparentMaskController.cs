/*
 * Singleton switch for a mask object. IsMask stores the flag and activates or deactivates the
 * mask. SetMask changes only the mask, so IsMask can then report a different state.
 */
using UnityEngine;

public class TransparentMaskController : MonoBehaviour
{
	[SerializeField] GameObject _mask;
	
	public static TransparentMaskController Instance { get; private set; }
	
	void Awake()
	{
		Instance = this;
	}
	
	private static TransparentMaskController instance;
	private TransparentMaskController() {}

	private bool _isMask;
	
	public bool IsMask{ 
		set{
			_isMask = value;
			if(_isMask)
			{
				_mask.SetActive(true);		
			}
			else
			{
				_mask.SetActive(false);
			}
		} 
		get {
			return _isMask;
		} 
	}

    public void SetMask(bool isMask)
    {
        _mask.SetActive(isMask);
    }
}
