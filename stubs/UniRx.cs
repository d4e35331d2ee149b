// Stand-in for the UniRx library: the observables, subjects and frame scheduling that the game's
// scripts call, and nothing more. Per-frame work runs from a hidden MonoBehaviour's Update, as in
// Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	public struct Unit
	{
		public static readonly Unit Default = new Unit();
	}

	public interface IObserver<T>
	{
		void OnNext(T value);
		void OnCompleted();
	}

	public interface IObservable<T>
	{
		IDisposable Subscribe(IObserver<T> observer);
	}

	public class Disposable : IDisposable
	{
		public static readonly IDisposable Empty = new Disposable(null);
		Action dispose;

		Disposable(Action dispose)
		{
			this.dispose = dispose;
		}

		public static IDisposable Create(Action dispose) => new Disposable(dispose);

		public void Dispose()
		{
			dispose?.Invoke();
			dispose = null;
		}
	}

	class AnonymousObserver<T> : IObserver<T>
	{
		readonly Action<T> onNext;

		public AnonymousObserver(Action<T> onNext)
		{
			this.onNext = onNext;
		}

		public void OnNext(T value) => onNext(value);

		public void OnCompleted()
		{
		}
	}

	class AnonymousObservable<T> : IObservable<T>
	{
		readonly Func<IObserver<T>, IDisposable> subscribe;

		public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe)
		{
			this.subscribe = subscribe;
		}

		public IDisposable Subscribe(IObserver<T> observer) => subscribe(observer);
	}

	public class Subject<T> : IObservable<T>, IObserver<T>
	{
		readonly List<IObserver<T>> observers = new List<IObserver<T>>();

		public IDisposable Subscribe(IObserver<T> observer)
		{
			observers.Add(observer);
			return Disposable.Create(() => observers.Remove(observer));
		}

		public void OnNext(T value)
		{
			foreach(var observer in observers.ToArray())
			{
				observer.OnNext(value);
			}
		}

		public void OnCompleted()
		{
			foreach(var observer in observers.ToArray())
			{
				observer.OnCompleted();
			}
			observers.Clear();
		}
	}

	/// <summary>
	/// A subscriber gets the current value at once, then each change; setting the same value
	/// sends nothing.
	/// </summary>
	public class ReactiveProperty<T> : IObservable<T>
	{
		readonly Subject<T> changes = new Subject<T>();
		T value;

		public ReactiveProperty(T initialValue)
		{
			value = initialValue;
		}

		public T Value
		{
			get { return value; }
			set
			{
				if(EqualityComparer<T>.Default.Equals(this.value, value)) return;
				this.value = value;
				changes.OnNext(value);
			}
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			observer.OnNext(value);
			return changes.Subscribe(observer);
		}
	}

	public static class Observable
	{
		public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) => new AnonymousObservable<T>(subscribe);

		/// <summary>
		/// The frame count, each frame.
		/// </summary>
		public static IObservable<long> EveryUpdate() => MainThreadDispatcher.Instance.updates;

		public static IObservable<T> Return<T>(T value)
		{
			return Create<T>(observer => {
				observer.OnNext(value);
				observer.OnCompleted();
				return Disposable.Empty;
			});
		}
	}

	public static class ObservableExtensions
	{
		public static IDisposable Subscribe<T>(this IObservable<T> source) => source.Subscribe(new AnonymousObserver<T>(_ => { }));

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => source.Subscribe(new AnonymousObserver<T>(onNext));

		/// <summary>
		/// One subscription to the source, shared by every subscriber while any is subscribed.
		/// </summary>
		public static IObservable<T> Share<T>(this IObservable<T> source)
		{
			var subject = new Subject<T>();
			IDisposable connection = null;
			int count = 0;
			return Observable.Create<T>(observer => {
				IDisposable subscription = subject.Subscribe(observer);
				if(count++ == 0) connection = source.Subscribe(subject);
				return Disposable.Create(() => {
					subscription.Dispose();
					if(--count == 0) connection.Dispose();
				});
			});
		}

		public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, Component target) => source.TakeUntilDestroy(target.gameObject);

		public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, GameObject target)
		{
			return Observable.Create<T>(observer => {
				IDisposable subscription = source.Subscribe(observer);
				target.destroyed += subscription.Dispose;
				return subscription;
			});
		}
	}

	public class MainThreadDispatcher : MonoBehaviour
	{
		static MainThreadDispatcher instance;
		internal readonly Subject<long> updates = new Subject<long>();
		readonly List<IEnumerator> coroutines = new List<IEnumerator>();
		long frame;

		internal static MainThreadDispatcher Instance
		{
			get
			{
				if(instance == null)
				{
					instance = new GameObject("MainThreadDispatcher").AddComponent<MainThreadDispatcher>();
				}
				return instance;
			}
		}

		/// <summary>
		/// Steps the routine once a frame until it ends.
		/// </summary>
		public static void StartUpdateMicroCoroutine(IEnumerator routine)
		{
			Instance.coroutines.Add(routine);
		}

		void Update()
		{
			foreach(var routine in coroutines.ToArray())
			{
				if(!routine.MoveNext()) coroutines.Remove(routine);
			}
			updates.OnNext(frame++);
		}
	}
}
