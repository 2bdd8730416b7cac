/*
 * Picks a point between min and max by a rate, then spreads it randomly by a fraction of that
 * point.
 */
using System;
using UnityEngine;

/// <summary>
/// 最小と最大の間からブレた値を求める
/// </summary>

[Serializable]
public class BlurMinMaxFloat
{
    //値のブレ
    [SerializeField] private float _blur = 0.2f;

    //最大値
    [SerializeField] private float _max = 1;

    //最小値
    [SerializeField] float _min;
    public float min
    {
        get { return _min; }
        set { _min = value; }
    }
    public float max
    {
        get { return _max; }
        set { _max = value; }
    }
    public float blur
    {
        get { return _blur; }
        set { _blur = value; }
    }

    /// <summary>
    /// The rate is not clamped, so values outside 0 to 1 land beyond min or max. For example, min
    /// 0, max 1, rate 0.5 and blur 0.2 give 0.5 spread to between 0.4 and 0.6.
    /// </summary>
    public float GetValue(float _rate)
    {
        //最小値と最大値の間の値
        float baseValue = min + (max - min) * _rate;

        //ブレの割合
        float blurRate = UnityEngine.Random.Range(-blur, blur);

        //ブレた値を求める
        return baseValue + baseValue * blurRate;
    }

}
