// Stand-in for DOTween (Demigiant): a small tween engine with the members that the game calls. Tweens play
// from their creation, stepped each frame by one updater behaviour in the scene, so that they end with it.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core { }
namespace DG.Tweening.Plugins { }
namespace DG.Tweening.Plugins.Options { }
namespace DG.Tweening.Plugins.Core.PathCore { }

namespace DG.Tweening
{
	/// <summary>
	/// Only five eases exist in this stub, unlike DOTween's full set. Any value other than Linear
	/// and the three sine curves uses the OutQuad curve p(2 - p).
	/// </summary>
	public enum Ease { OutQuad, Linear, InSine, OutSine, InOutSine }

	public enum LoopType { Yoyo }

	public enum LogBehaviour { ErrorsOnly }

	public class Tween
	{
		Func<Vector3> getter;
		Action<Vector3> setter;
		Vector3 start, end;
		internal float duration, time;
		internal Ease ease;
		float delay;
		int loops = 1;
		bool relative, speedBased;
		internal bool begun, playing = true, killed;
		Action onComplete;

		internal Tween(Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration)
		{
			(this.getter, this.setter, this.end, this.duration) = (getter, setter, end, duration);
			DOTween.Tweens().Add(this);
		}

		public Tween SetRelative() { relative = true; return this; }
		public Tween SetSpeedBased() { speedBased = true; return this; }
		public Tween SetEase(Ease ease) { this.ease = ease; return this; }
		public Tween SetDelay(float delay) { this.delay = delay; return this; }
		/// <summary>
		/// The loopType is ignored, and odd loops always play backwards. That matches LoopType.Yoyo
		/// in DOTween, the only loop type this stub defines.
		/// </summary>
		public Tween SetLoops(int loops, LoopType loopType) { this.loops = loops; return this; }
		public Tween OnComplete(Action action) { onComplete = action; return this; }
		public Tween Play() { playing = true; return this; }
		public void Pause() => playing = false;
		public void Kill() => killed = true;
		public float Duration() => duration * loops;

		// Sets the value at this time of the tween's timeline, its delay included.
		internal void Goto(float t)
		{
			if (t < delay)
				return;
			if (!begun)
			{
				begun = true;
				Begin();
			}
			int all = loops < 0 ? int.MaxValue : loops;
			float played = t - delay;
			bool done = played >= duration * all;
			int loop = done ? all - 1 : (int)(played / duration);
			float p = done ? 1 : played / duration - loop;
			if (loop % 2 == 1)
				p = 1 - p;
			Apply(ease switch
			{
				Ease.Linear => p,
				Ease.InSine => 1 - MathF.Cos(p * MathF.PI / 2),
				Ease.OutSine => MathF.Sin(p * MathF.PI / 2),
				Ease.InOutSine => (1 - MathF.Cos(p * MathF.PI)) / 2,
				_ => p * (2 - p)
			});
			if (done)
			{
				killed = true;
				onComplete?.Invoke();
			}
		}

		void Begin()
		{
			start = getter == null ? default : getter();
			if (relative)
				end += start;
			if (speedBased)
				duration = (end - start).magnitude / duration;
		}

		internal virtual void Apply(float p) => setter(start + (end - start) * p);
	}

	public class Sequence : Tween
	{
		List<(float at, Tween tween)> tweens = new();
		float lastAppended;

		internal Sequence() : base(null, null, default, 0) => ease = Ease.Linear;

		public Sequence Append(Tween t) => Insert(lastAppended = duration, t);
		public Sequence Join(Tween t) => Insert(lastAppended, t);

		public Sequence Insert(float atPosition, Tween t)
		{
			DOTween.Tweens().Remove(t);
			tweens.Add((atPosition, t));
			duration = Math.Max(duration, atPosition + t.Duration());
			return this;
		}

		internal override void Apply(float p)
		{
			foreach (var (at, t) in tweens)
				if (t.begun || p * duration >= at)
					t.Goto(Math.Clamp(p * duration - at, 0, t.Duration()));
		}
	}

	public static class DOTween
	{
		static Updater updater;

		internal static List<Tween> Tweens()
		{
			if (updater == null || updater.gameObject.destroyed)
				updater = new GameObject("[DOTween]").AddComponent<Updater>();
			return updater.tweens;
		}

		/// <summary>
		/// In this stub Init ignores its three arguments and does nothing, whereas DOTween's Init
		/// sets up the engine with these options. Here the first tween creates the updater
		/// behaviour instead.
		/// </summary>
		public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) { }

		public static Tween To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) => new Tween(getter, setter, endValue, duration);

		public static Sequence Sequence() => new Sequence();
	}

	class Updater : MonoBehaviour
	{
		internal List<Tween> tweens = new();

		void Update()
		{
			foreach (var t in tweens.ToArray())
				if (t.playing && !t.killed)
					t.Goto(t.time += Time.deltaTime);
			tweens.RemoveAll(t => t.killed);
		}
	}

	public static class ShortcutExtensions
	{
		static Tween To(Func<float> getter, Action<float> setter, float end, float duration) => DOTween.To(() => new(getter(), 0, 0), v => setter(v.x), new(end, 0, 0), duration);

		public static Tween DOMove(this Transform t, Vector3 end, float duration) => DOTween.To(() => t.position, v => t.position = v, end, duration);
		public static Tween DOMoveX(this Transform t, float end, float duration) => To(() => t.position.x, x => t.position = new(x, t.position.y, t.position.z), end, duration);
		public static Tween DOMoveY(this Transform t, float end, float duration) => To(() => t.position.y, y => t.position = new(t.position.x, y, t.position.z), end, duration);
		public static Tween DOLocalMoveX(this Transform t, float end, float duration) => To(() => t.localPosition.x, x => t.localPosition = new(x, t.localPosition.y, t.localPosition.z), end, duration);
		public static Tween DOScaleY(this Transform t, float end, float duration) => To(() => t.localScale.y, y => t.localScale = new(t.localScale.x, y, t.localScale.z), end, duration);
		public static Tween DORotate(this Transform t, Vector3 end, float duration) => DOTween.To(() => t.rotation.eulerAngles, v => t.rotation = Quaternion.Euler(v), end, duration);
		public static Tween DOOrthoSize(this Camera c, float end, float duration) => To(() => c.orthographicSize, v => c.orthographicSize = v, end, duration);
		public static Tween DOFade(this CanvasGroup g, float end, float duration) => To(() => g.alpha, v => g.alpha = v, end, duration);
		public static Tween DOFade(this Image i, float end, float duration) => To(() => i.color.a, v => i.color.a = v, end, duration);
		public static Tween DOFillAmount(this Image i, float end, float duration) => To(() => i.fillAmount, v => i.fillAmount = v, end, duration);
	}
}
