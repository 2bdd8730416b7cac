/*
 * Checks the Sigh.Animation wrappers. An Animator turned into a SighAnimator exposes one typed
 * parameter object per controller parameter, which writes through to the Animator and reports
 * changes on UniRx observables. ToAlpha builds a DOTween fade on an Image that can be awaited as a
 * task or tied to an object's lifetime. The helpers build controllers, animators and images from
 * scratch, and Step runs at fixed deltas so fade values can be checked exactly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DG.Tweening;
using Sigh.Animation;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// UniTasks are read only once finished, so GetResult never blocks.
#pragma warning disable xUnit1031

namespace Sigh.Tests
{
    public class ReactiveTests : SceneTest
    {
        /// <summary>
        /// Every parameter gets defaultFloat 1, so the float wrapper starts at 1, the first value
        /// its observable reports.
        /// </summary>
        static RuntimeAnimatorController Controller(params (string name, AnimatorControllerParameterType type)[] parameters)
        {
            var controller = new RuntimeAnimatorController();
            foreach (var (name, type) in parameters)
                controller.parameters.Add(new AnimatorControllerParameter { name = name, type = type, defaultFloat = 1 });
            return controller;
        }

        static Animator NewAnimator(RuntimeAnimatorController controller)
        {
            var animator = new GameObject("animator").AddComponent<Animator>();
            animator.runtimeAnimatorController = controller;
            return animator;
        }

        static Image NewImage()
        {
            var image = new GameObject("image").AddComponent<Image>();
            image.color = new Color(1, 0.5f, 0.25f, 1);
            return image;
        }

        [Fact]
        public void SighAnimator_WrapsEachParameterByType_AndPassesValuesAndTriggersOn()
        {
            var animator = NewAnimator(Controller(("speed", AnimatorControllerParameterType.Float), ("count", AnimatorControllerParameterType.Int),
                ("grounded", AnimatorControllerParameterType.Bool), ("jump", AnimatorControllerParameterType.Trigger)));
            var sigh = animator.ToSighAnimator();

            Assert.IsType<FloatAnimationParameter>(sigh.GetParameter("speed"));
            Assert.IsType<IntAnimationParameter>(sigh.GetParameter("count"));
            Assert.IsType<BoolAnimationParameter>(sigh.GetParameter("grounded"));
            Assert.IsType<TriggerAnimationParameter>(sigh.GetParameter("jump"));
            // A typed getter gives null when the parameter has another type.
            Assert.Null(sigh.GetFloatParameter("count"));

            var speed = sigh.GetFloatParameter("speed");
            var seen = new List<float>();
            speed.onValueChangeObservable.Subscribe(seen.Add);
            speed.value = 0.5f;
            // Setting the same value again reports nothing, so the subscriber sees the starting 1
            // and one 0.5.
            speed.value = 0.5f;
            Assert.Equal(0.5f, animator.GetFloat("speed"));
            Assert.Equal(new[] { 1f, 0.5f }, seen);

            ((IAnimatorValueParameter)sigh.GetIntParameter("count")).value = 3;
            sigh.GetBoolParameter("grounded").value = true;
            Assert.Equal(3, animator.GetInteger("count"));
            Assert.True(animator.GetBool("grounded"));

            var jump = sigh.GetTriggerParameter("jump");
            var sets = new List<bool>();
            // onValueSetObservable reports the flag after each set or reset, with no starting
            // value.
            jump.onValueSetObservable.Subscribe(sets.Add);
            jump.SetTrigger();
            Assert.True(animator.GetBool("jump"));
            jump.ResetTrigger();
            Assert.False(animator.GetBool("jump"));
            Assert.Equal(new[] { true, false }, sets);
            Assert.Empty(logs);
        }

        [Fact]
        public void SighAnimator_NewController_RebuildsTheListAndTellsOnALaterFrame()
        {
            var animator = NewAnimator(Controller(("speed", AnimatorControllerParameterType.Float)));
            var sigh = animator.ToSighAnimator();
            var updates = new List<List<AnimatorParameter>>();
            sigh.onUpdateParameters.Subscribe(updates.Add);

            animator.runtimeAnimatorController = Controller(("run", AnimatorControllerParameterType.Bool));
            // The swap is not reported in the same frame; the next Step brings one update with the
            // rebuilt list, where the old parameter is gone.
            Assert.Empty(updates);
            Step();

            Assert.Single(updates);
            Assert.Equal(new[] { "run" }, updates[0].Select(p => p.name));
            Assert.Null(sigh.GetParameter("speed"));
            Assert.NotNull(sigh.GetBoolParameter("run"));
        }

        [Fact]
        public void ToAnimatorParameter_ParameterTheAnimatorLacks_IsLogged()
        {
            var animator = NewAnimator(Controller(("speed", AnimatorControllerParameterType.Float)));
            var stray = new AnimatorControllerParameter { name = "ghost", type = AnimatorControllerParameterType.Float };

            // A parameter missing from the animator is still wrapped by its type, but an error
            // naming it is logged.
            Assert.IsType<FloatAnimationParameter>(stray.ToAnimatorParameter(animator));
            Assert.Contains(Logged(LogType.Error), text => text.Contains("ghost") && text.Contains("is not contains"));
        }

        [Fact]
        public void ToAlpha_FadesOverTheDuration_AndToAsyncFinishesWithIt()
        {
            var image = NewImage();
            var tween = image.ToAlpha(0, 1);
            var task = tween.ToAsync();

            Step(2, 0.25f);
            // ToAlpha(0, 1) fades to alpha 0 over 1 s; after 0.5 s alpha is 1 - 0.5 = 0.5, with
            // the color channels untouched.
            Assert.Equal(new Color(1, 0.5f, 0.25f, 0.5f), image.color);
            Assert.True(tween.IsPlaying());
            Assert.False(task.IsCompleted);

            // Three more steps pass the 1 s end, after which the tween has stopped and the task is
            // complete.
            Step(3, 0.25f);
            Assert.Equal(0, image.color.a);
            Assert.False(tween.IsPlaying());
            Assert.True(task.IsCompleted);
            task.GetAwaiter().GetResult();
        }

        [Fact]
        public void Tween_IsKilledUnfinished_OnCancellation_AndWhenItsObjectOrComponentIsDestroyed()
        {
            var images = new[] { NewImage(), NewImage(), NewImage() };
            var tweens = images.Select(image => image.ToAlpha(0, 1)).ToArray();
            var cancellation = new CancellationTokenSource();
            var task = tweens[0].ToAsync(cancellation.Token);
            tweens[1].AddTo(images[1].gameObject);
            // AddTo ties a tween to a GameObject or to a single component, and destroying either
            // one kills it.
            tweens[2].AddTo(images[2]);

            Step(1, 0.25f);
            // 0.25 s into the 1 s fade every alpha is 0.75.
            Assert.All(images, image => Assert.Equal(0.75f, image.color.a));
            cancellation.Cancel();
            Object.Destroy(images[1].gameObject);
            Object.Destroy(images[2]);
            Step(4, 0.25f);

            Assert.True(task.IsCompleted);
            // The cancelled task is complete and GetResult does not throw.
            task.GetAwaiter().GetResult();
            Assert.All(tweens, tween => Assert.False(tween.IsPlaying()));
            // Alpha above 0 shows each tween was killed before it could finish.
            Assert.All(images, image => Assert.True(image.color.a > 0));
        }
    }
}
