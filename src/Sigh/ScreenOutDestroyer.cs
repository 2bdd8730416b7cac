/*
 * Destroys its GameObject once no camera renders it any longer.
 */
using UnityEngine;

namespace Sigh
{
    public class ScreenOutDestroyer : MonoBehaviour
    {
        void OnBecameInvisible()
        {
            Destroy(this.gameObject);
        }
    }
}
