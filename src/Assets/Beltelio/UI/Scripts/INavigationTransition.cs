using System.Collections;
using UnityEngine;

namespace Beltelio.UI
{
    /// <summary>
    /// How a frame passes from one page to the next: Begin, Hide the old content (may be null),
    /// the frame swaps the pages, Show the new content, End (also called when the navigation fails).
    /// </summary>
    public interface INavigationTransition
    {
        void Begin();

        IEnumerator Hide(Transform content);

        IEnumerator Show(Transform content);

        void End();
    }
}
