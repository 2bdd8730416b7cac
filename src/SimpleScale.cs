/*
 * Grows or shrinks the local scale each frame along a random direction at a random speed, both
 * chosen once in Start. An axis that is exactly zero is held at zero. Unless _isZreoOverable is
 * set, an axis that would cross zero is stopped at zero instead.
 */
using UnityEngine;
using Sigh;

/// <summary>
/// スケールを変化させるコンポーネント
/// </summary>

public class SimpleScale : MonoBehaviour
{
    [SerializeField]
    private MinMaxFloat _speedRange = new MinMaxFloat();
    [SerializeField]
    private MinMaxVector3 _scalingRange = new MinMaxVector3();

    [SerializeField]
    private bool _isZreoOverable;

    private float _speed;
    private Vector3 _scaling;

    void Start()
    {
        // The direction is normalized, so _speed alone sets how fast the scale vector changes in
        // length per second.
        _scaling = _scalingRange.randomValue.normalized;
        _speed = _speedRange.randomValue;
    }

    void Update()
    {

        var scale = transform.localScale.Copy();
        var velo = _scaling * _speed * Time.deltaTime;
        float x_Fixed = 1;
        float y_Fixed = 1;
        float z_Fixed = 1;

        // A zero axis gets no change, so an axis that reaches zero stays there from then on.
        if (scale.x == 0) x_Fixed = 0;
        if (scale.y == 0) y_Fixed = 0;
        if (scale.z == 0) z_Fixed = 0;

        velo = new Vector3(
            velo.x * x_Fixed,
            velo.y * y_Fixed,
            velo.z * z_Fixed
            );

        var nowScale = transform.localScale + velo;

        if (_isZreoOverable == false)
        {
            float x = nowScale.x;
            float y = nowScale.y;
            float z = nowScale.z;
            // A negative product means the sign flipped this frame. For example, x going from 0.1
            // to -0.2 is clamped to 0.
            if (scale.x * x < 0) x = 0;
            if (scale.y * y < 0) y = 0;
            if (scale.z * z < 0) z = 0;

            nowScale = new Vector3(x, y, z);
        }
        transform.localScale = nowScale;
    }
}
