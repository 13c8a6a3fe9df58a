// Stand-in for HOTween's callback types (Holoville.HOTween.Core.TweenDelegate, Holoville.HOTween.TweenEvent).
namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
		public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
	}
}

namespace Holoville.HOTween
{
	public class TweenEvent
	{
		public readonly IHOTweenComponent tween;
		public readonly object[] parms;
		internal TweenEvent(IHOTweenComponent tween, object[] parms) { this.tween = tween; this.parms = parms; }
	}
}
