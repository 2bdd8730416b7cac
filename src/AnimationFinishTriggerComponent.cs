/*
 * Keeps a public list of parameterless actions that other code fills through onFinishFuncList.
 * When OnAnimationFinish is called, each non-null entry is run in list order.
 */
using UnityEngine;
using Sigh;
using System;

/// <summary>
/// アニメーションが再生された後、OnFinishFuncListのAction<>を呼び出す
/// </summary>

public class AnimationFinishTriggerComponent : MonoBehaviour {

    //アニメーションが再生された時に実行される関数が入っているリスト
    public ElementDisposableList<Action> onFinishFuncList { get; private set; } = new ElementDisposableList<Action>();

    //アニメーション終了時に呼び出される関数
    void OnAnimationFinish() {
        for (int i = 0; i < onFinishFuncList.Count; i++) {
            var funcAction = onFinishFuncList[i];
            if (funcAction != null) {
                funcAction();
            }
        }
    }
}
