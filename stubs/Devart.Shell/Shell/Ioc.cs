// Stand-in for the shell framework's IoC container: registrations by service type and name,
// singletons, constructor injection and child containers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Devart.Shell
{
	/// <summary>
	/// A module's registrations, found and run by the shell when it starts.
	/// </summary>
	public interface IIocModuleRegistration
	{
		void Register(IIocContainerBuilder builder);
	}

	public interface IIocContainerBuilder
	{
		void RegisterSingletone<TImplementation, TService>() where TImplementation : TService;
		void Register<TImplementation, TService>() where TImplementation : TService;
		void Register<TImplementation, TService>(string name) where TImplementation : TService;
		bool IsRegistered<TService>();
	}

	public interface IIocContainer : IIocContainerBuilder
	{
		T Resolve<T>(params object[] arguments);
		T Resolve<T>(string name, params object[] arguments);
		IIocContainer CreateChild();
	}

	internal sealed class IocContainer : IIocContainer
	{
		private sealed class Registration
		{
			public Type Implementation;
			public bool Singleton;
			public object Instance;
		}

		private readonly IocContainer parent;
		private readonly Dictionary<Tuple<Type, string>, Registration> registrations = new Dictionary<Tuple<Type, string>, Registration>();

		/// <summary>
		/// The shell's own container serves the SQL language service, as the shell does.
		/// </summary>
		public IocContainer(IocContainer parent = null)
		{
			this.parent = parent;
			if (parent == null)
				Devart.SytaTor.LanguageService.LanguageServiceExtensions.ResolveDbLanguage(this);
		}

		public IIocContainer CreateChild()
		{
			return new IocContainer(this);
		}

		public void RegisterSingletone<TImplementation, TService>() where TImplementation : TService
		{
			Add(typeof(TService), null, typeof(TImplementation), true);
		}

		public void Register<TImplementation, TService>() where TImplementation : TService
		{
			Add(typeof(TService), null, typeof(TImplementation), false);
		}

		public void Register<TImplementation, TService>(string name) where TImplementation : TService
		{
			Add(typeof(TService), name, typeof(TImplementation), false);
		}

		private void Add(Type service, string name, Type implementation, bool singleton)
		{
			registrations[Tuple.Create(service, name)] = new Registration { Implementation = implementation, Singleton = singleton };
		}

		public bool IsRegistered<TService>()
		{
			return Find(typeof(TService), null) != null;
		}

		private Registration Find(Type service, string name)
		{
			Registration registration;
			if (registrations.TryGetValue(Tuple.Create(service, name), out registration))
				return registration;
			return parent?.Find(service, name);
		}

		public T Resolve<T>(params object[] arguments)
		{
			return (T)Resolve(typeof(T), null, arguments);
		}

		public T Resolve<T>(string name, params object[] arguments)
		{
			return (T)Resolve(typeof(T), name, arguments);
		}

		/// <summary>
		/// A registered service, or a concrete class made with its dependencies; throws when
		/// neither fits.
		/// </summary>
		public object Resolve(Type service, string name, params object[] arguments)
		{
			if (service == typeof(IIocContainer))
				return this;
			Registration registration = Find(service, name);
			if (registration == null)
			{
				if (name != null || service.IsAbstract || service.IsInterface)
					throw new InvalidOperationException("No registration for " + service.FullName + (name == null ? "" : " named " + name) + ".");
				return Create(service, arguments);
			}
			if (!registration.Singleton)
				return Create(registration.Implementation, arguments);
			if (registration.Instance == null)
				registration.Instance = Create(registration.Implementation, arguments);
			return registration.Instance;
		}

		private object Create(Type type, object[] arguments)
		{
			arguments = arguments ?? new object[0];
			ConstructorInfo[] constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.OrderByDescending(c => c.GetParameters().Length).ToArray();
			foreach (ConstructorInfo constructor in constructors)
			{
				object[] values;
				if (TryBind(constructor.GetParameters(), arguments, out values))
					return constructor.Invoke(values);
			}
			throw new InvalidOperationException("No constructor of " + type.FullName + " can be called with the given arguments.");
		}

		/// <summary>
		/// Given arguments fill the parameters of their type, in order; the rest come from the
		/// container.
		/// </summary>
		private bool TryBind(ParameterInfo[] parameters, object[] arguments, out object[] values)
		{
			values = new object[parameters.Length];
			List<object> unused = new List<object>(arguments);
			for (int i = 0; i < parameters.Length; i++)
			{
				Type type = parameters[i].ParameterType;
				int index = unused.FindIndex(a => a == null ? !type.IsValueType : type.IsInstanceOfType(a));
				if (index >= 0)
				{
					values[i] = unused[index];
					unused.RemoveAt(index);
				}
				else if (type == typeof(IIocContainer) || Find(type, null) != null)
					values[i] = Resolve(type, null);
				else
					return false;
			}
			return unused.Count == 0;
		}
	}
}
