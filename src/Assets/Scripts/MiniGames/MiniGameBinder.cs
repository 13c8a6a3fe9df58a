using System;
using System.Collections.Generic;
using Beltelio.SemanticEvent;
using Beltelio.SemanticEvent.Runtime;

namespace Solnelix.MiniGames
{
    /// <summary>
    /// ミニゲームのイベントを画面側（IBaseQuizHandle など）のメソッドへ結び付けます。
    /// 振る舞いは「show players when game start」「when game start, show players」の形の文で書きます。
    /// </summary>
    public static class MiniGameBinder
    {
        private sealed class Binding
        {
            public WeakReference View;
            public CallSite[] Sites;
        }

        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<MiniGame, List<Binding>> _sBindings =
            new System.Runtime.CompilerServices.ConditionalWeakTable<MiniGame, List<Binding>>();

        public static void BindBehavior(MiniGame game, object view, params string[] behaviors)
        {
            var sites = new List<CallSite>();
            foreach (var source in behaviors)
            {
                foreach (var behavior in Compile(source))
                {
                    sites.Add(new CallSite(view.GetType(), behavior, _ => { }));
                }
            }
            _sBindings.GetOrCreateValue(game).Add(new Binding { View = new WeakReference(view), Sites = sites.ToArray() });
        }

        public static void RaiseEvent(MiniGame game, string eventName, object[] parameters)
        {
            List<Binding> bindings;
            if (!_sBindings.TryGetValue(game, out bindings)) { return; }

            foreach (var binding in bindings.ToArray())
            {
                var view = binding.View.Target;
                var unityObject = view as UnityEngine.Object;
                if (view == null || ((object)unityObject != null && unityObject == null))
                {
                    bindings.Remove(binding);
                    continue;
                }
                foreach (var site in binding.Sites)
                {
                    site.GetEventDelegate(eventName, parameters)(view);
                }
            }
        }

        private static SemanticBehavior[] Compile(string source)
        {
            return new Compilation(source).Compile();
        }
    }
}
