/*
 * Checks the UI components against a live scene: each test builds GameObjects, hands private
 * settings to Spawn as name/value pairs, lets Step run the frame callbacks, and then reads back
 * sprites, colours, mesh vertices and positions. Several checks only hold after Step, because
 * setup such as clamping slider ranges, building meshes or applying flips happens on the first
 * frame and not when the component is added. Near compares vectors with a tolerance, and Logged
 * counts the messages logged so far by type.
 */
using System.Collections.Generic;
using System.Linq;
using Sigh.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Sigh.Tests
{
    public class UITests : SceneTest
    {
        /// <summary>
        /// A 1x1 sprite is enough, because the tests only compare sprites by reference.
        /// </summary>
        static Sprite NewSprite() => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);

        /// <summary>
        /// The Image is assigned to slider.image so that tests can read the colour the range slider
        /// fades, and maxValue 10 lets the value be set up to 10 before any range is applied.
        /// </summary>
        static Slider NewSlider(float value)
        {
            var slider = new GameObject("slider").AddComponent<Slider>();
            slider.image = slider.gameObject.AddComponent<Image>();
            slider.maxValue = 10;
            slider.value = value;
            return slider;
        }

        static RectTransform NewRect(float x, float y)
        {
            var rect = new GameObject("rect").AddComponent<RectTransform>();
            rect.localPosition = new Vector3(x, y, 0);
            return rect;
        }

        [Fact]
        public void SwitchSelectableTogglesOnClick_ReselectsInContinuityMode_AndDimsWhenDisabled()
        {
            Sprite on = NewSprite(), off = NewSprite();
            // The switch starts unselected, so it shows the _unselectingSprite.
            var ui = Spawn<SwitchSelectableUI>(("_selectingSprite", on), ("_unselectingSprite", off));
            Assert.Same(off, ui.image.sprite);

            ui.button.onClick.Invoke();
            Assert.True(ui.selecting);
            Assert.Same(on, ui.image.sprite);
            ui.button.onClick.Invoke();
            Assert.False(ui.selecting);
            Assert.Same(off, ui.image.sprite);

            // In continuity mode a click on a selected switch keeps it selected and fires the
            // select action again, so two clicks count 2 and the switch stays on.
            int selected = 0;
            ui.AddOnSelectAction(_ => selected++);
            ui.continuitySelectionable = true;
            ui.button.onClick.Invoke();
            ui.button.onClick.Invoke();
            Assert.True(ui.selecting);
            Assert.Equal(2, selected);
            Assert.Same(on, ui.image.sprite);

            // Disabling the component also disables its button and fades the image to alpha 0.3;
            // enabling it again restores white.
            ui.enabled = false;
            Assert.False(ui.button.enabled);
            Assert.Equal(new Color(1, 1, 1, 0.3f), ui.image.color);
            ui.enabled = true;
            Assert.True(ui.button.enabled);
            Assert.Equal(Color.white, ui.image.color);
        }

        [Fact]
        public void RangeSliderTakesEitherKnobAsMin_PlacesTheBar_FollowsSliderValue_AndFadesWhenDisabled()
        {
            var canvas = new GameObject("canvas").AddComponent<Canvas>();
            // Knobs crossed in the scene: the from slider holds the higher value.
            Slider from = NewSlider(8), to = NewSlider(2);
            // Knob x positions stand for the slider values at 10 units per step on a 0..10 range,
            // so 80 matches 8 and 20 matches 2.
            RectTransform fromKnob = NewRect(80, 0), toKnob = NewRect(20, 0);
            var bar = new GameObject("bar").AddComponent<Image>();
            var range = Spawn<RangeSelectSlider>(("_sliderRange", new MinMaxInt(0, 10)),
                ("_fromSlider", from), ("_fromKnob", fromKnob), ("_toSlider", to), ("_toKnob", toKnob),
                ("_rangeBarTransform", bar.rectTransform));
            range.transform.SetParent(canvas.transform);
            from.onValueChanged.AddListener(_ => range.OnSliderValueChange());
            to.onValueChanged.AddListener(_ => range.OnSliderValueChange());
            Step();

            // The lower value wins whichever slider holds it: min 2 comes from to and max 8 from
            // from. The bar spans the knobs, so it is 80 − 20 = 60 wide and sits at the lower
            // knob's x of 20.
            Assert.Equal((2f, 8f), (range.sliderValue.min, range.sliderValue.max));
            Assert.Equal(60, bar.rectTransform.sizeDelta.x);
            Near(new Vector2(20, 0), bar.rectTransform.position);

            range.sliderValue.min = 3;
            range.sliderValue.max = 9;
            // Writes go back to the sliders in their crossed roles, so min 3 goes to the to slider
            // and max 9 to the from slider.
            Assert.Equal((3f, 9f), (to.value, from.value));

            // The to knob is dragged up past the from knob, in small steps as a drag goes.
            toKnob.localPosition = new Vector3(95, 0, 0);
            // At 9.5 the to slider already passes from at 9, so the roles swap mid-drag and the
            // final 10 becomes the max.
            to.value = 9.5f;
            to.value = 10;
            // The bar now runs from the from knob at 80 to the to knob at 95, so it is 15 wide and
            // starts at 80.
            Assert.Equal((9f, 10f), (range.sliderValue.min, range.sliderValue.max));
            Assert.Equal(15, bar.rectTransform.sizeDelta.x);
            Near(new Vector2(80, 0), bar.rectTransform.position);

            // Disabling the range disables both sliders and fades the slider images and the bar to
            // alpha 0.3.
            range.enabled = false;
            Assert.False(from.enabled || to.enabled);
            Assert.Equal(0.3f, from.image.color.a);
            Assert.Equal(0.3f, bar.color.a);

            // Sliders still 0..1 are clamped into 2..10 by Start, their events wired as in the Inspector.
            Slider low = NewSlider(0), high = NewSlider(1);
            low.maxValue = high.maxValue = 1;
            var clamped = Spawn<RangeSelectSlider>(("_sliderRange", new MinMaxInt(2, 10)),
                ("_fromSlider", low), ("_fromKnob", NewRect(0, 0)), ("_toSlider", high), ("_toKnob", NewRect(0, 0)),
                ("_rangeBarTransform", NewRect(0, 0)));
            clamped.transform.SetParent(canvas.transform);
            low.onValueChanged.AddListener(_ => clamped.OnSliderValueChange());
            high.onValueChanged.AddListener(_ => clamped.OnSliderValueChange());
            Step();
            // Start set the to slider's limits to the 2..10 range. Both values were clamped up to
            // 2, so the sliders tie.
            Assert.Equal((2f, 10f), (high.minValue, high.maxValue));
            // When the sliders tie, max is written to the from slider (low), so low reads 6 and
            // high stays at 2.
            clamped.sliderValue.max = 6;
            Assert.Equal((2f, 6f), (high.value, low.value));
        }

        [Fact]
        public void LineStripBuildsQuadsPerSegmentAndCorner_AndLeavesFewerThanTwoNodesEmpty()
        {
            var strip = new GameObject("strip").AddComponent<LineStrip>();
            strip.rectTransform.sizeDelta = new Vector2(100, 50);
            // Two corner divisions give two wedge quads at the single bend.
            strip.cornerDivisionCount = 2;
            strip.lineWidth = 2;
            strip.AddNodePositions(new List<Vector2> { new Vector2(0, 0), new Vector2(50, 0), new Vector2(50, 50) });
            var dot = new GameObject("dot").AddComponent<LineStrip>();
            dot.AddNodePosition(Vector2.one);
            Step();

            // Segment, two corner wedges, segment; nodes count from the rect's lower-left corner.
            var v = strip.mesh.vertices.Select(vertex => (Vector2)vertex.position).ToList();
            // Four quads of 4 vertices each make 16 vertices: segment, wedge, wedge, segment. 24
            // indices skipped by 18 leave the last quad, which is two triangles over vertices 12
            // to 15.
            Assert.Equal(16, v.Count);
            Assert.Equal(new[] { 12, 13, 14, 14, 15, 12 }, strip.mesh.indices.Skip(18));
            // With the rect centred, node (0,0) maps to (−50,−25), and half the width of 2 offsets
            // the edge to y −26. Node (50,0) maps to (0,−25), so the far upper edge is at (0,−24).
            Near(new Vector2(-50, -26), v[0]);
            Near(new Vector2(0, -24), v[2]);
            // The wedges fan round the corner and meet both segments edge to edge.
            Near(v[3], v[4]);
            Near(v[2], v[5]);
            Near(v[13], v[10]);
            Near(v[12], v[11]);
            // One node makes no segment, so no vertices are built. A second node adds one 4-vertex
            // quad.
            Assert.Equal(0, dot.mesh.currentVertCount);
            dot.AddNodePosition(new Vector2(3, 1));
            Step();
            Assert.Equal(4, dot.mesh.currentVertCount);
        }

        [Fact]
        public void RandomImageGetsOneSpriteOfTheListAndTheSetterRemovesItself()
        {
            // A fixed seed makes the random pick repeatable.
            UnityEngine.Random.InitState(7);
            var sprites = new List<Sprite> { NewSprite(), NewSprite(), NewSprite() };
            var setter = Spawn<RandomImageSpriteSetter>(("_spriteValueList", sprites));
            var image = setter.GetComponent<Image>();
            Assert.Contains(image.sprite, sprites);

            Step();
            // After one frame the setter component is destroyed, and Unity's overloaded == reports
            // it as null. The Image it set stays.
            Assert.True(setter == null);
            Assert.True(image != null);
        }

        [Fact]
        public void LayoutAlignsRowsFindsTheCanvasAndConvertsPositions()
        {
            RectTransform Box(float w, float h) { var r = NewRect(0, 0); r.sizeDelta = new Vector2(w, h); return r; }
            var boxes = new[] { Box(100, 50), Box(60, 30), Box(100, 50) };
            // Rows of 2, block centred on x under (0,0), the short last row centred in the block.
            boxes.Select(b => b.gameObject).Align(2, Vector2.zero, new Vector2(0.5f, 0), new Vector2(10, 20), new Vector2(0.5f, 0));
            // The first row is 100 + 10 + 60 = 170 wide and centred on x 0, so it starts at −85.
            // That puts box 0's centre at −35 and box 1's at 55. Both are top-aligned under y 0 in
            // a 50-high row, giving y −25 and −15. The short last row is centred in the block at x
            // 0, and it sits 50 + 20 below the top, so its centre y is −95.
            Assert.Equal(new[] { new Vector2(-35, -25), new Vector2(55, -15), new Vector2(0, -95) }, boxes.Select(b => b.anchoredPosition));
            // ToLeftUp gives the offset from a box's centre to its upper-left corner, half the
            // size with x negated: (−50, 25) for 100x50.
            Assert.Equal(new Vector2(-50, 25), boxes[0].ToLeftUp());
            // Each row is as high as its own highest box.
            var rows = new[] { Box(100, 50), Box(60, 30), Box(80, 20), Box(40, 20), Box(100, 20) };
            // The rows are 50, 20 and 20 high with a gap of 20, so the third row starts at −110,
            // and its 20-high box centres at −120.
            Assert.Equal(-120, rows.AlignedPositions(2, Vector2.zero, Vector2.zero, new Vector2(10, 20), Vector2.zero)[4].y);
            // The block (170 x 120) centred on (200, 100), the 30-high box centred in its 50-high row.
            Assert.Equal(new[] { new Vector2(165, 135), new Vector2(255, 135), new Vector2(165, 65) },
                boxes.AlignedPositions(2, new Vector2(200, 100), new Vector2(0.5f, 0.5f), new Vector2(10, 20), new Vector2(0, 0.5f)));
            // InverseX and InverseY negate one component each.
            Assert.Equal(new Vector2(-1, -2), new Vector2(1, 2).InverseX().InverseY());

            // One object without a RectTransform: nothing moves.
            new[] { boxes[0].gameObject, new GameObject("plain") }.Align(1, Vector2.one * 500, Vector2.zero, Vector2.zero, Vector2.zero);
            // The second object has no RectTransform, so the call logs one error and moves no box.
            Assert.Equal(new Vector2(-35, -25), boxes[0].anchoredPosition);
            Assert.Single(Logged(LogType.Error));

            var outer = new GameObject("outer").AddComponent<Canvas>();
            var inner = new GameObject("inner").AddComponent<Canvas>();
            inner.transform.SetParent(outer.transform);
            boxes[2].SetParent(inner.transform);
            // A box under the inner canvas reports the inner canvas.
            Assert.Same(inner, boxes[2].gameObject.QueryBelongCanvas());
            // The outer canvas's own object gets null and a second logged error.
            Assert.Null(outer.gameObject.QueryBelongCanvas());
            Assert.Equal(2, Logged(LogType.Error).Count());

            var camera = new GameObject("camera").AddComponent<Camera>();
            camera.transform.position = new Vector3(2, 3, -10);
            outer.worldCamera = camera;
            // With the outer canvas rendered by the camera at (2,3), the world point (4,5,7) maps
            // to (4,5) in the inner canvas rect.
            Near(new Vector2(4, 5), new Vector3(4, 5, 7).ToCanvasPosition(inner.GetComponent<RectTransform>(), outer));
            boxes[2].position = new Vector3(-6, 1, 0);
            // Converting back to the world gives the box's own x and y.
            Near(new Vector2(-6, 1), boxes[2].ToWorldPosition(outer));
        }

        [Fact]
        public void MousePositionGoesThroughTheMainCameraOrTheCanvasCamera()
        {
            var uiCamera = new GameObject("ui camera").AddComponent<Camera>();
            uiCamera.orthographicSize = 10;
            // The MainCamera tag makes this camera the one Mouse2D.Position uses.
            var main = new GameObject("main camera") { tag = "MainCamera" }.AddComponent<Camera>();
            main.transform.position = new Vector3(2, 3, -10);
            var canvas = new GameObject("canvas").AddComponent<Canvas>();
            canvas.worldCamera = uiCamera;

            // 1080 pixels high: 108 pixels are 1 unit at size 5, 2 units at size 10.
            Input.mousePosition = new Vector3(960 + 216, 540 - 108, 0);
            // The mouse sits 216 pixels right and 108 down from the screen centre. The main camera
            // has size 5, so that is 2 units right and 1 down from (2,3), which gives (4,2).
            Near(new Vector2(4, 2), Mouse2D.Position());
            // The canvas's camera has size 10, so the same offset is 4 units right and 2 down from
            // the origin.
            Near(new Vector2(4, -2), Mouse2D.CanvasMousePosition(canvas.GetComponent<RectTransform>(), canvas));
        }

        [Fact]
        public void ScaleFlipMirrorsOnStartAndOnEachFlagChange()
        {
            var flip = new GameObject("flip", typeof(RectTransform), typeof(UIScaleFlip)).GetComponent<UIScaleFlip>();
            flip.transform.localScale = new Vector3(2, 3, 1);
            flip.horizontalFlip = true;
            // Setting the flag before the first frame does not change the scale yet.
            Assert.Equal(new Vector3(2, 3, 1), flip.transform.localScale);

            Step();
            // Start applies the horizontal flip, negating x.
            Assert.Equal(new Vector3(-2, 3, 1), flip.transform.localScale);
            flip.veriticalFlip = true;
            // Setting horizontalFlip to true again while it is already true does not flip back, so
            // only the new vertical flip negates y.
            flip.horizontalFlip = true;
            Assert.Equal(new Vector3(-2, -3, 1), flip.transform.localScale);
            flip.horizontalFlip = false;
            // Clearing the flag restores the positive x scale.
            Assert.Equal(new Vector3(2, -3, 1), flip.transform.localScale);
        }
    }
}
