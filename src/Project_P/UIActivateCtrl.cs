/*
 * Always reports inactive: IsActive returns false unconditionally.
 */
using UnityEngine;

public class UIActivateCtrl : MonoBehaviour {
    public bool IsActive()
    {
        return false;
    }
}
