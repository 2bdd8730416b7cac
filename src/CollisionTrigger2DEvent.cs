/*
 * Turns Unity's 2D trigger callbacks on this object into three subscriber lists: enter, stay and
 * exit. Other code adds an Action<Collider2D> to a list and gets back the handle that the list's
 * Add returns; it can also remove the action directly. When Unity reports a trigger event, each
 * action in the matching list is invoked with the other collider.
 */
using Sigh;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CollisionTrigger2DEvent : MonoBehaviour {

    /// <summary>
    /// Whatever is assigned in the inspector is replaced in Start by the Collider2D components
    /// found on this same object.
    /// </summary>
    [SerializeField]
    private List<Collider2D> _colliderList = new List<Collider2D>();
    private ElementDisposableList<Action<Collider2D>> _onCollisionTriggerEnterActionList = new ElementDisposableList<Action<Collider2D>>();
    private ElementDisposableList<Action<Collider2D>> _onCollisionTriggerStayActionList = new ElementDisposableList<Action<Collider2D>>();
    private ElementDisposableList<Action<Collider2D>> _onCollisionTriggerExitActionList = new ElementDisposableList<Action<Collider2D>>();

    public IDisposable AddOnTriggerEnterAction(Action<Collider2D> action) {
        return _onCollisionTriggerEnterActionList.Add(action);
    }

    public bool RemoveOnTriggerEnterAction(Action<Collider2D> action) {
        return _onCollisionTriggerEnterActionList.Remove(action);
    }

    public IDisposable AddOnTriggerStayAction(Action<Collider2D> action) {
        return _onCollisionTriggerStayActionList.Add(action);
    }

    public bool RemoveOnTriggerStayAction(Action<Collider2D> action) {
        return _onCollisionTriggerStayActionList.Remove(action);
    }

    public IDisposable AddOnTriggerExitAction(Action<Collider2D> action) {
        return _onCollisionTriggerExitActionList.Add(action);
    }

    public bool RemoveOnTriggerExitAction(Action<Collider2D> action) {
        return _onCollisionTriggerExitActionList.Remove(action);
    }

    void Start() {
        //全てのコライダーを参照する
        _colliderList = GetComponents<Collider2D>().ToList();

        //何もなしたったらエラーを起こす
        if (_colliderList.Count == 0) {
            Debug.LogError("[CollisionEvent] Collider was not found");
        }
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        _onCollisionTriggerEnterActionList.ForEach(_m => _m.Invoke(collision));
    }

    private void OnTriggerStay2D(Collider2D collision) {
        _onCollisionTriggerStayActionList.ForEach(_m => _m.Invoke(collision));
    }

    private void OnTriggerExit2D(Collider2D collision) {
        _onCollisionTriggerExitActionList.ForEach(_m => _m.Invoke(collision));
    }
}
