// Small working replacement for UniRx.Async's UniTask, written from its callers here: async methods
// return it, and its continuations run inside the frame loop, with no synchronization context.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace UniRx.Async
{
    /// <summary>
    /// Only Update exists in this stub, whereas UniTask's PlayerLoopTiming also names the other
    /// player loop phases, such as Initialization, FixedUpdate and PostLateUpdate.
    /// </summary>
    public enum PlayerLoopTiming { Update }

    /// <summary>The completion that a UniTask waits for.</summary>
    internal sealed class Promise<T>
    {
        Action _continuations;
        ExceptionDispatchInfo _error;
        T _result;

        public bool isCompleted { get; private set; }

        public void SetResult(T result) { _result = result; Complete(); }
        public void SetException(Exception error) { _error = ExceptionDispatchInfo.Capture(error); Complete(); }

        void Complete()
        {
            isCompleted = true;
            var continuations = _continuations;
            _continuations = null;
            continuations?.Invoke();
        }

        public void OnCompleted(Action continuation)
        {
            if (isCompleted) continuation();
            else _continuations += continuation;
        }

        public T GetResult()
        {
            if (!isCompleted) throw new InvalidOperationException("The UniTask has not completed.");
            _error?.Throw();
            return _result;
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        readonly Promise<bool> _promise;
        internal UniTask(Promise<bool> promise) { _promise = promise; }

        public bool IsCompleted => _promise == null || _promise.isCompleted;

        public Awaiter GetAwaiter() => new Awaiter(_promise);

        /// <summary>Finishes on the first frame, from the next one on, where the predicate is true.</summary>
        public static UniTask WaitUntil(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update)
        {
            var promise = new Promise<bool>();
            // The timing argument is ignored here: the predicate is always checked in the
            // FrameDispatcher's Update, whereas UniTask checks it in the player loop phase that
            // timing names.
            FrameDispatcher.EveryFrame(() =>
            {
                try
                {
                    if (!predicate()) return true;
                    promise.SetResult(true);
                }
                catch (Exception e)
                {
                    promise.SetException(e);
                }
                return false;
            });
            return new UniTask(promise);
        }

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly Promise<bool> _promise;
            internal Awaiter(Promise<bool> promise) { _promise = promise; }
            public bool IsCompleted => _promise == null || _promise.isCompleted;
            public void GetResult() => _promise?.GetResult();
            public void OnCompleted(Action continuation) => _promise.OnCompleted(continuation);
            public void UnsafeOnCompleted(Action continuation) => _promise.OnCompleted(continuation);
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        readonly Promise<T> _promise;
        internal UniTask(Promise<T> promise) { _promise = promise; }

        /// <summary>
        /// A default UniTask&lt;T&gt; has no promise, so this throws a NullReferenceException in
        /// this stub, unlike UniTask, where a default UniTask&lt;T&gt; counts as completed.
        /// </summary>
        public bool IsCompleted => _promise.isCompleted;

        public Awaiter GetAwaiter() => new Awaiter(_promise);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly Promise<T> _promise;
            internal Awaiter(Promise<T> promise) { _promise = promise; }
            public bool IsCompleted => _promise.isCompleted;
            public T GetResult() => _promise.GetResult();
            public void OnCompleted(Action continuation) => _promise.OnCompleted(continuation);
            public void UnsafeOnCompleted(Action continuation) => _promise.OnCompleted(continuation);
        }
    }

    /// <summary>Lets async methods return UniTask: the UniTask&lt;bool&gt; builder with no result to give.</summary>
    public struct AsyncUniTaskMethodBuilder
    {
        AsyncUniTaskMethodBuilder<bool> _builder;

        public static AsyncUniTaskMethodBuilder Create() => default;
        public UniTask Task => new UniTask(_builder.promise);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();
        public void SetStateMachine(IAsyncStateMachine stateMachine) { }
        public void SetResult() => _builder.SetResult(true);
        public void SetException(Exception exception) => _builder.SetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
            => _builder.AwaitOnCompleted(ref awaiter, ref stateMachine);

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
            => _builder.AwaitOnCompleted(ref awaiter, ref stateMachine);
    }

    /// <summary>Lets async methods return UniTask&lt;T&gt;; the method resumes wherever what it awaits completes.</summary>
    public struct AsyncUniTaskMethodBuilder<T>
    {
        Promise<T> _promise;

        internal Promise<T> promise => _promise ??= new Promise<T>();

        public static AsyncUniTaskMethodBuilder<T> Create() => default;
        public UniTask<T> Task => new UniTask<T>(promise);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();
        public void SetStateMachine(IAsyncStateMachine stateMachine) { }
        public void SetResult(T result) => promise.SetResult(result);
        public void SetException(Exception exception) => promise.SetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            _promise ??= new Promise<T>();
            IAsyncStateMachine boxed = stateMachine;
            awaiter.OnCompleted(boxed.MoveNext);
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
            => AwaitOnCompleted(ref awaiter, ref stateMachine);
    }
}
