/*
 * Checks Sigh's MonoBehaviours and extension methods inside a scene. Each test builds GameObjects,
 * sets private serialized fields through Spawn's name and value pairs, and advances frames with
 * Step, optionally at a fixed delta time. It then reads transforms, sprites, enabled flags and the
 * messages gathered in logs. Destroyed objects are checked with == null, since only Unity's
 * overloaded equality reports them as null. A Step follows each Destroy because Unity finishes
 * destruction at the end of the frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Sigh.MoveControl;
using Sigh.SimpleEvent;
using Sigh.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Sigh.Tests
{
    /// <summary>Components in a scene.</summary>
    public class ComponentTests : SceneTest
    {
        /// <summary>Records the transform as the render step sees it; it renders before the components added after it.</summary>
        sealed class RenderProbe : MonoBehaviour
        {
            public Vector3 position, scale;
            /// <summary>
            /// Reads the values in the render callback, so the asserts can tell what was drawn
            /// apart from what the transform holds after the frame.
            /// </summary>
            void OnRenderObject() { position = transform.localPosition; scale = transform.localScale; }
        }

        /// <summary>
        /// Pixels per unit is 1, so a sprite's width in units equals its pixel width, which the
        /// digit layout test relies on.
        /// </summary>
        static Sprite MakeSprite(int width) => Sprite.Create(new Texture2D(width, 8), new Rect(0, 0, width, 8), new Vector2(0.5f, 0.5f), 1);

        [Fact]
        public void LookupFindsSearchesAndAttaches()
        {
            var go = new GameObject("host");
            var renderer = go.AddComponent<SpriteRenderer>();
            SpriteRenderer field = null;
            Assert.Same(renderer, go.transform.SearchComponent<SpriteRenderer>());
            Assert.Same(renderer, go.SearchComponent<SpriteRenderer>());
            // A null field makes NullFind and NullSearch look the component up on go.
            Assert.Same(renderer, field.NullFind(go));
            Assert.Same(renderer, field.NullSearch(go));

            // A set field is kept; a destroyed one is looked up again.
            var other = new GameObject("other").AddComponent<SpriteRenderer>();
            Assert.Same(other, other.NullFind(go));
            UnityEngine.Object.Destroy(other);
            // After this frame the destroyed field reads as null to Unity, so the lookup goes back
            // to go.
            Step();
            Assert.Same(renderer, other.NullFind(go));

            Collider2D collider = null;
            collider = collider.NullAttach(go);
            Assert.Same(collider, go.GetComponent<Collider2D>());
            // A second NullAttach with a null field finds the collider the first one added instead
            // of adding another, as the Single check shows.
            Assert.Same(collider, ((Collider2D)null).NullAttach(go));
            Assert.Single(go.GetComponents<Collider2D>());
            Assert.False(go.NullError());
            Assert.Empty(logs);
        }

        [Fact]
        public void LookupLogsWhatIsMissing()
        {
            var go = new GameObject("empty");
            Assert.Null(go.SearchComponent<SpriteRenderer>());
            Assert.Null(go.transform.SearchComponent<SpriteRenderer>("custom"));
            Assert.Null(((SpriteRenderer)null).NullSearch(go));
            Assert.True(((object)null).NullError());
            Assert.True(((object)null).NullError("missing"));
            const string absent = "[SearchComponent]<empty>内に<SpriteRenderer> が見つかりませんでした";
            // The default message is built from the object's and the type's names, and a given
            // message replaces it; NullError logs its own default or the given text.
            Assert.Equal(new[] { absent, "custom", absent, "<>がnullです", "missing" }, Logged(LogType.Error));
        }

        [Fact]
        public void ColourSettersChangeOnlyAlpha()
        {
            var rgb = new Color(0.25f, 0.5f, 0.75f, 1);
            var image = new GameObject("image").AddComponent<Image>();
            var text = new GameObject("text").AddComponent<Text>();
            var sprite = new GameObject("sprite").AddComponent<SpriteRenderer>();
            image.color = text.color = sprite.color = rgb;
            image.SetAlpha(0.5f);
            text.SetAlpha(0.25f);
            sprite.SetAlpha(0);
            Assert.Equal(new Color(0.25f, 0.5f, 0.75f, 0.5f), image.color);
            Assert.Equal(new Color(0.25f, 0.5f, 0.75f, 0.25f), text.color);
            Assert.Equal(new Color(0.25f, 0.5f, 0.75f, 0), sprite.color);

            var particles = new GameObject("particles").AddComponent<ParticleSystem>();
            var main = particles.main;
            // Put in two-color mode first, so the asserts prove SetStartColor switches the
            // gradient back to a single color.
            main.startColor = new ParticleSystem.MinMaxGradient { mode = ParticleSystemGradientMode.TwoColors };
            particles.SetStartColor(rgb);
            Assert.Equal(ParticleSystemGradientMode.Color, particles.main.startColor.mode);
            Assert.Equal(rgb, particles.main.startColor.color);
        }

        [Fact]
        public void AnimationFinishDestroysOrRunsActions()
        {
            var deleter = Spawn<AnimationDeleterComponent>();
            var go = deleter.gameObject;
            go.SendMessage("OnAnimationFinish");
            Step();
            Assert.True(go == null);

            var trigger = Spawn<AnimationFinishTriggerComponent>();
            var ran = new List<string>();
            trigger.onFinishFuncList.Add(() => ran.Add("a"));
            // Add returns a disposable that removes the entry; the disposed action and the null
            // entry are both skipped, and the others run in order.
            trigger.onFinishFuncList.Add(() => ran.Add("gone")).Dispose();
            trigger.onFinishFuncList.Add(null);
            trigger.onFinishFuncList.Add(() => ran.Add("b"));
            trigger.gameObject.SendMessage("OnAnimationFinish");
            Step();
            Assert.Equal(new[] { "a", "b" }, ran);
            Assert.True(trigger != null);
        }

        [Fact]
        public void BlinkHidesAndShowsOnItsIntervals()
        {
            var blink = Spawn<BlinkDirection>(("m_BlinkInterval", 0.5f), ("m_BlinkTime", 0.25f));
            var renderer = blink.gameObject.AddComponent<SpriteRenderer>();
            var shown = new List<bool>();
            // With a 0.5 s interval and a 0.25 s blink time, the renderer shows for 0.5 s, hides
            // for 0.25 s and repeats, so it is hidden at 0.5 s and again at 1.25 s.
            for (int i = 0; i < 5; i++) { Step(1, 0.25f); shown.Add(renderer.enabled); }
            Assert.Equal(new[] { true, false, true, true, false }, shown);
        }

        [Fact]
        public void BlinkWithoutSpriteRendererLogsAndRemovesItself()
        {
            var blink = Spawn<BlinkDirection>();
            var go = blink.gameObject;
            // Sixty frames show the warning is logged once and the component removes itself
            // without throwing, leaving its GameObject.
            Step(60);
            Assert.Equal(new[] { "[Warning]: SpriteRendererがBlinkDirectionに存在しません。" }, Logged(LogType.Log));
            Assert.True(blink == null);
            Assert.True(go != null);
            Assert.Empty(Logged(LogType.Exception));
        }

        [Fact]
        public void TriggerRelayPassesMessagesToLiveListeners()
        {
            var relay = Spawn<CollisionTrigger2DEvent>();
            relay.gameObject.AddComponent<Collider2D>();
            var other = new GameObject("other").AddComponent<Collider2D>();
            // The collider is added before the first frame, since a relay that starts without one
            // logs an error, as the next test shows.
            Step();
            var seen = new List<string>();
            Action<Collider2D> stay = c => seen.Add("stay " + c.name);
            var enter = relay.AddOnTriggerEnterAction(c => seen.Add("enter " + c.name));
            relay.AddOnTriggerStayAction(stay);
            relay.AddOnTriggerExitAction(c => seen.Add("exit " + c.name));
            void Touch() { foreach (var m in new[] { "OnTriggerEnter2D", "OnTriggerStay2D", "OnTriggerExit2D" }) relay.gameObject.SendMessage(m, other); }
            Touch();
            enter.Dispose();
            Assert.True(relay.RemoveOnTriggerStayAction(stay));
            // With the enter action disposed and the stay action removed, only exit is still
            // heard, hence the single extra exit.
            Touch();
            Assert.Equal(new[] { "enter other", "stay other", "exit other", "exit other" }, seen);
            Assert.Empty(logs);
        }

        [Fact]
        public void TriggerRelayWithoutColliderLogs()
        {
            Spawn<CollisionTrigger2DEvent>();
            Step();
            Assert.Equal(new[] { "[CollisionEvent] Collider was not found" }, Logged(LogType.Error));
        }

        [Fact]
        public void MoversAccelerateBrakeAndLandOnTheGoal()
        {
            var parent = new GameObject("parent").transform;
            parent.position = new Vector3(100, 0, 0);
            var world = Spawn<MoveToPosition>();
            var local = Spawn<MoveToLocalPosition>();
            local.transform.SetParent(parent, false);
            var arrived = new List<string>();
            world.TargetPos(new Vector2(0, 60), () => arrived.Add("world"));
            // The local mover's goal is in its parent's space, so 60 on x lands at 160 in the
            // world with the parent at 100.
            local.TargetPos(new Vector2(60, 0), () => arrived.Add("local"));
            Assert.Equal(0, local.progress);

            var steps = new List<float>();
            var progress = new List<float>();
            // Runs until the local mover turns itself off on arrival, with 600 frames as a bound.
            for (int i = 0; i < 600 && local.enabled; i++)
            {
                var before = local.transform.localPosition;
                Step();
                steps.Add((local.transform.localPosition - before).magnitude);
                progress.Add(local.progress);
            }
            // Steps grow (accelerate), then shrink (brake) before the landing.
            int peak = steps.IndexOf(steps.Max());
            // A second step longer than the first shows acceleration; a peak after the third step
            // and a second-to-last step shorter than the peak show braking.
            Assert.True(steps[1] > steps[0] && peak > 2 && steps[steps.Count - 2] < steps[peak]);
            Assert.Equal(progress.OrderBy(p => p), progress);
            Assert.Equal(1, progress.Last());
            Step(600);
            Assert.Equal(new Vector3(0, 60, 0), world.transform.position);
            Assert.Equal(new Vector3(60, 0, 0), local.transform.localPosition);
            Assert.Equal(new Vector3(160, 0, 0), local.transform.position);
            Assert.False(world.enabled || local.enabled);
            // Each callback runs once; sorted so the order of arrival does not matter.
            Assert.Equal(new[] { "local", "world" }, arrived.OrderBy(a => a));
        }

        [Fact]
        public void NumberShowsOneSpritePerDigitWithLayoutAndChanges()
        {
            // Digit 1 is 4 wide, the others 10 (pixels per unit 1).
            var sprites = Enumerable.Range(0, 10).Select(d => MakeSprite(d == 1 ? 4 : 10)).ToList();
            // AlignmentMode is a private nested enum, so it is found by reflection and parsed from
            // its member name.
            var align = typeof(NumberOwner).GetNestedType("AlignmentMode", BindingFlags.NonPublic);
            // 105 is 4 + 10 + 10 wide plus two margins of 3: 30, in local units whatever the owner's scale.
            foreach (var (mode, firstX) in new[] { ("Left", 0f), ("Center", -15f), ("Right", -30f) })
            {
                var owner = Spawn<NumberOwner>(("m_NumberSprite", sprites), ("m_AlignmentMode", Enum.Parse(align, mode)));
                owner.transform.localScale = new Vector3(2, 2, 1);
                Step();
                Assert.Same(sprites[0], owner.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite);
                owner.Number = 105;
                var digits = Enumerable.Range(0, owner.transform.childCount).Select(i => owner.transform.GetChild(i)).ToList();
                Assert.Equal(new[] { sprites[1], sprites[0], sprites[5] }, digits.Select(d => d.GetComponent<SpriteRenderer>().sprite));
                // Offsets step by each digit's width plus the margin: 0, then 0 + 4 + 3 = 7, then
                // 7 + 10 + 3 = 20; Center subtracts half of the total width 30, Right all of it.
                Assert.Equal(new[] { firstX, firstX + 7, firstX + 20 }, digits.Select(d => d.localPosition.x));
                if (mode != "Center") continue;

                var changed = new List<int>();
                // The callback gets the changed digit and reports it by its child index.
                owner.SetOnChangeNumberFunc(n => changed.Add(digits.IndexOf(n.gameobject.transform)));
                owner.Number = 125;
                owner.Number = 7;
                // 105 to 125 changes only the middle digit; 125 to 7 writes 7 into the first child
                // and blanks the other two, which are not reported.
                Assert.Equal(new[] { 1, 0 }, changed);
                Assert.Equal(new[] { sprites[7], null, null }, digits.Select(d => d.GetComponent<SpriteRenderer>().sprite));
                // Below zero the digits are shown without a sign.
                owner.AddNumber(-112);
                Assert.Equal(new[] { sprites[1], sprites[0], sprites[5] }, digits.Select(d => d.GetComponent<SpriteRenderer>().sprite));
            }
        }

        [Fact]
        public void NumberWithFewerThanTenSpritesLogsAndDrawsNothing()
        {
            var owner = Spawn<NumberOwner>(("m_NumberSprite", Enumerable.Range(0, 9).Select(d => MakeSprite(10)).ToList()));
            Step();
            // Nine sprites fail the check for ten, so the owner logs and creates no children.
            Assert.Equal(new[] { "[Bug]: NumberSpriteの数が足りていません" }, Logged(LogType.Log));
            Assert.Equal(0, owner.transform.childCount);
        }

        [Fact]
        public void PixelSnappingRoundsForTheRenderOnly()
        {
            var go = new GameObject("root");
            var probe = go.AddComponent<RenderProbe>();
            go.AddComponent<OptimisationPixelRenderingComponent>();
            go.transform.localPosition = new Vector3(1.2f, -0.2f, 3.6f);
            go.transform.localScale = new Vector3(1.4f, 2.6f, 1);
            Step();
            // The render step saw 1.2 as 1, -0.2 as 0, 3.6 as 4, and scales 1.4 as 1 and 2.6 as 3,
            // and the transform got its exact values back afterward.
            Assert.Equal(new Vector3(1, 0, 4), probe.position);
            Assert.Equal(new Vector3(1, 3, 1), probe.scale);
            Assert.Equal(new Vector3(1.2f, -0.2f, 3.6f), go.transform.localPosition);
            Assert.Equal(new Vector3(1.4f, 2.6f, 1), go.transform.localScale);
        }

        [Fact]
        public void SelfDestroyersGoWhenOutOfRange()
        {
            // Scale: x and y at or under their margins (a negative margin counts by size), z ignored.
            var scaled = Spawn<ScaleOutDestroyer>(("_destroyMargin", new Vector3(-0.5f, 0.5f, 0)), ("_zDisable", true));
            scaled.transform.localScale = new Vector3(0.4f, 0.6f, 1);
            Step();
            // x 0.4 is within the margin by size but y 0.6 is above 0.5, so it stays; at y -0.5
            // both axes are at or under and it goes.
            Assert.True(scaled != null);
            scaled.transform.localScale = new Vector3(0.4f, -0.5f, 1);
            Step();
            Assert.True(scaled == null);

            var screen = Spawn<ScreenOutDestroyer>();
            Step();
            Assert.True(screen != null);
            screen.gameObject.SendMessage("OnBecameInvisible");
            Step();
            Assert.True(screen == null);

            var rectOut = Spawn<RectOutDestroyer>(("_aliveRange", new Rect(-10, -10, 20, 20)));
            var rect = rectOut.gameObject.AddComponent<RectTransform>();
            // The range -10 to 10 on both axes includes its edges: (10, -10) stays, while (10.5,
            // 0) is out.
            rect.anchoredPosition = new Vector2(10, -10);
            Step();
            Assert.True(rectOut != null);
            rect.anchoredPosition = new Vector2(10.5f, 0);
            Step();
            Assert.True(rectOut == null);
            Assert.Empty(logs);
        }

        [Fact]
        public void RandomMotionFollowsSpeedAndDirection()
        {
            // Only the direction of the vector range counts: (3,4,0) to (6,8,0) is always (0.6, 0.8, 0).
            var direction = new MinMaxVector3(new Vector3(3, 4, 0), new Vector3(6, 8, 0));
            var move = Spawn<SimpleMove>(("_speedRange", new MinMaxFloat(2, 2)), ("_vectorRange", direction));
            var rotate = Spawn<SimpleRotation>(("_speedRange", new MinMaxFloat(50, 50)), ("_vectorRange", direction));
            var scale = Spawn<SimpleScale>(("_speedRange", new MinMaxFloat(-2, -2)), ("_scalingRange", direction));
            // 0.5 s in all: move goes 2 * 0.5 = 1 unit along (0.6, 0.8, 0); rotation 25 degrees
            // gives (15, 20, 0); scale loses (0.6, 0.8) from 1, giving (0.4, 0.2).
            Step(2, 0.25f);
            Near(new Vector3(0.6f, 0.8f, 0), move.transform.localPosition);
            Near(new Vector3(15, 20, 0), rotate.transform.localEulerAngles);
            Near(new Vector3(0.4f, 0.2f, 1), scale.transform.localScale);
            // An axis crossing zero stops at zero and stays there.
            Step(2, 0.25f);
            // Here x would reach 0.4 - 0.6 = -0.2 and y 0.2 - 0.8 = -0.6; z stays 1 since the
            // direction has no z.
            Assert.Equal(new Vector3(0, 0, 1), scale.transform.localScale);
        }

        [Fact]
        public void DestroyTasksRunWithTheGameObjectUnlessDisposed()
        {
            var runner = Spawn<OnDestroyTaskRunner>();
            var go = runner.gameObject;
            var ran = new List<string>();
            runner.AddTask(g => ran.Add("a " + (g == go)));
            runner.AddTask(g => ran.Add("disposed")).Dispose();
            runner.AddTask(g => ran.Add("b " + (g == go)));
            Step();
            Assert.Empty(ran);
            // Nothing ran while the object lived; on destruction the tasks get the GameObject and
            // run in the order added, the disposed one skipped.
            UnityEngine.Object.Destroy(go);
            Step();
            Assert.Equal(new[] { "a True", "b True" }, ran);
        }

        [Fact]
        public void ClockRunsOneTaskPerTickInOrderAndLoops()
        {
            var clock = Spawn<ClockTaskRunner>(("_clockTime", 0.5f));
            var ran = "";
            foreach (var name in new[] { "A", "B", "C" }) clock.AddTask(() => ran += name);
            Step(1, 0.25f);
            Assert.Equal("", ran);
            // The first 0.25 s reaches no tick; after 2 s in all the clock has ticked at 0.5, 1,
            // 1.5 and 2 s, running A, B, C and then A again.
            Step(7, 0.25f);
            Assert.Equal("ABCA", ran);
        }

        [Fact]
        public void ClockWithoutLoopStopsAndRemovedTasksDoNotRun()
        {
            var clock = Spawn<ClockTaskRunner>(("_clockTime", 0.5f), ("_loopRun", false));
            var ran = "";
            Action b = () => ran += "B";
            clock.AddTask(() => ran += "A");
            clock.AddTask(b);
            clock.AddTask(() => ran += "C");
            Assert.True(clock.RemoveTask(b));
            Assert.False(clock.RemoveTask(b));
            Step(8, 0.25f);
            // Four ticks fit in 2 s, but without looping the clock stops after A and C.
            Assert.Equal("AC", ran);
        }
    }
}
