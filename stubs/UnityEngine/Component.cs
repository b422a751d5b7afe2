// Stand-ins for UnityEngine.Component, Behaviour and MonoBehaviour: component lookups,
// enabled state, coroutines and Invoke, all run by the frame driver (UnityStandIn.Engine).
using System;
using System.Collections;

namespace UnityEngine {
    public class Component : Object {
        internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner != null ? owner.name : base.name; set { if (owner != null) owner.name = value; else base.name = value; } }
        public string tag { get => owner.tag; set => owner.tag = value; }

        public bool CompareTag(string t) => owner.CompareTag(t);
        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type type) => owner.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => owner.TryGetComponent(out component);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => owner.GetComponentsInParent<T>(includeInactive);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => owner.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => owner.BroadcastMessage(methodName, value, options);
    }

    public class Behaviour : Component {
        internal bool enabledFlag = true;
        internal bool awoken, onEnabled, started;

        public bool enabled {
            get => enabledFlag;
            set {
                if (enabledFlag == value) return;
                enabledFlag = value;
                UnityStandIn.Engine.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled => enabledFlag && owner != null && owner.activeInHierarchy && !destroyed;
    }

    public class MonoBehaviour : Behaviour {

        public Coroutine StartCoroutine(IEnumerator routine) => UnityStandIn.Engine.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)UnityStandIn.Engine.Call(this, methodName, null));
        public void StopCoroutine(Coroutine routine) => UnityStandIn.Engine.StopCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => UnityStandIn.Engine.StopCoroutine(this, routine);
        public void StopCoroutine(string methodName) => UnityStandIn.Engine.StopCoroutine(this, methodName);
        public void StopAllCoroutines() => UnityStandIn.Engine.StopAllCoroutines(this);

        public void Invoke(string methodName, float time) => UnityStandIn.Engine.Invoke(this, methodName, time, -1);
        public void CancelInvoke() => UnityStandIn.Engine.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => UnityStandIn.Engine.CancelInvoke(this, methodName);
        public bool IsInvoking() => UnityStandIn.Engine.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => UnityStandIn.Engine.IsInvoking(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }
}
