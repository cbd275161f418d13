// Stand-in for DOTween (DG.Tweening): the moves and fades the game's scripts start, eased and
// advanced with the frames.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public enum Ease { InSine, InQuart, InQuint, InOutSine }

	public class Tween
	{
		readonly Func<float> get;
		readonly Action<float> set;
		readonly float to, duration;
		float from, delay, elapsed;
		bool started;
		Ease ease;
		internal bool done;

		internal Tween(Func<float> get, Action<float> set, float to, float duration)
		{
			(this.get, this.set, this.to, this.duration) = (get, set, to, duration);
			Host.tweens.Add(this);
		}

		public Tween From(float fromValue, bool setImmediately = true)
		{
			from = fromValue;
			started = true;
			if (setImmediately) set(fromValue);
			return this;
		}

		public Tween SetEase(Ease ease)
		{
			this.ease = ease;
			return this;
		}

		public Tween SetDelay(float delay)
		{
			this.delay = delay;
			return this;
		}

		public YieldInstruction WaitForCompletion() => new Completion(this);

		internal void Advance()
		{
			elapsed += Host.deltaTime;
			if (elapsed < delay) return;
			if (!started)
			{
				started = true;
				from = get();
			}
			float p = Math.Min(1, (elapsed - delay) / duration);
			set(from + (to - from) * Eased(p));
			done = p >= 1;
		}

		float Eased(float p) => ease switch
		{
			Ease.InSine => 1 - MathF.Cos(p * MathF.PI / 2),
			Ease.InQuart => p * p * p * p,
			Ease.InQuint => p * p * p * p * p,
			_ => (1 - MathF.Cos(p * MathF.PI)) / 2,
		};

		class Completion : YieldInstruction
		{
			readonly Tween tween;
			public Completion(Tween tween) => this.tween = tween;
			internal override bool keepWaiting => !tween.done;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tween DOAnchorPosY(this RectTransform target, float endValue, float duration) => target.DOLocalMoveY(endValue, duration);

		public static Tween DOLocalMoveY(this Transform target, float endValue, float duration) =>
			new(() => target.localPosition.y, y => target.localPosition.y = y, endValue, duration);

		public static Tween DOFade(this Image target, float endValue, float duration) => new(() => target.alpha, a => target.alpha = a, endValue, duration);
		public static Tween DOFade(this CanvasGroup target, float endValue, float duration) => new(() => target.alpha, a => target.alpha = a, endValue, duration);
	}
}
