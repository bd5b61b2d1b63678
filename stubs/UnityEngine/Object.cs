// Stand-in for the Unity engine's objects and frame loop (Object, GameObject, Component, Transform,
// MonoBehaviour), not Unity itself: messages go by method name, and Engine.Frame runs one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static GameObject Instantiate(GameObject original)
        {
            return Engine.Copy(original);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Engine.Copy(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static void Destroy(GameObject obj)
        {
            // Unlike Unity, which destroys objects at the end of the frame, this removes the
            // object and its children from the scene at once; their coroutines are dropped in the
            // next Frame.
            obj.destroyed = true;
            Engine.objects.Remove(obj);
            foreach (Transform child in obj.transform.children.ToArray())
            {
                Destroy(child.gameObject);
            }
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Only the flag changes; Unity calls OnEnable or OnDisable at once, which this stub
            // never does.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Unity calls Awake on a new component of an active object at once; here Awake and
            // Start wait for the next Engine.Frame.
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        // Self first, then the children depth first, inactive ones included
        public T[] GetComponentsInChildren<T>()
        {
            // Unity's overload without arguments skips inactive objects; this one does not.
            return GetComponents<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (Component component in components.ToArray())
            {
                // A component without the method is passed over silently, where Unity by default
                // logs an error when there is no receiver.
                Engine.Call(component, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain world position: moving or reparenting a parent does not move its children, as it
        /// would in Unity.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }
    }

    // Stand-in only: what the engine does between the scripts, for the host that runs the frames
    public static class Engine
    {
        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int resumeFrame;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        private static List<Routine> routines = new List<Routine>();

        // An empty scene at frame 0
        public static void Reset()
        {
            objects.Clear();
            routines.Clear();
            Time.frameCount = 0;
            Application.hasQuit = false;
            Screen.fullScreen = false;
        }

        // One frame: Awake, Start, FixedUpdate and the bodies' moves, Update, coroutines due, OnPreCull
        public static void Frame()
        {
            Time.frameCount++;
            foreach (Component component in Live())
            {
                if (!component.awoken && Alive(component))
                {
                    component.awoken = true;
                    Call(component, "Awake");
                }
            }
            foreach (Component component in Live())
            {
                if (component.awoken && !component.started && Alive(component))
                {
                    component.started = true;
                    Call(component, "Start");
                }
            }
            Send("FixedUpdate");
            foreach (Rigidbody2D body in Live().OfType<Rigidbody2D>())
            {
                body.transform.position += (Vector3)body.velocity * Time.fixedDeltaTime;
            }
            Send("Update");
            foreach (Routine routine in routines.ToArray())
            {
                if (routine.owner.gameObject.destroyed)
                {
                    routines.Remove(routine);
                }
                else if (routine.resumeFrame <= Time.frameCount && routine.owner.gameObject.activeInHierarchy)
                {
                    Step(routine);
                }
            }
            foreach (Component component in Live().Where(component => component.GetComponent<Camera>() != null))
            {
                Call(component, "OnPreCull");
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Step(routine);
        }

        // Runs a coroutine to its next yield: null waits a frame, WaitForSeconds its game time
        private static void Step(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            WaitForSeconds wait = routine.body.Current as WaitForSeconds;
            // Unity waits on scaled game time; here the wait becomes frames at a fixed 60 per
            // second, so 0.5 s resumes 30 frames later, and a wait shorter than a frame still
            // takes one.
            routine.resumeFrame = Time.frameCount + (wait == null ? 1 : Math.Max(1, (int)Math.Round(wait.seconds / Time.deltaTime)));
        }

        private static List<Component> Live()
        {
            return objects.Where(obj => obj.activeInHierarchy).SelectMany(obj => obj.components).ToList();
        }

        private static bool Alive(Component component)
        {
            return !component.gameObject.destroyed && component.gameObject.activeInHierarchy;
        }

        private static void Send(string methodName)
        {
            foreach (Component component in Live())
            {
                if (component.started && Alive(component))
                {
                    Call(component, methodName);
                }
            }
        }

        internal static void Call(Component component, string methodName, params object[] args)
        {
            MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(component, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        // Instantiate: the object, its children and its components, with the fields Unity serializes;
        // a reference inside the original points at the copy
        internal static GameObject Copy(GameObject original)
        {
            Dictionary<object, object> copies = new Dictionary<object, object>();
            GameObject copy = CopyTree(original, copies);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in copies.Where(pair => pair.Key is Component).ToArray())
            {
                for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly)
                        {
                            field.SetValue(pair.Value, CopyValue(field.GetValue(pair.Key), copies));
                        }
                    }
                }
            }
            return copy;
        }

        private static GameObject CopyTree(GameObject original, Dictionary<object, object> copies)
        {
            GameObject copy = new GameObject(original.name);
            copy.SetActive(original.activeSelf);
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (Component component in original.components.Skip(1))
            {
                Component added = (Component)Activator.CreateInstance(component.GetType());
                added.gameObject = copy;
                copy.components.Add(added);
                copies[component] = added;
            }
            foreach (Transform child in original.transform.children)
            {
                CopyTree(child.gameObject, copies).transform.parent = copy.transform;
            }
            return copy;
        }

        private static object CopyValue(object value, Dictionary<object, object> copies)
        {
            if (value is Object && copies.TryGetValue(value, out object copy))
            {
                return copy;
            }
            if (value is Array array)
            {
                Array arrayCopy = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++)
                {
                    arrayCopy.SetValue(CopyValue(array.GetValue(i), copies), i);
                }
                return arrayCopy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList listCopy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    listCopy.Add(CopyValue(item, copies));
                }
                return listCopy;
            }
            return value;
        }
    }
}
