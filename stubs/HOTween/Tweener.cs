// Stand-in for HOTween's Tweener (Holoville.HOTween.Tweener): moves named fields/properties of one target
// from the values they hold when it starts to the values (or plug-in paths) its TweenParms gave.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;
using Holoville.HOTween.Plugins.Core;

namespace Holoville.HOTween
{
	public class Tweener : ABSTweenComponent
	{
		class PropTween { public MemberInfo member; public Type type; public ABSTweenPlugin plug; }

		readonly object _target;
		internal EaseType easeType;
		readonly List<PropTween> props = new List<PropTween>();

		public object target { get { return _target; } }

		internal Tweener(object target, float duration, TweenParms p)
		{
			_target = target;
			_duration = duration;
			easeType = p.easeType;
			SetOptions(p);
			const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
			foreach (var kv in p.props) {
				var members = target == null ? new MemberInfo[0] : target.GetType().GetMember(kv.Key, MemberTypes.Field | MemberTypes.Property, flags);
				var m = members.FirstOrDefault();
				if (m == null) { Debug.LogWarning("HOTween: " + (target == null ? "null" : target.GetType().Name) + " has no field or property '" + kv.Key + "'"); continue; }
				var pt = new PropTween { member = m, type = m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType };
				pt.plug = kv.Value as ABSTweenPlugin ?? new PlugValue(kv.Value);
				props.Add(pt);
			}
		}

		internal override void Startup()
		{
			if (TargetGone()) { Kill(); return; }
			foreach (var pt in props) pt.plug.Startup(Get(pt), pt.type);
		}

		internal override void ApplyAt(float local)
		{
			if (TargetGone()) { Kill(); return; }
			float t = _duration > 0 ? local / _duration : 1;
			foreach (var pt in props) Set(pt, pt.plug.Evaluate(EaseFunc.Evaluate(pt.plug.easeType ?? easeType, t)));
		}

		internal override bool Targets(object target) { return ReferenceEquals(_target, target); }

		bool TargetGone() { return _target is UnityEngine.Object o && o == null; }

		object Get(PropTween pt) { return pt.member is FieldInfo f ? f.GetValue(_target) : ((PropertyInfo)pt.member).GetValue(_target); }
		void Set(PropTween pt, object v)
		{
			if (pt.member is FieldInfo f) f.SetValue(_target, v); else ((PropertyInfo)pt.member).SetValue(_target, v);
		}
	}
}
