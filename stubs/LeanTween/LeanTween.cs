// Stand-in for the LeanTween library: tweens move their targets over the engine stand-in's simulated
// time and complete on a later frame, never inside the call that made them (easing is linear).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>The four numbers a tween moves between.</summary>
public struct V4
{
	public float x, y, z, w;
	public V4(float x, float y, float z = 0, float w = 0) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static V4 zero => new V4(0, 0);
	public static V4 operator +(V4 a, V4 b) => new V4(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w);
	public static V4 operator -(V4 a, V4 b) => new V4(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w);
	public static V4 operator *(V4 a, float d) => new V4(a.x * d, a.y * d, a.z * d, a.w * d);
}

public enum LeanTweenType { linear, easeOutQuad, easeOutBack }

public class LTDescr
{
	public int id { get; internal set; }
	internal Object target;
	internal float time, delay, elapsed;
	internal bool started, pingPong;
	internal Func<V4> getFrom;
	internal V4 from, to;
	internal Action<V4> apply;
	internal Action onComplete;
	internal Action<Vector2> onUpdateVector2;

	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
	public LTDescr setDelay(float delay) { this.delay = delay; return this; }
	public LTDescr setOnUpdate(Action<Vector2> onUpdate) { onUpdateVector2 = onUpdate; return this; }
	/// <summary>
	/// setEase and both named ease setters discard the requested curve and return the tween
	/// unchanged, unlike LeanTween, where these calls change the curve the tween follows.
	/// </summary>
	public LTDescr setEase(LeanTweenType easeType) => this;
	public LTDescr setEaseOutQuad() => this;
	public LTDescr setEaseOutBack() => this;
	public LTDescr setLoopPingPong() { pingPong = true; return this; }
}

public static class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static int lastId;

	static LeanTween()
	{
		Engine.FrameHooks += Step;
		Engine.ResetHooks += () => tweens.Clear();
	}

	static LTDescr Add(Object target, float time, Func<V4> getFrom, V4 to, Action<V4> apply)
	{
		var d = new LTDescr { id = ++lastId, target = target, time = time, getFrom = getFrom, to = to, apply = apply };
		tweens.Add(d);
		return d;
	}

	static void Step()
	{
		foreach (var d in tweens.ToList())
		{
			if (!tweens.Contains(d)) continue;
			if (d.target is null == false && !d.target) { tweens.Remove(d); continue; }
			d.elapsed += Time.deltaTime;
			if (d.elapsed < d.delay) continue;
			if (!d.started) { d.started = true; d.from = d.getFrom(); }
			float t = d.time <= 0 ? 1 : Mathf.Clamp01((d.elapsed - d.delay) / d.time);
			if (d.pingPong)
			{
				float cycle = ((d.elapsed - d.delay) / Math.Max(d.time, 1e-6f)) % 2f;
				t = cycle <= 1 ? cycle : 2 - cycle;
			}
			V4 v = d.from + (d.to - d.from) * t;
			d.apply?.Invoke(v);
			d.onUpdateVector2?.Invoke(new Vector2(v.x, v.y));
			if (t >= 1 && !d.pingPong)
			{
				tweens.Remove(d);
				d.onComplete?.Invoke();
			}
		}
	}

	public static void cancel(int uniqueId) => tweens.RemoveAll(d => d.id == uniqueId);
	/// <summary>Drops every tween that moves this object or one of its components; their completions never run.</summary>
	public static void cancel(GameObject gameObject) =>
		tweens.RemoveAll(d => d.target is GameObject go ? go == gameObject : (d.target as Component)?.gameObject == gameObject);

	public static LTDescr delayedCall(float delayTime, Action callback) =>
		Add(null, delayTime, () => V4.zero, V4.zero, null).setOnComplete(callback);

	public static LTDescr moveX(RectTransform rect, float to, float time) =>
		Add(rect, time, () => new V4(rect.anchoredPosition.x, 0), new V4(to, 0), v => rect.anchoredPosition.x = v.x);
	public static LTDescr moveY(RectTransform rect, float to, float time) =>
		Add(rect, time, () => new V4(rect.anchoredPosition.y, 0), new V4(to, 0), v => rect.anchoredPosition.y = v.x);
	public static LTDescr size(RectTransform rect, Vector2 to, float time) =>
		Add(rect, time, () => new V4(rect.sizeDelta.x, rect.sizeDelta.y), new V4(to.x, to.y), v => rect.sizeDelta = new Vector2(v.x, v.y));
	public static LTDescr scale(RectTransform rect, Vector3 to, float time) =>
		Add(rect, time, () => new V4(rect.localScale.x, rect.localScale.y, rect.localScale.z), new V4(to.x, to.y, to.z),
			v => rect.localScale = new Vector3(v.x, v.y, v.z));
	public static LTDescr alphaCanvas(CanvasGroup group, float to, float time) =>
		Add(group, time, () => new V4(group.alpha, 0), new V4(to, 0), v => group.alpha = v.x);
	public static LTDescr alpha(RectTransform rect, float to, float time)
	{
		Graphic g = rect.GetComponent<Graphic>();
		return Add(rect, time, () => new V4(g != null ? g.color.a : 1, 0), new V4(to, 0), v => { if (g != null) g.color.a = v.x; });
	}
	public static LTDescr color(RectTransform rect, Color to, float time)
	{
		Graphic g = rect.GetComponent<Graphic>();
		return Add(rect, time, () => g != null ? new V4(g.color.r, g.color.g, g.color.b, g.color.a) : V4.zero,
			new V4(to.r, to.g, to.b, to.a), v => { if (g != null) g.color = new Color(v.x, v.y, v.z, v.w); });
	}
	public static LTDescr value(GameObject gameObject, Vector2 from, Vector2 to, float time) =>
		Add(gameObject, time, () => new V4(from.x, from.y), new V4(to.x, to.y), null);
}
