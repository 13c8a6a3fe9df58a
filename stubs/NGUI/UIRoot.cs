// Stand-in for NGUI's UIRoot: the top of an NGUI hierarchy (no screen scaling is done).
public class UIRoot : UnityEngine.MonoBehaviour { }
