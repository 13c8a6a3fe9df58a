// Stand-in for NGUI's UIRect: the base of widgets and panels; anchors are not laid out.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
	public void UpdateAnchors() { }
}
