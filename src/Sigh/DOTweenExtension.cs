/*
 * Extension helpers that tie DOTween tweens to UniTask and to object lifetimes. ToAsync awaits a
 * tween until it stops playing or a cancellation arrives. ToAlpha builds an alpha tween over a UI
 * Graphic's color. AddTo kills a tween when a GameObject or Component is destroyed.
 */
using UniRx.Async;
using DG.Tweening;
using UnityEngine.UI;
using System.Threading;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace Sigh
{
    public static class DOTweenExtension
    {
        public static async UniTask ToAsync(this Tween tween, CancellationToken cancellation = default)
        {
            await UniTask.WaitUntil(() =>
            {
                if (cancellation.IsCancellationRequested)
                {
                    // Kill(false) stops the tween without jumping to its end value, and returning
                    // true ends the wait instead of throwing.
                    tween.Kill(false);
                    return true;
                }

                // Checked once per Update frame, so a paused tween also counts as finished.
                return !tween.IsPlaying();
            }, PlayerLoopTiming.Update);
        }


        public static Tween ToAlpha(this Graphic graphic, float to, float duration)
        {
            return DOTween.ToAlpha(
                () => graphic.color,
                color => graphic.color = color,
                to,
                duration
            );
        }

        public static Tween AddTo(this Tween tween, GameObject gameObject)
        {
            gameObject.OnDestroyAsObservable().Subscribe(_ => tween.Kill(false));
            return tween;
        }

        public static Tween AddTo(this Tween tween, Component component)
        {
            component.OnDestroyAsObservable().Subscribe(_ => tween.Kill(false));
            return tween;
        }
    }
}
