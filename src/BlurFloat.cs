/*
 * Returns a random value spread around a base value. The spread is a fraction of the base, so a
 * base of 10 with blur 0.2 yields values from 8 to 12, and a base of 0 always yields 0.
 */
using System;
using UnityEngine;

/// <summary>
/// フローティングポイント値から、その値を中心にブレた値を求める
/// </summary>

[Serializable]
public class BlurFloat {

    //値のブレ
    [SerializeField] private float _blur = 0.2f;

    //基準値
    [SerializeField] float _baseValue;
    public float baseValue {
        get { return _baseValue; }
        set { _baseValue = value; }
    }
    public float blur {
        get { return _blur; }
        set { _blur = value; }
    }

    public float GetValue() {

        //ブレの割合
        float blurRate = UnityEngine.Random.Range(-_blur, _blur);

        //ブレた値を求める
        return _baseValue + _baseValue * blurRate;
    }
}
