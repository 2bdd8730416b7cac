/*
 * Turns two sliders into a range picker. Whichever slider holds the lower value becomes the min
 * knob, and both values are written into the reactive _sliderValue; writes to _sliderValue from
 * elsewhere move the sliders back. A bar between the two knobs is resized to their distance and
 * placed at the left knob. _BaseStart must finish before the subscription, since it finds the
 * Canvas and picks the knobs the bar code needs.
 */
using Sigh;
using Sigh.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class RangeSelectSlider : MonoBehaviour {
    [SerializeField] private MinMaxInt     _sliderRange  = new MinMaxInt();
    [SerializeField] public  MinMaxValueFloatRx sliderValue => _sliderValue;
    [SerializeField] private MinMaxValueFloatRx _sliderValue = new MinMaxValueFloatRx();

    // UI components
    [SerializeField] protected Slider      _fromSlider;
    [SerializeField] protected RectTransform _fromKnob;
    [SerializeField] protected Slider      _toSlider;
    [SerializeField] protected RectTransform _toKnob;
    [SerializeField] private   RectTransform _rangeBarTransform;

    private RectTransform _leftKnobTransform;
    private Canvas        _canvas;
    private Slider        _minKnob;
    private Slider        _maxKnob;

    void Start(){
        _BaseStart();
        _sliderValue.Subscribe(_m => {
            _minKnob.value = _m.min;
            _maxKnob.value = _m.max;
        });
    }
    
    /// <summary>
    /// Enabling restores interaction and full opacity; OnDisable turns sliders off and fades them,
    /// and the bar, to 0.3 alpha.
    /// </summary>
    void OnEnable(){
        _fromSlider.enabled                   = true;
        _toSlider.enabled                     = true;
        _fromSlider.image.color  = new Color(1.0f, 1.0f, 1.0f, 1.0f );
        _toSlider.image.color    = new Color(1.0f, 1.0f, 1.0f, 1.0f );
        
        Image rangeImage = _rangeBarTransform.GetComponent<Image>();
        if (rangeImage == null) return;
        rangeImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    }

    void OnDisable(){
        _fromSlider.enabled                   = false;
        _toSlider.enabled                     = false;
        _fromSlider.image.color  = new Color(1.0f, 1.0f, 1.0f, 0.3f );
        _toSlider.image.color    = new Color(1.0f, 1.0f, 1.0f, 0.3f );
        
        Image rangeImage = _rangeBarTransform.GetComponent<Image>();
        if (rangeImage == null) return;
        rangeImage.color = new Color(1.0f, 1.0f, 1.0f, 0.3f);
    }

    protected virtual void _BaseStart(){
        // Null Check
        _fromSlider.NullError();
        _fromKnob.NullError();
        _toSlider.NullError();
        _toKnob.NullError();

        // Canvasを探す
        Transform temporaryParentTransform = transform.parent;

        // Walks up from the parent, checking each ancestor including the root, until a Canvas is
        // found or there is no parent left.
        while (_canvas == null) {
            _canvas = temporaryParentTransform.GetComponent<Canvas>();
            
            if (temporaryParentTransform.parent == null)
                break;
            
            temporaryParentTransform = temporaryParentTransform.parent;
        }
        
        _canvas.NullError("[RangeSelectSlider] belong canvas is not found");
        
        // initialize
        _fromSlider.minValue  = _sliderRange.min;
        _fromSlider.maxValue  = _sliderRange.max;

        _toSlider.minValue    = _sliderRange.min;
        _toSlider.maxValue    = _sliderRange.max;

        if(_fromSlider.value < _toSlider.value){
            _minKnob = _fromSlider;
            _maxKnob = _toSlider;
        }else{
            _minKnob = _toSlider;
            _maxKnob = _fromSlider;
        
        }
        
        _rangeBarTransform.NullError();
        
        // OnSliderValueChange also sets _leftKnobTransform, which _ResizeRangeBar needs before it
        // can place the bar.
        OnSliderValueChange();
        _ResizeRangeBar();
    }

    public void OnSliderValueChange(){
        float fromSliderValue = _fromSlider.value;
        float toSliderValue   = _toSlider.value;

        // On equal values the else branch runs, making the to slider the min knob.
        if(fromSliderValue < toSliderValue){
            _minKnob = _fromSlider;
            _maxKnob = _toSlider;
            _leftKnobTransform = _fromKnob;
            
        }else{
            _minKnob = _toSlider;
            _maxKnob = _fromSlider;
            _leftKnobTransform = _toKnob;
            
        }
        
        _sliderValue.min        = _minKnob.value;
        _sliderValue.max        = _maxKnob.value;

        _ResizeRangeBar();
    }

    private void _ResizeRangeBar(){
        // Bar width is the distance between the knobs' local positions; knobs at x -50 and 30 give
        // 80.
        float distanceFromKnobs = (_fromKnob.transform.localPosition - _toKnob.transform.localPosition).magnitude; 
        _rangeBarTransform.sizeDelta = new Vector2(distanceFromKnobs, _rangeBarTransform.sizeDelta.y);
        // The bar is placed at the left knob's position converted with the canvas by
        // ToWorldPosition.
        _rangeBarTransform.position  = _leftKnobTransform.ToWorldPosition(_canvas);
    }
}
