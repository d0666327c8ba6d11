// Stands in for UniRx: ReactiveProperty, Observable.Timer on the engine's frame clock, Subscribe(Action).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    /// <summary>A value that pushes itself to each new subscriber, then every change (a set to an equal value is skipped).</summary>
    public class ReactiveProperty<T> : IObservable<T>
    {
        /// <summary>
        /// ReactiveProperty sends its value to each observer on subscribe and after each set to an
        /// unequal value, looping over a copy so an observer may unsubscribe mid-send; Timer sums
        /// Time.deltaTime at each EngineHost.FrameTick, then unhooks and sends 0 and completion
        /// once; disposing a Subscription runs its removal only once.
        /// </summary>
        readonly List<IObserver<T>> observers = new List<IObserver<T>>();
        T value;

        public ReactiveProperty()
        {
        }

        public ReactiveProperty(T initialValue)
        {
            value = initialValue;
        }

        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value))
                {
                    return;
                }
                this.value = value;
                foreach (IObserver<T> observer in observers.ToArray())
                {
                    observer.OnNext(value);
                }
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observers.Add(observer);
            observer.OnNext(value);
            return new Subscription(() => observers.Remove(observer));
        }
    }

    public static class Observable
    {
        /// <summary>Each subscription gets 0 once, when dueTime of engine time has passed (counted at EngineHost.FrameTick).</summary>
        public static IObservable<long> Timer(TimeSpan dueTime) => new TimerObservable(dueTime.TotalSeconds);

        sealed class TimerObservable : IObservable<long>
        {
            readonly double seconds;

            public TimerObservable(double seconds)
            {
                this.seconds = seconds;
            }

            public IDisposable Subscribe(IObserver<long> observer)
            {
                double elapsed = 0;
                Action tick = null;
                tick = () =>
                {
                    elapsed += Time.deltaTime;
                    if (elapsed < seconds - 1e-6)
                    {
                        return;
                    }
                    EngineHost.FrameTick -= tick;
                    observer.OnNext(0);
                    observer.OnCompleted();
                };
                EngineHost.FrameTick += tick;
                return new Subscription(() => EngineHost.FrameTick -= tick);
            }
        }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) =>
            source.Subscribe(new ActionObserver<T>(onNext));

        sealed class ActionObserver<T> : IObserver<T>
        {
            readonly Action<T> onNext;

            public ActionObserver(Action<T> onNext)
            {
                this.onNext = onNext;
            }

            public void OnNext(T value) => onNext(value);
            public void OnError(Exception error) => throw error;
            public void OnCompleted()
            {
            }
        }
    }

    sealed class Subscription : IDisposable
    {
        Action dispose;

        public Subscription(Action dispose)
        {
            this.dispose = dispose;
        }

        public void Dispose()
        {
            dispose?.Invoke();
            dispose = null;
        }
    }
}
