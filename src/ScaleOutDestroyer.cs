/*
 * Destroys its object once every axis not disabled has shrunk to an absolute scale at or below its
 * margin; with all three axes disabled it is destroyed on the first LateUpdate.
 */
using Sigh.UI;
using UnityEngine;

public class ScaleOutDestroyer : MonoBehaviour
{

    [SerializeField]private Vector3 _destroyMargin;
    [SerializeField]private bool _xDisable;
    [SerializeField]private bool _yDisable;
    [SerializeField]private bool _zDisable;

    private void LateUpdate(){
        _destroyMargin = new Vector3(Mathf.Abs(_destroyMargin.x),Mathf.Abs(_destroyMargin.y),Mathf.Abs(_destroyMargin.z));
        if(!_xDisable && Mathf.Abs(transform.localScale.x) > _destroyMargin.x)return;
        if(!_yDisable && Mathf.Abs(transform.localScale.y) > _destroyMargin.y)return;
        if(!_zDisable && Mathf.Abs(transform.localScale.z) > _destroyMargin.z)return;
        Destroy(gameObject);
    }
}
