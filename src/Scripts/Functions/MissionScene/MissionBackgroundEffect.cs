/*
 * Forwards the end of a background transition to the mission scene controller.
 */
using UnityEngine;

public class MissionBackgroundEffect : MonoBehaviour
{
    private void OnTransitionComplete()
    {
        ZendeTra.MissionSceneController.Instance.OnChangeBackgroundFinish();
    }
}
