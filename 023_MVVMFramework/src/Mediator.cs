using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MVVMFramework
{
    /// <summary>
    /// The message bus shared by all view models. A registered object receives a message in every
    /// method marked [MediatorMessageSink] with that message. Objects are held weakly, so
    /// registering does not keep them alive.
    /// </summary>
    public class Mediator
    {
        private static readonly Mediator instance = new Mediator();

        private readonly Dictionary<string, List<Sink>> sinks = new Dictionary<string, List<Sink>>();

        private class Sink
        {
            public WeakReference Target;
            public MethodInfo Method;
        }

        public static Mediator Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Registers every message sink of the object, its base classes included. An override
        /// and the method it overrides count once.
        /// </summary>
        public void Register(object colleague)
        {
            var seen = new HashSet<KeyValuePair<string, MethodInfo>>();
            for (Type type = colleague.GetType(); type != null; type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    foreach (MediatorMessageSinkAttribute attribute in method.GetCustomAttributes(typeof(MediatorMessageSinkAttribute), false))
                    {
                        if (!seen.Add(new KeyValuePair<string, MethodInfo>(attribute.Message, method.GetBaseDefinition())))
                            continue;

                        lock (sinks)
                        {
                            List<Sink> list;
                            if (!sinks.TryGetValue(attribute.Message, out list))
                            {
                                list = new List<Sink>();
                                sinks.Add(attribute.Message, list);
                            }
                            if (!list.Any(s => s.Target.Target == colleague && s.Method == method))
                            {
                                list.Add(new Sink { Target = new WeakReference(colleague), Method = method });
                            }
                        }
                    }
                }
            }
        }

        public void NotifyColleagues<T>(string message, T parameter)
        {
            NotifyColleagues(message, (object)parameter);
        }

        /// <summary>
        /// Calls every live sink of the message whose parameter can take the object sent.
        /// </summary>
        public void NotifyColleagues(string message, object parameter)
        {
            var targets = new List<KeyValuePair<object, MethodInfo>>();
            lock (sinks)
            {
                List<Sink> list;
                if (!sinks.TryGetValue(message, out list))
                    return;

                list.RemoveAll(s => !s.Target.IsAlive);
                foreach (Sink sink in list)
                {
                    object target = sink.Target.Target;
                    if (target != null)
                        targets.Add(new KeyValuePair<object, MethodInfo>(target, sink.Method));
                }
            }

            foreach (var target in targets)
            {
                ParameterInfo[] parameters = target.Value.GetParameters();
                if (parameters.Length == 0)
                {
                    target.Value.Invoke(target.Key, null);
                }
                else if (parameter == null || parameters[0].ParameterType.IsInstanceOfType(parameter))
                {
                    target.Value.Invoke(target.Key, new object[] { parameter });
                }
            }
        }
    }
}
