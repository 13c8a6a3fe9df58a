// Stand-in for HOTween's ease equations (Holoville.HOTween.Core.Easing): t in 0..1 to eased progress.
using System;
namespace Holoville.HOTween.Core.Easing
{
	public static class EaseFunc
	{
		public static float Evaluate(EaseType ease, float t)
		{
			switch (ease) {
			case EaseType.Linear: return t;
			case EaseType.EaseInSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
			case EaseType.EaseOutSine: return (float)Math.Sin(t * Math.PI / 2);
			case EaseType.EaseInOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1);
			case EaseType.EaseInQuad: return In(t, 2);
			case EaseType.EaseOutQuad: return Out(t, 2);
			case EaseType.EaseInOutQuad: return InOut(t, 2);
			case EaseType.EaseInCubic: return In(t, 3);
			case EaseType.EaseOutCubic: return Out(t, 3);
			case EaseType.EaseInOutCubic: return InOut(t, 3);
			case EaseType.EaseInQuart: return In(t, 4);
			case EaseType.EaseOutQuart: return Out(t, 4);
			case EaseType.EaseInOutQuart: return InOut(t, 4);
			case EaseType.EaseInQuint: return In(t, 5);
			case EaseType.EaseOutQuint: return Out(t, 5);
			case EaseType.EaseInOutQuint: return InOut(t, 5);
			case EaseType.EaseInExpo: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
			case EaseType.EaseOutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
			case EaseType.EaseInOutExpo: return t <= 0 ? 0 : t >= 1 ? 1 : t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2 : (2 - (float)Math.Pow(2, -20 * t + 10)) / 2;
			case EaseType.EaseInCirc: return 1 - (float)Math.Sqrt(1 - t * t);
			case EaseType.EaseOutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
			case EaseType.EaseInOutCirc: return t < 0.5f ? (1 - (float)Math.Sqrt(1 - 4 * t * t)) / 2 : ((float)Math.Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1) / 2;
			case EaseType.EaseInElastic: return 1 - Elastic(1 - t);
			case EaseType.EaseOutElastic: return Elastic(t);
			case EaseType.EaseInOutElastic: return t < 0.5f ? (1 - Elastic(1 - 2 * t)) / 2 : (1 + Elastic(2 * t - 1)) / 2;
			case EaseType.EaseInBack: return t * t * (2.70158f * t - 1.70158f);
			case EaseType.EaseOutBack: { float u = t - 1; return 1 + u * u * (2.70158f * u + 1.70158f); }
			case EaseType.EaseInOutBack: { const float s = 2.5949095f; return t < 0.5f ? 2 * t * t * ((s + 1) * 2 * t - s) : ((2 * t - 2) * (2 * t - 2) * ((s + 1) * (2 * t - 2) + s) + 2) / 2; }
			case EaseType.EaseInBounce: return 1 - Bounce(1 - t);
			case EaseType.EaseOutBounce: return Bounce(t);
			case EaseType.EaseInOutBounce: return t < 0.5f ? (1 - Bounce(1 - 2 * t)) / 2 : (1 + Bounce(2 * t - 1)) / 2;
			}
			return t;
		}

		static float In(float t, int p) { return (float)Math.Pow(t, p); }
		static float Out(float t, int p) { return 1 - (float)Math.Pow(1 - t, p); }
		static float InOut(float t, int p) { return t < 0.5f ? (float)Math.Pow(2 * t, p) / 2 : 1 - (float)Math.Pow(2 - 2 * t, p) / 2; }
		static float Elastic(float t) { return t <= 0 ? 0 : t >= 1 ? 1 : (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1); }
		static float Bounce(float t)
		{
			const float n = 7.5625f, d = 2.75f;
			if (t < 1 / d) return n * t * t;
			if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
			if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
			t -= 2.625f / d; return n * t * t + 0.984375f;
		}
	}
}
