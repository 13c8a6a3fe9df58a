/*
 * Abstract page indicator that list controllers drive through Begin and Set.
 */
using UnityEngine;

public abstract class BasePagerController : MonoBehaviour
{
    public abstract void Begin(int count, int startIndex);
    public abstract void Set(int current);
}
