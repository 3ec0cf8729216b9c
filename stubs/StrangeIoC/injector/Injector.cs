// Stand-in for StrangeIoC (strange.extensions.injector.impl.Injector: setter injection by reflection).
using System;
using System.Collections.Generic;
using System.Reflection;
using strange.extensions.injector.api;

namespace strange.extensions.injector.impl
{
	public class Injector : IInjector
	{
		/// <summary>The [Inject] properties, [PostConstruct] and [Deconstruct] methods of one type.</summary>
		class Reflected
		{
			public List<KeyValuePair<PropertyInfo, Inject>> setters = new List<KeyValuePair<PropertyInfo, Inject>>();
			public List<MethodInfo> postConstructors;
			public List<MethodInfo> deconstructors;
		}

		static readonly Dictionary<Type, Reflected> reflected = new Dictionary<Type, Reflected>();

		readonly IInjectionBinder binder;

		public Injector(IInjectionBinder binder)
		{
			this.binder = binder;
		}

		public object Inject(object target)
		{
			return Inject(target, null);
		}

		/// <summary>
		/// As Inject, but an unnamed [Inject] property whose type the view has is set to the view
		/// (a mediator gets the view it mediates this way).
		/// </summary>
		public object Inject(object target, object view)
		{
			Reflected info = Reflect(target.GetType());
			foreach (KeyValuePair<PropertyInfo, Inject> setter in info.setters)
			{
				PropertyInfo property = setter.Key;
				object value = view != null && setter.Value.name == null && property.PropertyType.IsInstanceOfType(view)
					? view
					: binder.GetInstance(property.PropertyType, setter.Value.name);
				property.SetValue(target, value, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
			foreach (MethodInfo method in info.postConstructors)
				method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
			return target;
		}

		public void Uninject(object target)
		{
			foreach (MethodInfo method in Reflect(target.GetType()).deconstructors)
				method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		static Reflected Reflect(Type type)
		{
			Reflected info;
			if (reflected.TryGetValue(type, out info))
				return info;
			info = new Reflected();
			foreach (PropertyInfo property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				Inject attribute = (Inject)Attribute.GetCustomAttribute(property, typeof(Inject), true);
				if (attribute != null && property.GetSetMethod() != null)
					info.setters.Add(new KeyValuePair<PropertyInfo, Inject>(property, attribute));
			}
			info.postConstructors = Methods(type, typeof(PostConstruct));
			info.deconstructors = Methods(type, typeof(Deconstruct));
			reflected[type] = info;
			return info;
		}

		/// <summary>
		/// Methods of any access carrying the attribute, base classes first. An overridden virtual
		/// method is listed once, by its first declaration, and called virtually.
		/// </summary>
		static List<MethodInfo> Methods(Type type, Type attributeType)
		{
			List<Type> chain = new List<Type>();
			for (Type t = type; t != null; t = t.BaseType)
				chain.Insert(0, t);
			List<MethodInfo> methods = new List<MethodInfo>();
			HashSet<MethodInfo> seen = new HashSet<MethodInfo>();
			foreach (Type t in chain)
			{
				foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public
					| BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!method.IsDefined(attributeType, false))
						continue;
					MethodInfo first = method.GetBaseDefinition();
					if (seen.Add(first))
						methods.Add(first);
				}
			}
			return methods;
		}
	}
}
