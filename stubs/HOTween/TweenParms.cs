// Stand-in for HOTween's TweenParms (Holoville.HOTween.TweenParms): the chained options of a tween.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal EaseType easeType = HOTween.defEaseType;
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType;
		internal TweenDelegate.TweenCallback onUpdate, onComplete;
		internal TweenDelegate.TweenCallbackWParms onCompleteP;
		internal object[] onCompleteArgs;

		public TweenParms Prop(string p_propName, object p_endVal) { props.Add(new KeyValuePair<string, object>(p_propName, p_endVal)); return this; }
		public TweenParms Ease(EaseType p_easeType) { easeType = p_easeType; return this; }
		public TweenParms Delay(float p_delay) { delay = p_delay; return this; }
		public TweenParms Loops(int p_loops) { loops = p_loops; return this; }
		public TweenParms Loops(int p_loops, LoopType p_loopType) { loops = p_loops; loopType = p_loopType; return this; }
		public TweenParms OnUpdate(TweenDelegate.TweenCallback f) { onUpdate = f; return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallback f) { onComplete = f; return this; }
		// At least one parm, so that a parameterless `delegate { }` binds only to the overload above under Roslyn.
		public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms f, object p0, params object[] p)
		{
			onCompleteP = f;
			onCompleteArgs = new object[p.Length + 1];
			onCompleteArgs[0] = p0;
			p.CopyTo(onCompleteArgs, 1);
			return this;
		}
	}
}
