// Small working replacement for UniRx (namespaces UniRx and UniRx.Triggers), written from its callers
// here; System.Reactive does the reactive work, and a hidden MonoBehaviour checks values every frame.
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using UnityEngine;
using Rx = System.Reactive.Subjects;

namespace UniRx
{
    public struct Unit
    {
        public static Unit Default => default;
    }

    public class Subject<T> : IObservable<T>, IObserver<T>
    {
        readonly Rx.Subject<T> _subject = new Rx.Subject<T>();

        public void OnNext(T value) => _subject.OnNext(value);
        public void OnError(Exception error) => _subject.OnError(error);
        public void OnCompleted() => _subject.OnCompleted();
        public IDisposable Subscribe(IObserver<T> observer) => _subject.Subscribe(observer);
    }

    /// <summary>Each new subscriber gets the current value; setting an equal value tells nobody.</summary>
    public class ReactiveProperty<T> : IObservable<T>
    {
        readonly Rx.BehaviorSubject<T> _subject;

        public ReactiveProperty(T initialValue) { _subject = new Rx.BehaviorSubject<T>(initialValue); }

        public T Value
        {
            get { return _subject.Value; }
            set { if (!EqualityComparer<T>.Default.Equals(_subject.Value, value)) _subject.OnNext(value); }
        }

        public IDisposable Subscribe(IObserver<T> observer) => _subject.Subscribe(observer);
    }

    public static class Observable
    {
        public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector)
            => System.Reactive.Linq.Observable.Select(source, selector);

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
            => System.ObservableExtensions.Subscribe(source, onNext);

        /// <summary>
        /// The first value at once, then a value on each frame where it differs; it ends when the
        /// source, a UnityEngine.Object, is destroyed.
        /// </summary>
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector)
            where TSource : class
            => System.Reactive.Linq.Observable.Create<TProperty>(observer =>
            {
                var last = propertySelector(source);
                observer.OnNext(last);
                return FrameDispatcher.EveryFrame(() =>
                {
                    if (source is UnityEngine.Object obj && obj == null)
                    {
                        observer.OnCompleted();
                        return false;
                    }
                    var current = propertySelector(source);
                    if (!EqualityComparer<TProperty>.Default.Equals(last, current))
                    {
                        last = current;
                        observer.OnNext(current);
                    }
                    return true;
                });
            });
    }

    /// <summary>The frame loop's hook: a hidden MonoBehaviour that runs registered checks in its Update.</summary>
    public class FrameDispatcher : MonoBehaviour
    {
        static FrameDispatcher _instance;
        readonly List<Func<bool>> _actions = new List<Func<bool>>();

        /// <summary>Runs the action once a frame, from the next frame on, while it returns true.</summary>
        public static IDisposable EveryFrame(Func<bool> action)
        {
            if (_instance == null) _instance = new GameObject("UniRx FrameDispatcher").AddComponent<FrameDispatcher>();
            var actions = _instance._actions;
            actions.Add(action);
            return System.Reactive.Disposables.Disposable.Create(() => actions.Remove(action));
        }

        void Update()
        {
            foreach (var action in _actions.ToArray())
                if (_actions.Contains(action) && !action()) _actions.Remove(action);
        }
    }
}

namespace UniRx.Triggers
{
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        internal readonly Subject<Unit> _onDestroy = new Subject<Unit>();

        void OnDestroy()
        {
            _onDestroy.OnNext(Unit.Default);
            _onDestroy.OnCompleted();
        }
    }

    public static class ObservableTriggerExtensions
    {
        /// <summary>Fires once when the GameObject is destroyed.</summary>
        public static IObservable<Unit> OnDestroyAsObservable(this GameObject gameObject)
        {
            if (gameObject == null) return System.Reactive.Linq.Observable.Return(Unit.Default);
            var trigger = gameObject.GetComponent<ObservableDestroyTrigger>() ?? gameObject.AddComponent<ObservableDestroyTrigger>();
            return trigger._onDestroy;
        }

        /// <summary>Fires once when the component, or its GameObject, is destroyed.</summary>
        public static IObservable<Unit> OnDestroyAsObservable(this Component component)
        {
            if (component == null) return System.Reactive.Linq.Observable.Return(Unit.Default);
            var destroyedAlone = System.Reactive.Linq.Observable.Create<Unit>(observer => FrameDispatcher.EveryFrame(() =>
            {
                if (component != null) return true;
                observer.OnNext(Unit.Default);
                return false;
            }));
            return component.gameObject.OnDestroyAsObservable().Merge(destroyedAlone).Take(1);
        }
    }
}
