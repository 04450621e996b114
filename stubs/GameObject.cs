// Stand-in for the Unity engine's GameObject, Component, Behaviour, MonoBehaviour and ScriptableObject,
// written from this project's calls. It draws nothing; the lifecycle runs through Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfField = true;
        /// <summary>Set on the root of a prefab: it is an asset, not part of the scene, and runs no lifecycle.</summary>
        [NonSerialized] internal bool isAsset;
        [NonSerialized] internal bool keepOnLoad;
        [NonSerialized] private Transform m_Transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_Transform = (Transform)Attach(typeof(Transform));
            Host.AddRoot(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform => m_Transform;
        /// <summary>
        /// This stub accepts any string as a tag, and CompareTag only compares the strings; Unity
        /// throws when a tag that is not defined in the tag manager is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string tag) => this.tag == tag;

        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>Active in a scene: not part of a prefab asset and not destroyed.</summary>
        internal bool Live => !destroyed && activeInHierarchy && !transform.root.gameObject.isAsset;

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            activeSelfField = value;
            Host.Sync(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return ReplaceTransform(type);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.m_Type0) == null && !req.m_Type0.IsAbstract) AddComponent(req.m_Type0);
            }
            Component c = Attach(type);
            Host.Sync(this);
            return c;
        }

        /// <summary>Adds the component without running its lifecycle.</summary>
        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            components.Add(c);
            Host.Register(c);
            return c;
        }

        /// <summary>A RectTransform takes the place of the plain Transform, keeping its place in the hierarchy.</summary>
        private Component ReplaceTransform(Type type)
        {
            if (m_Transform == null || m_Transform.GetType() == type) return m_Transform ?? Attach(type);
            var old = m_Transform;
            var fresh = (Transform)Activator.CreateInstance(type, true);
            fresh.m_GameObject = this;
            fresh.CopyPlacement(old);
            components[components.IndexOf(old)] = fresh;
            m_Transform = fresh;
            return fresh;
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;
        public override string name { get => m_GameObject?.name ?? base.name; set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;
        [NonSerialized] internal bool awoken, started, live;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Host.Sync(gameObject);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && gameObject.Live;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.Live)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            Host.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.stopped = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Host.coroutines) if (c.owner == this) c.stopped = true;
        }

        /// <summary>Calls the method of that name after the delay, in game time.</summary>
        public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Time.time + time));

        public void CancelInvoke() => Host.invokes.RemoveAll(i => i.target == this);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var so = (T)Activator.CreateInstance(typeof(T), true);
            so.name = typeof(T).Name;
            return so;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running coroutine: resumed each frame after Update, or once its WaitForSeconds has passed in game time.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        internal bool stopped;
        private float resumeAt;
        private int resumeFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Due => Time.frameCount >= resumeFrame && Time.time >= resumeAt;

        internal void Step()
        {
            if (!Host.Call(() => routine.MoveNext()))
            {
                stopped = true;
                return;
            }
            resumeFrame = Time.frameCount + 1;
            // In this stub every yield other than WaitForSeconds resumes on the next frame, after
            // Update; that includes a yielded Coroutine, WaitForEndOfFrame and WaitForFixedUpdate.
            // Unity waits for a yielded coroutine to finish, and for the end of the frame or the
            // fixed step those instructions name.
            resumeAt = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        }
    }
}
