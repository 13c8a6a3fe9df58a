/*
 * Shows or hides a check-mark sprite on one answer entry.
 */
using UnityEngine;

public class CheckAnswerItem : MonoBehaviour
{
    public UISprite sprCheck;

    public void ShowCheck(bool isShow)
    {
        sprCheck.gameObject.SetActive(isShow);
    }
}
