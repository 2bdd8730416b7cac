/*
 * Destroys the whole game object, not just this component, once OnAnimationFinish is called.
 */
using UnityEngine;

/// <summary>
/// アニメーションが再生された後、Destroy()
/// </summary>

public class AnimationDeleterComponent : MonoBehaviour {

    void OnAnimationFinish() {
        Destroy(gameObject);
    }
}
