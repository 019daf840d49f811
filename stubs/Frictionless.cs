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
		private readonly Dictionary<Type, List<Action<object>>> handlers = new Dictionary<Type, List<Action<object>>>();

		public void AddHandler<T>(Action<T> handler)
		{
			if (!handlers.TryGetValue(typeof(T), out var list))
				handlers[typeof(T)] = list = new List<Action<object>>();
			list.Add(message => handler((T)message));
		}

		/// <summary>Calls the handlers added for the message's type.</summary>
		public void RaiseMessage(object message)
		{
			if (handlers.TryGetValue(message.GetType(), out var list))
				foreach (var handler in list.ToArray())
					handler(message);
		}
	}
}
