// Stand-in for UniTask : a small awaitable over Task; async UniTask methods and UniTask.Delay, which the frame loop's clock completes.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks.CompilerServices;

namespace Cysharp.Threading.Tasks
{
    public enum DelayType
    {
        DeltaTime,
        Realtime
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly partial struct UniTask
    {
        /// <summary>
        /// Unlike UniTask, which runs on its own completion sources, this struct wraps a Task; a
        /// default value holds none and AsTask treats it as already done.
        /// </summary>
        readonly Task task;

        public UniTask(Task task)
        {
            this.task = task;
        }

        public Task AsTask()
        {
            return task ?? Task.CompletedTask;
        }

        public TaskAwaiter GetAwaiter()
        {
            return AsTask().GetAwaiter();
        }

        // DeltaTime waits in scaled time, UnscaledDeltaTime and Realtime in the frame loop's unscaled time.
        public static UniTask Delay(int millisecondsDelay, DelayType delayType, CancellationToken cancellationToken = default)
        {
            // UniTask's Delay also accepts a PlayerLoopTiming before the token; this stub has no
            // such parameter.
            return new UniTask(DelayTicker.Delay(millisecondsDelay / 1000.0, delayType, cancellationToken));
        }
    }

    // Hidden per-frame runner (created lazily, kept across scenes) that completes the pending delays.
    internal partial class DelayTicker : UnityEngine.MonoBehaviour
    {
        sealed class Wait
        {
            public DelayType type;
            public double end;
            public CancellationToken token;
            public TaskCompletionSource<bool> source;
        }

        static DelayTicker instance;
        static readonly List<Wait> waits = new List<Wait>();

        internal static Task Delay(double seconds, DelayType type, CancellationToken token)
        {
            if (token.IsCancellationRequested) return Task.FromCanceled(token);
            if (seconds <= 0) return Task.CompletedTask;
            if (instance == null)
            {
                var host = new UnityEngine.GameObject("UniTaskDelayTicker");
                DontDestroyOnLoad(host);
                instance = host.AddComponent<DelayTicker>();
            }
            var wait = new Wait { type = type, end = Now(type) + seconds, token = token, source = new TaskCompletionSource<bool>() };
            waits.Add(wait);
            return wait.source.Task;
        }

        static double Now(DelayType type)
        {
            return type == DelayType.DeltaTime ? UnityEngine.Time.timeAsDouble : UnityEngine.Time.unscaledTimeAsDouble;
        }

        /// <summary>
        /// Delays complete in this component's Update, at no fixed point among other scripts'
        /// Updates, rather than at a chosen player-loop timing as in UniTask.
        /// </summary>
        void Update()
        {
            foreach (var wait in waits.ToArray())
            {
                if (wait.token.IsCancellationRequested)
                {
                    waits.Remove(wait);
                    wait.source.TrySetCanceled(wait.token);
                }
                else if (Now(wait.type) >= wait.end - 1e-6)
                {
                    waits.Remove(wait);
                    wait.source.TrySetResult(true);
                }
            }
        }

        void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
                waits.Clear();
            }
        }
    }
}

namespace Cysharp.Threading.Tasks.CompilerServices
{
    public partial struct AsyncUniTaskMethodBuilder
    {
        AsyncTaskMethodBuilder builder;

        public static AsyncUniTaskMethodBuilder Create()
        {
            return new AsyncUniTaskMethodBuilder { builder = AsyncTaskMethodBuilder.Create() };
        }

        public UniTask Task
        {
            get { return new UniTask(builder.Task); }
        }

        public void SetResult()
        {
            builder.SetResult();
        }

        public void SetException(Exception exception)
        {
            builder.SetException(exception);
        }

        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {
            builder.SetStateMachine(stateMachine);
        }

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            builder.Start(ref stateMachine);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion
            where TStateMachine : IAsyncStateMachine
        {
            builder.AwaitOnCompleted(ref awaiter, ref stateMachine);
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion
            where TStateMachine : IAsyncStateMachine
        {
            builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
        }
    }
}
