// Stand-in for the Unity engine's script messages (UnityEngine): calls a method found by name (any
// visibility, declared on the MonoBehaviour's class or a base class), as the engine does for its own
// messages and for SendMessage. An exception in a receiver is logged.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Messages
	{
		static readonly Dictionary<(Type, string), List<MethodInfo>> cache = new Dictionary<(Type, string), List<MethodInfo>>();

		// The methods with that name and at most one parameter, most derived class first.
		static List<MethodInfo> Methods(Type type, string name)
		{
			List<MethodInfo> methods;
			if (!cache.TryGetValue((type, name), out methods))
			{
				methods = new List<MethodInfo>();
				for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
						{
							methods.Add(m);
						}
					}
				}
				cache[(type, name)] = methods;
			}
			return methods;
		}

		// With a value: the first method whose one parameter takes it, else one without parameters.
		// Without a value: a method without parameters. False when there is none.
		internal static bool Send(Component receiver, string name, object value, bool withValue)
		{
			List<MethodInfo> methods = Methods(receiver.GetType(), name);
			MethodInfo method = withValue ? methods.Find(m => m.GetParameters().Length == 1 && Takes(m.GetParameters()[0].ParameterType, value)) : null;
			method = method ?? methods.Find(m => m.GetParameters().Length == 0);
			if (method == null)
			{
				return false;
			}
			try
			{
				method.Invoke(receiver, method.GetParameters().Length == 1 ? new object[] { value } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
			return true;
		}

		static bool Takes(Type parameter, object value)
		{
			return value == null ? !parameter.IsValueType || Nullable.GetUnderlyingType(parameter) != null : parameter.IsInstanceOfType(value);
		}
	}
}
