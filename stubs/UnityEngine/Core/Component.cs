// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (coroutines and Invoke by name).
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public bool CompareTag(string tag) => go.CompareTag(tag);
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => go.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => go.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        bool on = true;
        internal bool live;
        public bool enabled
        {
            get => on;
            set { if (on == value) return; on = value; if (value) Engine.Wake(this); else Engine.Sleep(this); }
        }
        public bool isActiveAndEnabled => on && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine, null);
        /// <summary>
        /// A missing method gives null with no message, while Unity logs that the coroutine
        /// couldn't be started.
        /// </summary>
        public Coroutine StartCoroutine(string methodName) => Engine.StartRoutine(this, Engine.Call(this, methodName) as IEnumerator, methodName);
        public void StopCoroutine(string methodName) => Engine.StopRoutines(this, methodName);
        public void StopAllCoroutines() => Engine.StopRoutines(this, null);
        /// <summary>
        /// A name with no matching method is skipped silently when due, while Unity logs that the
        /// Invoke target couldn't be called.
        /// </summary>
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.now + time));
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.mb == this && i.method == methodName);
    }
}
