/*
 * Records which data page a pooled page grid shows; -1 means the page is unused.
 */
using UnityEngine;

public class PageController : MonoBehaviour {
    public int PageIndex;
}
