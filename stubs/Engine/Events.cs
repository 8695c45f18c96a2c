// Stand-in for UnityEngine.Events: UnityAction and UnityEvent, with runtime listeners and the
// persistent (inspector-bound) calls that Instantiate carries into a clone.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        /// <summary>Calls bound in the editor: a target object, its method and fixed arguments.</summary>
        protected readonly List<(Object target, string method, object[] args)> persistent = new List<(Object, string, object[])>();

        /// <summary>Binds target.method(args) as the inspector does; it survives Instantiate.</summary>
        public void AddPersistentListener(Object target, string method, params object[] args)
        {
            persistent.Add((target, method, args));
        }

        protected void InvokePersistent(object arg, bool passArg)
        {
            foreach (var (target, method, args) in persistent.ToArray())
            {
                if (target == null) continue;
                MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                object[] a = m.GetParameters().Length == 0 ? null : args.Length > 0 || !passArg ? args : new[] { arg };
                m.Invoke(target, a);
            }
        }

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var (target, method, args) in persistent)
                copy.persistent.Add((map.TryGetValue(target, out Object m) ? m : target, method, args));
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            InvokePersistent(null, false);
            foreach (UnityAction a in listeners.ToArray()) a();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0, true);
            foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        readonly System.Collections.Generic.List<UnityAction<T0, T1, T2>> listeners = new System.Collections.Generic.List<UnityAction<T0, T1, T2>>();

        public void AddListener(UnityAction<T0, T1, T2> call) { listeners.Add(call); }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            // Unlike Unity's three-argument UnityEvent, this Invoke runs only the runtime
            // listeners, so calls added with AddPersistentListener never run.
            foreach (UnityAction<T0, T1, T2> a in listeners.ToArray()) a(arg0, arg1, arg2);
        }
    }
}
