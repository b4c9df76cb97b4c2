// Stand-in for Unity's UnityEngine.Events persistent (inspector-set) listener; written for this project, not the engine's code.
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    /// <summary>
    /// One listener set in the inspector, kept as data: the target object, the name of the method
    /// to call on it and an optional argument as raw text. The method is looked up on the target's
    /// type (public or not, declared or inherited) when the event is invoked:
    /// - with an argument: a method of one parameter, the text converted to that parameter's type
    ///   (string as is, enums by name with "A|B" for flags, numbers and bools invariantly);
    /// - without one: a method taking the event's own arguments if there is one, else a method of
    ///   no parameters.
    /// A call whose target is missing or destroyed is skipped, as in the engine.
    /// </summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public string argument;

        public PersistentCall()
        {
        }

        public PersistentCall(Object target, string methodName, string argument)
        {
            this.target = target;
            this.methodName = methodName;
            this.argument = argument;
        }

        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal void Invoke(Type[] eventTypes, object[] eventArgs)
        {
            if (target == null || string.IsNullOrEmpty(methodName))
            {
                return;
            }

            MethodInfo method;
            object[] args;
            if (argument != null)
            {
                method = FindWithConvertibleParameter(target.GetType(), methodName);
                if (method == null)
                {
                    Debug.LogWarning("UnityEvent: no method " + methodName + " of one convertible parameter on " + target.GetType().Name + " of '" + target.name + "'");
                    return;
                }
                args = new object[] { ConvertArgument(argument, method.GetParameters()[0].ParameterType) };
            }
            else
            {
                method = eventTypes.Length > 0 ? FindMatching(target.GetType(), methodName, eventTypes) : null;
                if (method != null)
                {
                    args = eventArgs;
                }
                else
                {
                    method = FindMatching(target.GetType(), methodName, Type.EmptyTypes);
                    args = null;
                }
                if (method == null)
                {
                    Debug.LogWarning("UnityEvent: no method " + methodName + " to call on " + target.GetType().Name + " of '" + target.name + "'");
                    return;
                }
            }

            try
            {
                method.Invoke(method.IsStatic ? null : target, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        private static MethodInfo FindMatching(Type type, string name, Type[] argumentTypes)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.ContainsGenericParameters)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length != argumentTypes.Length)
                    {
                        continue;
                    }
                    bool match = true;
                    for (int i = 0; i < ps.Length; i++)
                    {
                        if (!ps[i].ParameterType.IsAssignableFrom(argumentTypes[i]))
                        {
                            match = false;
                            break;
                        }
                    }
                    if (match)
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        private static MethodInfo FindWithConvertibleParameter(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.ContainsGenericParameters)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && IsConvertible(ps[0].ParameterType))
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        private static bool IsConvertible(Type type)
        {
            return type == typeof(string) || type.IsEnum || type.IsPrimitive || type == typeof(decimal) || type == typeof(object);
        }

        private static object ConvertArgument(string text, Type type)
        {
            if (type == typeof(string) || type == typeof(object))
            {
                return text;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text.Replace('|', ','));
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
