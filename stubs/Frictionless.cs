// Stand-in for Frictionless, a service factory and message router: the members the scripts call.
using System;
using System.Collections.Generic;

namespace Frictionless
{
	public class ServiceFactory
	{
		public static readonly ServiceFactory Instance = new ServiceFactory();
		private readonly Dictionary<Type, object> singletons = new Dictionary<Type, object>();

		/// <summary>Registers a new instance of T, in place of any earlier one.</summary>
		public void RegisterSingleton<T>() where T : new() => singletons[typeof(T)] = new T();
		public T Resolve<T>() => (T)singletons[typeof(T)];
	}

	public class MessageRouter
	{
		private readonly Dictionary<Type, Delegate> handlers = new Dictionary<Type, Delegate>();

		public void AddHandler<T>(Action<T> handler) => handlers[typeof(T)] = Delegate.Combine(handlers.GetValueOrDefault(typeof(T)), handler);
		public void RemoveHandler<T>(Action<T> handler) => handlers[typeof(T)] = Delegate.Remove(handlers.GetValueOrDefault(typeof(T)), handler);
		public void RaiseMessage<T>(T message) => (handlers.GetValueOrDefault(typeof(T)) as Action<T>)?.Invoke(message);
	}
}
