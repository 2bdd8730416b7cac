/*
 * MonoBehaviour that calls each callback registered through AddTask with its GameObject when the
 * component is destroyed; disposing the returned handle unregisters that callback.
 */
using System;
using UnityEngine;

namespace Sigh
{
    public class OnDestroyTaskRunner : MonoBehaviour
    {

        ElementDisposableList<Action<GameObject>> _taskList = new ElementDisposableList<Action<GameObject>>();
        public IDisposable AddTask(Action<GameObject> task) => _taskList.Add(task);

        void OnDestroy()
        {
            _taskList.ForEach(_m => _m(this.gameObject));
        }
    }
}
