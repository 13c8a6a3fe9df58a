/*
 * A component that adds no members beyond MonoBehaviour.
 */
using UnityEngine;

public class ItemEmptyController : MonoBehaviour {
}
