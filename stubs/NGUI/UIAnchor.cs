// Stand-in for NGUI's UIAnchor: pins an object to a screen side; nothing is laid out without a screen.
public class UIAnchor : UnityEngine.MonoBehaviour { }
