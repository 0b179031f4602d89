// Stand-in for the shell framework's event aggregator: events by type, published to
// subscribers on the UI thread.
using System;
using System.Collections.Generic;

namespace Devart.Shell
{
	public enum ThreadOption
	{
		UI
	}

	public abstract class EventBase
	{
	}

	/// <summary>
	/// An event with a payload of type T.
	/// </summary>
	public class CompositePresentationEvent<T> : EventBase
	{
		private sealed class Subscription
		{
			public Action<T> Action;
			public Predicate<T> Filter;
		}

		private readonly List<Subscription> subscriptions = new List<Subscription>();

		/// <summary>
		/// threadOption and keepSubscriberReferenceAlive are accepted for the callers' sake: every
		/// subscriber runs on the UI thread and is held until Unsubscribe.
		/// </summary>
		public void Subscribe(Action<T> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<T> filter = null)
		{
			lock (subscriptions)
				subscriptions.Add(new Subscription { Action = action, Filter = filter });
		}

		public void Unsubscribe(Action<T> action)
		{
			lock (subscriptions)
				subscriptions.RemoveAll(s => s.Action == action);
		}

		public void Publish(T payload)
		{
			Subscription[] current;
			lock (subscriptions)
				current = subscriptions.ToArray();
			foreach (Subscription subscription in current)
			{
				if (subscription.Filter != null && !subscription.Filter(payload))
					continue;
				var sync = ServiceManager.SyncInvoke;
				if (sync != null && sync.InvokeRequired)
					sync.Invoke(subscription.Action, new object[] { payload });
				else
					subscription.Action(payload);
			}
		}
	}

	public sealed class EventAggregator
	{
		private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

		public T GetEvent<T>() where T : EventBase, new()
		{
			lock (events)
			{
				EventBase value;
				if (!events.TryGetValue(typeof(T), out value))
				{
					value = new T();
					events[typeof(T)] = value;
				}
				return (T)value;
			}
		}

		internal void Clear()
		{
			lock (events)
				events.Clear();
		}
	}
}
