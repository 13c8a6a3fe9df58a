/*
 * Switches on the left, right and center smoke objects together when SmokeStart is called.
 */
using UnityEngine;

public class GomibakoAnimationController : MonoBehaviour
{
    public GameObject smokeLeft;
    public GameObject smokeRight;
    public GameObject smokeCenter;
    public void SmokeStart()
    {
        smokeLeft.SetActive(true);
        smokeRight.SetActive(true);
        smokeCenter.SetActive(true);
    }
}
