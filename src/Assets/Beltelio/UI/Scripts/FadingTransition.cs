using System;
using System.Collections;
using UnityEngine;

namespace Beltelio.UI
{
    /// <summary>
    /// Fades the old page out and the new one in (the alpha of their root UIPanel), half the duration each.
    /// </summary>
    public class FadingTransition : INavigationTransition
    {
        private readonly float _duration;
        private Action _started;
        private Action _completed;

        public FadingTransition(float duration)
        {
            _duration = Mathf.Max(0f, duration);
        }

        public FadingTransition OnTransitionStart(Action action)
        {
            _started += action;
            return this;
        }

        public FadingTransition OnTransitionCompleted(Action action)
        {
            _completed += action;
            return this;
        }

        public void Begin()
        {
            if (_started != null)
            {
                _started();
            }
        }

        public IEnumerator Hide(Transform content)
        {
            return Fade(content, 1f, 0f);
        }

        public IEnumerator Show(Transform content)
        {
            return Fade(content, 0f, 1f);
        }

        public void End()
        {
            if (_completed != null)
            {
                _completed();
            }
        }

        private IEnumerator Fade(Transform content, float from, float to)
        {
            var half = _duration * 0.5f;
            var panel = content != null ? content.GetComponent<UIPanel>() : null;
            for (var t = 0f; t < half; t += Time.deltaTime)
            {
                if (panel != null)
                {
                    panel.alpha = Mathf.Lerp(from, to, t / half);
                }
                yield return null;
            }

            if (panel != null)
            {
                panel.alpha = to;
            }
        }
    }
}
