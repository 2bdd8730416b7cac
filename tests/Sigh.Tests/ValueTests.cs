/*
 * Checks value types, math helpers and collection utilities by their results: randomised values
 * are seeded with InitState and then bounded, ranges are traced through their clamping setters,
 * and the speed model is stepped with a fixed frame time from SceneTest. Errors are checked
 * through Logged, which counts the messages logged by type. The checks also cover the disposal
 * handles of the element list, notification counts of the observed ranges, and edge cases such as
 * empty sequences, nulls and overlong numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sigh.AssetBundle;
using UnityEngine;
using Xunit;

namespace Sigh.Tests
{
    /// <summary>Values and collections; SceneTest gives the clock for the speed model.</summary>
    public class ValueTests : SceneTest
    {
        /// <summary>
        /// Declaration order matters: the label test and the attached-data test compare against it.
        /// </summary>
        enum Weapon { Sword, Bow, Staff }

        [Fact]
        public void BlurredValuesStayWithinTheirBlur()
        {
            UnityEngine.Random.InitState(1);
            var blur = new BlurFloat { baseValue = 10, blur = 0.2f };
            var ranged = new BlurMinMaxFloat { min = 0, max = 1, blur = 0.2f };
            var plain = Enumerable.Range(0, 200).Select(_ => blur.GetValue()).ToList();
            var fromRate = Enumerable.Range(0, 200).Select(_ => ranged.GetValue(0.5f)).ToList();
            // A blur of 0.2 keeps base 10 within ±20%, from 8 to 12. For the 0..1 range at rate
            // 0.5 the values stay within 0.2 of 0.5.
            Assert.All(plain, v => Assert.InRange(v, 8f, 12f));
            Assert.All(fromRate, v => Assert.InRange(v, 0.3f, 0.7f));
            // More than one distinct value shows the results really vary.
            Assert.True(plain.Distinct().Count() > 1 && fromRate.Distinct().Count() > 1);
        }

        [Fact]
        public void EnumLabelListsNamesInOrder()
        {
            Assert.Equal(new[] { "Sword", "Bow", "Staff" }, new EnumLabelAttribute(typeof(Weapon)).EnumNames);
        }

        [Fact]
        public void SighMathAnglesNearestPointsAndIntersections()
        {
            // Turning clockwise from (1,0) to (0,1) gives −90, and the reverse gives +90.
            Assert.Equal(-90f, SighMath.SignedAngle(new Vector2(1, 0), new Vector2(0, 1)), 3);
            Assert.Equal(90f, SighMath.SignedAngle(new Vector2(0, 1), new Vector2(1, 0)), 3);
            // Angle 0 points up and 90 points right, so angles go clockwise from up.
            Near(new Vector2(0, 1), SighMath.AngleToVector2(0));
            Near(new Vector2(1, 0), SighMath.AngleToVector2(90));

            Vector2 a = new Vector2(0, 0), b = new Vector2(4, 0);
            // Points beyond either end of the segment clamp to that end. (1,3) projects straight
            // down to (1,0).
            Near(a, SighMath.NearestPosition(new Vector2(-2, 3), a, b));
            Near(new Vector2(1, 0), SighMath.NearestPosition(new Vector2(1, 3), a, b));
            Near(b, SighMath.NearestPosition(new Vector2(6, -1), a, b));

            Assert.True(SighMath.LineSegmentsIntersection(a, new Vector2(2, 2), new Vector2(0, 2), new Vector2(2, 0), out var hit));
            Near(new Vector2(1, 1), hit);
            Assert.False(SighMath.LineSegmentsIntersection(a, b, new Vector2(0, 1), new Vector2(4, 1), out hit));
            // The segments are parallel in the first case and do not reach each other in the
            // second; on a miss the out value is left at zero.
            Assert.False(SighMath.LineSegmentsIntersection(a, b, new Vector2(5, -1), new Vector2(5, 1), out hit));
            Near(Vector2.zero, hit);
        }

        [Fact]
        public void SpeedAcceleratesToMaxThenBrakesToStopOverStopDistance()
        {
            // One step with a frame time of 0.1 s, which Update uses for the model below.
            Step(1, 0.1f);
            var calc = new SpeedCalculationer { startSpeed = 2, maxSpeed = 10, acceleration = 60, deceleration = 30, stopSpeed = 0.5f };
            calc.isMove = true;
            // speed is per frame, so startSpeed 2 at 0.1 s gives 0.2.
            Assert.Equal(0.2f, calc.speed, 4);
            calc.Update();
            // Adding 60 × 0.1 = 6 gives 8 units/s, which reads 0.8 per frame.
            Assert.Equal(0.8f, calc.speed, 4);
            Assert.False(calc.isMaxSpeed);
            calc.Update();
            // 14 is capped at maxSpeed 10 (1 per frame), and isMaxSpeed turns on.
            Assert.Equal(1f, calc.speed, 4);
            Assert.True(calc.isMaxSpeed);

            calc.isMove = false;
            // stopDistance is read before braking starts so it can be compared with the distance
            // actually covered.
            float predicted = calc.stopDistance, moved = 0;
            int frames = 0;
            while (!calc.isStop) { calc.Update(); moved += calc.speed; frames++; }
            // Braking takes 30 × 0.1 = 3 off each frame: 10 → 7 → 4 → 1, then 0 instead of −2. The
            // moved speeds 0.7 + 0.4 + 0.1 + 0 add up to the predicted 1.2.
            Assert.Equal(4, frames);
            Assert.Equal(0f, calc.speed);
            Assert.Equal(1.2f, predicted, 4);
            Assert.Equal(predicted, moved, 4);
            Assert.Empty(Logged(LogType.Error));
        }

        [Fact]
        public void SpeedSettersLogBadValuesAndRefuseNonPositiveAcceleration()
        {
            Step(1, 0.1f);
            var calc = new SpeedCalculationer { acceleration = 60 };
            int seen = 0;
            // Bad runs a setter and requires the error count to have grown, then remembers the new
            // count for the next call.
            void Bad(Action set) { set(); Assert.True(Logged(LogType.Error).Count() > seen); seen = Logged(LogType.Error).Count(); }

            Bad(() => calc.acceleration = 0);
            Bad(() => calc.acceleration = -5);
            // A non-positive acceleration is logged and refused, so the value stays 60.
            Assert.Equal(60f, calc.acceleration);
            Bad(() => calc.startSpeed = -1);
            Bad(() => calc.maxSpeed = 0);
            Bad(() => calc.deceleration = -1);
            Bad(() => calc.stopSpeed = 0);
            // The other setters log their bad values but still store them.
            Assert.Equal((-1f, 0f, -1f, 0f), (calc.startSpeed, calc.maxSpeed, calc.deceleration, calc.stopSpeed));

            // A deceleration of 0 is accepted without an error, but stopDistance then logs one and
            // returns NaN.
            calc.deceleration = 0;
            Assert.Equal(seen, Logged(LogType.Error).Count());
            Bad(() => Assert.True(float.IsNaN(calc.stopDistance)));
        }

        [Fact]
        public void DisposableListHandlesAndListOperations()
        {
            var list = new ElementDisposableList<string>();
            list.Add("a");
            list.Add("b");
            // Add returns a handle tied to that one element, so disposing the second "a" removes
            // it and leaves the first.
            var secondA = list.Add("a");
            secondA.Dispose();
            Assert.Equal("a,b", list.ToString());

            list.Insert(1, "x");
            list.InsertRange(3, new[] { "y", "z" });
            list.Add("w");
            // ToString joins the elements with commas and returns an empty string for an empty
            // list.
            Assert.Equal("a,x,b,y,z,w", list.ToString());
            Assert.Equal(6, list.Count);
            Assert.Equal((2, -1), (list.IndexOf("b"), list.IndexOf("q")));
            Assert.True(list.Contains("z") && !list.Contains("q"));

            list[1] = "X";
            Assert.Equal("X", list[1]);
            Assert.True(list.Remove("b"));
            Assert.False(list.Remove("q"));
            list.RemoveAt(0);
            list.RemoveAt(list.Count - 1);
            list.Add("v");
            var visited = new List<string>();
            list.ForEach(visited.Add);
            Assert.Equal(new[] { "X", "y", "z", "v" }, visited);
            Assert.Equal(visited, list.ToList());
            // Searches step past a null element.
            list.Insert(0, null);
            // After the null is inserted at the front, "y" moves to index 2 and null itself is
            // found at 0.
            Assert.Equal((2, 0), (list.IndexOf("y"), list.IndexOf(null)));
            Assert.True(list.Contains("v") && list.Remove(null));
            Assert.Equal("", new ElementDisposableList<int>().ToString());
        }

        [Fact]
        public void DisposableListRejectsBadIndexesAndStaleHandles()
        {
            var list = new ElementDisposableList<string>();
            var first = list.Add("a");
            list.Add("a");
            // Reads and writes outside 0..Count−1 throw IndexOutOfRangeException.
            Assert.Throws<IndexOutOfRangeException>(() => list[-1]);
            Assert.Throws<IndexOutOfRangeException>(() => list[list.Count]);
            Assert.Throws<IndexOutOfRangeException>(() => list[list.Count + 1] = "q");
            Assert.Throws<IndexOutOfRangeException>(() => list.RemoveAt(list.Count));
            // Insert rejects Count + 1 and −1.
            Assert.Throws<IndexOutOfRangeException>(() => list.Insert(list.Count + 1, "q"));
            Assert.Throws<IndexOutOfRangeException>(() => list.Insert(-1, "q"));

            Assert.True(list.Remove("a"));
            // Remove("a") already took the first "a", so disposing its handle does not remove the
            // remaining "a".
            first.Dispose();
            Assert.Single(list);

            var b = list.Add("b");
            b.Dispose();
            list.Add("b");
            // Disposing a handle a second time does nothing, even after an equal "b" has been
            // added again.
            b.Dispose();
            Assert.Equal("a,b", list.ToString());
        }

        [Fact]
        public void SequenceHelpers()
        {
            UnityEngine.Random.InitState(3);
            var items = new List<string> { "a", "b", "c", "d" };
            // Indexes clamp to the ends, so −3 reads "a" and 9 reads "d".
            Assert.Equal(("a", "d", "b"), (items.GetFromClampIndex(-3), items.GetFromClampIndex(9), items.GetFromClampIndex(1)));
            // An empty sequence gives null from both GetFromClampIndex and RandomElement.
            Assert.Null(new string[0].GetFromClampIndex(0));
            Assert.Null(new string[0].RandomElement());
            var picks = Enumerable.Range(0, 100).Select(_ => items.RandomElement()).ToList();
            Assert.All(picks, p => Assert.Contains(p, items));
            // With seed 3, 100 picks reach all four items.
            Assert.Equal(4, picks.Distinct().Count());

            var shuffled = items.Shuffle();
            Assert.Equal(items, shuffled.OrderBy(s => s));
            // Shuffle returns a reordered sequence and leaves the source list in its order.
            Assert.Equal(new[] { "a", "b", "c", "d" }, items);

            var subsets = new List<string> { "a", "b", "c" }.Combination().Select(s => string.Concat(s));
            // Combination yields every non-empty subset, shortest first, and keeps the source
            // order within each subset.
            Assert.Equal(new[] { "a", "b", "c", "ab", "ac", "bc", "abc" }, subsets);
        }

        [Fact]
        public void ZeroPadding()
        {
            // A width of 0 means no padding.
            Assert.Equal(("007", "042", "123"), (7.ToPaddingString(3), 42.ToPaddingString(3), 123.ToPaddingString(0)));
            Assert.Equal("012345678901", 12345678901L.ToPaddingString(12));
            Assert.Equal("5", 5L.ToPaddingString(0));
            // Too long a number keeps its last digits.
            Assert.Equal(("345", "345"), (12345.ToPaddingString(3), 12345L.ToPaddingString(3)));
        }

        [Fact]
        public void RangesKeepMinBelowMaxAndInterpolate()
        {
            UnityEngine.Random.InitState(5);
            var f = new MinMaxFloat(1, 3);
            // 1 + 0.25 × (3 − 1) = 1.5.
            Assert.Equal(1.5f, f.GetValue(0.25f));
            Assert.All(Enumerable.Range(0, 50), _ => Assert.InRange(f.randomValue, 1f, 3f));
            // Raising min above max pulls max up to match. Lowering max below min pulls min down.
            f.min = 5;
            Assert.Equal((5f, 5f), (f.min, f.max));
            f.max = 2;
            Assert.Equal((2f, 2f), (f.min, f.max));

            var i = new MinMaxInt(2, 5);
            // 2 + 0.99 × 3 = 4.97 truncates to 4, so only rate 1 reaches 5.
            Assert.Equal((4, 5), (i.GetValue(0.99f), i.GetValue(1)));
            Assert.All(Enumerable.Range(0, 50), _ => Assert.InRange(i.randomValue, 2, 5));
            i.max = 0;
            Assert.Equal((0, 0), (i.min, i.max));
            // Raising min above max pulls max up, here to 3.
            i.min = 3;
            Assert.Equal((3, 3), (i.min, i.max));

            var v2 = new MinMaxVector2(new Vector2(0, 5), new Vector2(2, 4));
            // The clamping works per component: max y of 4 is below min y of 5, so min y drops to
            // 4.
            Near(new Vector2(0, 4), v2.min);
            Near(new Vector2(1, 4), v2.GetValue(0.5f));
            var r2 = v2.randomValue;
            Assert.InRange(r2.x, 0f, 2f);

            var v3 = new MinMaxVector3(Vector3.zero, new Vector3(2, 4, 6));
            Assert.True(new Vector3(1, 2, 3) == v3.GetValue(0.5f));
            // Raising min x to 3 pushes max x from 2 to 3, so random x can only be 3.
            v3.min = new Vector3(3, 0, 0);
            Assert.True(new Vector3(3, 4, 6) == v3.max);
            var r3 = v3.randomValue;
            Assert.True(r3.x == 3 && r3.y >= 0 && r3.y <= 4 && r3.z <= 6);
        }

        [Fact]
        public void ObservedRangesNotifyOnRealChangesUntilDisposed()
        {
            var f = new MinMaxValueFloatRx(0, 10);
            var i = new IntMinMaxValueRx(0, 10);
            int fCalls = 0, iCalls = 0;
            var fHandle = f.Subscribe(r => { fCalls++; Assert.True(r.min <= r.max); });
            var iHandle = i.Subscribe(r => iCalls++);

            // Setting a value it already holds sends no notification.
            f.min = 0; f.max = 10; i.min = 0; i.max = 10;
            Assert.Equal((0, 0), (fCalls, iCalls));
            f.min = 4; i.max = 6;
            Assert.Equal((1, 1), (fCalls, iCalls));
            f.max = 2;
            // Setting max below min pulls min down as well, which sends two notifications. The
            // subscriber's check shows min ≤ max already holds in each one.
            Assert.Equal((2f, 2f, 3), (f.min, f.max, fCalls));

            // After the handles are disposed, later changes reach neither counter.
            fHandle.Dispose(); iHandle.Dispose();
            f.min = 1; i.max = 8;
            Assert.Equal((3, 1), (fCalls, iCalls));
        }

        [Fact]
        public void SineWaveFollowsPeriod()
        {
            var wave = new SineWaveValue(new MinMaxFloat(0, 10), 4);
            Assert.Equal(0f, wave.value, 4);
            // The asserted values fit 10 · sin(period × 90°): periods 1, 2 and 0.5 give 10, 0 and
            // 7.0711.
            Assert.Equal(10f, wave.SetPeriod(1), 4);
            Assert.Equal(0f, wave.AddPeriod(1), 4);
            Assert.Equal(7.0711f, wave.AddPeriod(-1.5f), 3);
            // AddPeriod adds to the stored period: 1 + 1 − 1.5 = 0.5.
            Assert.Equal(0.5f, wave.period);
        }

        [Fact]
        public void ReplaceAllRepeatsUntilStable()
        {
            // "aaab" becomes "aab", then "ab", then "b", repeating until no match remains.
            Assert.Equal("b", "aaab".ReplaceAll("ab", "b"));
            Assert.Equal("xyz", "xyz".ReplaceAll("q", ""));
            // When the replacement contains the search text, only one pass runs and the result is
            // "abb".
            Assert.Equal("abb", "ab".ReplaceAll("b", "bb"));
        }

        [Fact]
        public void VectorHelpers()
        {
            // Cross returns the z component of the 2D cross product, so swapping the operands
            // flips its sign.
            Assert.Equal((1f, -1f), (new Vector2(1, 0).Cross(new Vector2(0, 1)), new Vector2(0, 1).Cross(new Vector2(1, 0))));
            var points = new List<Vector2> { new Vector2(5, 5), new Vector2(1, 1), new Vector2(-3, 0) };
            Near(new Vector2(1, 1), points.mostNear(new Vector2(2, 0)));
            Assert.Equal(2, points.mostNearIndex(new Vector2(-2, 0)));
            // An empty list gives Vector2.zero.
            Near(Vector2.zero, new Vector2[0].mostNear(Vector2.one));
            Assert.Equal(new Vector2(1, 2), new Vector2(1, 2).Copy());
            Assert.Equal(new Vector3(1, 2, 3), new Vector3(1, 2, 3).Copy());
            var v4 = new Vector4(1, 2, 3, 4).Copy();
            Assert.Equal((1f, 2f, 3f, 4f), (v4.x, v4.y, v4.z, v4.w));
        }

        [Fact]
        public void EnumAttachedData()
        {
            var data = new AttachedableEnumeration<Weapon, int>();
            data[Weapon.Sword] = 3;
            data[Weapon.Bow] = 5;
            // Assigning an existing key overwrites it, so Sword ends at 7 and the sum is 7 + 5 =
            // 12.
            data[Weapon.Sword] = 7;
            Assert.Equal(7, data[Weapon.Sword]);
            // A key that was never set throws KeyNotFoundException.
            Assert.Throws<KeyNotFoundException>(() => data[Weapon.Staff]);
            Assert.Equal(12, data.AsIEnumerable.Sum(p => p.Value));
            var seen = new List<Weapon>();
            // Iteration follows the order keys were first set.
            data.ForEarch(p => seen.Add(p.Key));
            Assert.Equal(new[] { Weapon.Sword, Weapon.Bow }, seen);
        }

        [Fact]
        public void AssetReferenceSplitsAtFirstSlash()
        {
            // Only the first slash splits the text: the rest, including later slashes, is the
            // asset name.
            var reference = new AssetBundleReference("ui/icons/sword");
            Assert.Equal(("ui", "icons/sword"), (reference.path, reference.assetName));
            // Names with regex characters, as a copied asset's "Name (1)".
            reference = new AssetBundleReference("fx/spark (1)");
            Assert.Equal(("fx", "spark (1)"), (reference.path, reference.assetName));
            // "+" and the brackets in the earlier case are taken literally, not as patterns.
            Assert.Equal("items", new AssetBundleReference("items/potion+ether").path);
        }
    }
}
