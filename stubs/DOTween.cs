// Stand-in for DOTween (DG.Tweening): Vector3 tweens, linear, looped or not, advanced each frame by a hidden
// MonoBehaviour of its own. Each call is logged in one line.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
	public enum LoopType { Restart, Yoyo }
	public enum Ease { Linear }

	public static class DOTween
	{
		internal static readonly List<Tweener> tweens = new List<Tweener>();

		public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
		{
			Debug.Log($"[DOTween] To {endValue} in {duration}s");
			if (DOTweenRunner.instance == null) new GameObject("[DOTween]").AddComponent<DOTweenRunner>();
			// The start value is read here, when the tween is made, while DOTween reads it when
			// the tween starts playing.
			var tween = new Tweener(getter(), endValue, duration, setter);
			tweens.Add(tween);
			return tween;
		}

		public static void Kill(object id)
		{
			Debug.Log("[DOTween] Kill " + id);
			tweens.RemoveAll(t => Equals(t.id, id));
		}

		public static int TotalPlayingTweens() => tweens.Count;
	}

	public class Tweener
	{
		internal object id;
		private readonly Vector3 start, end;
		private readonly float duration;
		private readonly Action<Vector3> setter;
		private float elapsed;
		private int loops = 1;
		private bool yoyo;
		private Action onComplete;

		internal Tweener(Vector3 start, Vector3 end, float duration, Action<Vector3> setter)
		{
			this.start = start;
			this.end = end;
			this.duration = duration;
			this.setter = setter;
		}

		public Tweener SetId(object id) { this.id = id; return this; }
		public Tweener SetLoops(int loops, LoopType loopType) { this.loops = loops; yoyo = loopType == LoopType.Yoyo; return this; }
		public Tweener SetEase(Ease ease) => this;
		public Tweener OnComplete(Action action) { onComplete = action; return this; }

		// Moves the value on by dt; false once the last loop (none when loops is -1) has ended.
		internal bool Advance(float dt)
		{
			elapsed += dt;
			int loop = (int)(elapsed / duration);
			bool done = loops >= 0 && loop >= loops;
			float t = done ? 1f : elapsed / duration - loop;
			if (yoyo && (done ? loops - 1 : loop) % 2 == 1) t = 1f - t;
			setter(start + (end - start) * t);
			if (done) onComplete?.Invoke();
			return !done;
		}
	}

	internal class DOTweenRunner : MonoBehaviour
	{
		internal static DOTweenRunner instance;

		void Awake() { instance = this; }

		void Update()
		{
			foreach (var tween in DOTween.tweens.ToList())
				if (DOTween.tweens.Contains(tween) && !tween.Advance(Time.deltaTime)) DOTween.tweens.Remove(tween);
		}

		void OnDestroy()
		{
			instance = null;
			DOTween.tweens.Clear();
		}
	}
}
