// Small working replacement for DOTween (namespace DG.Tweening), written from its callers here:
// tweens start at once and a hidden MonoBehaviour advances them by each frame's deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class Tween
    {
        readonly Action<float> _apply;
        readonly float _duration;
        float _elapsed;
        bool _active = true;

        internal Tween(Action<float> apply, float duration)
        {
            _apply = apply;
            _duration = duration;
            DOTween.Add(this);
        }

        public bool IsPlaying() => _active;

        /// <summary>Stops the tween; with complete it first jumps to the end value.</summary>
        public void Kill(bool complete = false)
        {
            if (!_active) return;
            if (complete) _apply(1);
            _active = false;
        }

        /// <summary>Returns false once the tween has ended.</summary>
        internal bool Advance(float deltaTime)
        {
            if (!_active) return false;
            _elapsed += deltaTime;
            float rate = _duration <= 0 ? 1 : Mathf.Clamp01(_elapsed / _duration);
            _apply(rate);
            if (rate >= 1) _active = false;
            return _active;
        }
    }

    public class DOTween : MonoBehaviour
    {
        static DOTween _instance;
        readonly List<Tween> _tweens = new List<Tween>();

        /// <summary>Moves the alpha linearly from the current one to endValue over duration seconds.</summary>
        public static Tween ToAlpha(Func<Color> getter, Action<Color> setter, float endValue, float duration)
        {
            float startValue = getter().a;
            return new Tween(rate =>
            {
                var color = getter();
                setter(new Color(color.r, color.g, color.b, startValue + (endValue - startValue) * rate));
            }, duration);
        }

        internal static void Add(Tween tween)
        {
            if (_instance == null) _instance = new GameObject("[DOTween]").AddComponent<DOTween>();
            _instance._tweens.Add(tween);
        }

        void Update()
        {
            foreach (var tween in _tweens.ToArray())
                if (!tween.Advance(Time.deltaTime)) _tweens.Remove(tween);
        }
    }
}
