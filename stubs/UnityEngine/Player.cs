// Stand-in for Unity's player (not on this machine): the stand-in's own class that the host and the
// tests drive. It builds scenes from registered builders, steps frames in Unity's order, runs
// coroutines, copies prefabs, takes input and resets all engine state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Player
    {
        public static string persistentDataPath;
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static int screenHeight = 1920;

        /// <summary>The scene loaded last.</summary>
        public static string loadedScene;

        /// <summary>The last URL that Application.OpenURL opened.</summary>
        public static string openedURL;

        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static string pendingScene;
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static bool loading;
        static StreamWriter log;
        static string logPath;

        public static void Reset()
        {
            foreach (GameObject root in roots.ToArray()) MarkDestroyed(root);
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            scenes.Clear();
            pendingScene = null;
            loadedScene = null;
            openedURL = null;
            loading = false;
            platform = RuntimePlatform.LinuxPlayer;
            screenHeight = 1920;
            Time.time = 0;
            Time.timeSinceLevelLoad = 0;
            Input.down = Input.held = Input.up = false;
            Input.touches.Clear();
            Input.mousePosition = new Vector3(0, 0, 0);
            log?.Dispose();
            log = null;
            persistentDataPath = null;
        }

        public static void RegisterScene(string sceneName, Action build)
        {
            scenes[sceneName] = build;
        }

        /// <summary>
        /// Takes the object and its hierarchy out of the scene: no lifecycle, not found, not
        /// destroyed by a scene load. Instantiate copies it into the scene.
        /// </summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.prefab = true;
            roots.Remove(go);
            return go;
        }

        /// <summary>The scene's root objects, in order.</summary>
        public static IReadOnlyList<GameObject> SceneRoots => roots;

        public static IReadOnlyList<string> Triggers(Animator animator) => animator.triggers;

        public static void Press(Vector3 position)
        {
            Input.mousePosition = position;
            Input.down = Input.held = true;
            Input.touches.Clear();
            Input.touches.Add(new Touch { phase = TouchPhase.Began });
        }

        public static void Move(Vector3 position)
        {
            Vector2 delta = position - Input.mousePosition;
            Input.mousePosition = position;
            Input.touches.Clear();
            Input.touches.Add(new Touch { phase = TouchPhase.Moved, deltaPosition = delta });
        }

        public static void Release()
        {
            Input.held = false;
            Input.up = true;
            Input.touches.Clear();
            Input.touches.Add(new Touch { phase = TouchPhase.Ended });
        }

        public static void Step(int frames)
        {
            for (int i = 0; i < frames; i++) Step();
        }

        public static void StepSeconds(float seconds)
        {
            Step((int)Math.Ceiling(seconds / Time.deltaTime));
        }

        /// <summary>
        /// One frame in Unity's order: Start, Update, coroutines, LateUpdate, end-of-frame
        /// coroutines, then deferred Destroys and a pending scene load.
        /// </summary>
        public static void Step()
        {
            // Time moves by a fixed 1/60 second each frame, where Unity's frame time varies, so
            // StepSeconds(0.5f) runs 30 frames.
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.awoken && !b.started && Live(b))
                {
                    b.started = true;
                    // Behaviour here has no enabled flag, so Start runs for each awake behaviour
                    // on a live object; Unity skips disabled behaviours until they are enabled.
                    if (Call(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
                }
            }
            Each("Update");
            ResumeCoroutines(false);
            Each("LateUpdate");
            ResumeCoroutines(true);
            foreach (Object obj in toDestroy.ToArray()) DestroyNow(obj);
            toDestroy.Clear();
            if (pendingScene != null)
            {
                string sceneName = pendingScene;
                pendingScene = null;
                LoadScene(sceneName);
            }
            Input.down = Input.up = false;
            for (int i = 0; i < Input.touches.Count; i++)
            {
                Touch touch = Input.touches[i];
                if (touch.phase == TouchPhase.Ended)
                {
                    Input.touches.RemoveAt(i--);
                    continue;
                }
                touch.phase = TouchPhase.Stationary;
                touch.deltaPosition = new Vector2(0, 0);
                Input.touches[i] = touch;
            }
        }

        /// <summary>
        /// Destroys the scene's objects and builds the named scene at once; its objects get their
        /// Awake once the whole scene is built.
        /// </summary>
        internal static void LoadScene(string sceneName)
        {
            if (!scenes.TryGetValue(sceneName, out Action build))
            {
                Debug.Log("Scene '" + sceneName + "' couldn't be loaded: it has no builder");
                return;
            }
            foreach (GameObject root in roots.ToArray()) DestroyNow(root);
            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            loadedScene = sceneName;
            Time.timeSinceLevelLoad = 0;
            foreach (GameObject root in roots.ToArray()) Awaken(root);
        }

        /// <summary>
        /// Runs Awake for each behaviour of the object's hierarchy that is active, in the scene and
        /// not yet awake.
        /// </summary>
        internal static void Awaken(GameObject go)
        {
            if (loading || go.destroyed || go.Root().prefab || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.awoken && go.activeInHierarchy)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) Awaken(child.gameObject);
        }

        static bool Live(MonoBehaviour b) => !b.go.destroyed && !b.go.Root().prefab && b.go.activeInHierarchy;

        static void Each(string method)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && Live(b)) Call(b, method);
            }
        }

        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Finds the message method by name, public or private, as Unity does; an exception is
        /// logged and the frame goes on.
        /// </summary>
        static object Call(MonoBehaviour b, string method)
        {
            if (!methods.TryGetValue((b.GetType(), method), out MethodInfo info))
            {
                for (Type t = b.GetType(); t != null && info == null; t = t.BaseType)
                {
                    info = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[(b.GetType(), method)] = info;
            }
            try
            {
                return info?.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
                return null;
            }
        }

        internal static IEnumerable<GameObject> ActiveSceneObjects()
        {
            var found = new List<GameObject>();
            foreach (GameObject root in roots.ToArray()) AddActive(root, found);
            return found;
        }

        static void AddActive(GameObject go, List<GameObject> found)
        {
            if (!go.active || go.destroyed) return;
            found.Add(go);
            foreach (Transform child in go.transform.children) AddActive(child.gameObject, found);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Resume(coroutine);
            return coroutine;
        }

        /// <summary>
        /// Runs the coroutine to its next yield. A yielded IEnumerator runs as a nested coroutine;
        /// the parent goes on as soon as what it waits on ends.
        /// </summary>
        static void Resume(Coroutine c)
        {
            while (!c.done)
            {
                bool more;
                try
                {
                    more = c.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                    more = false;
                }
                if (c.done) return;
                if (!more)
                {
                    Finish(c);
                    return;
                }
                object current = c.routine.Current;
                if (current is IEnumerator nested) current = StartCoroutine(c.owner, nested);
                c.wait = current;
                if (current is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                if (!(current is Coroutine inner && inner.done)) return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
            foreach (Coroutine waiting in coroutines.ToArray())
            {
                if (waiting.wait == c && !waiting.done) Resume(waiting);
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            StopInactiveCoroutines();
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                // A coroutine that yields null or WaitForSeconds(0) during this frame's Update is
                // resumed in this same frame's pass, since its wait is already met; Unity resumes
                // it only after the next frame's Update.
                bool ready = c.wait is WaitForEndOfFrame ? endOfFrame
                    : !endOfFrame && (c.wait is WaitForSeconds ? Time.time >= c.resumeAt : !(c.wait is Coroutine inner) || inner.done);
                if (ready) Resume(c);
            }
        }

        /// <summary>Coroutines of destroyed or inactive objects stop.</summary>
        internal static void StopInactiveCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && (c.owner.go.destroyed || !c.owner.go.activeInHierarchy)) c.done = true;
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Destroy(Object obj)
        {
            toDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            if (obj is Component component)
            {
                component.go.components.Remove(component);
                // Coroutines owned by a removed behaviour keep running here while its object
                // lives; Unity stops a behaviour's coroutines when the behaviour is destroyed.
                if (component is MonoBehaviour b) behaviours.Remove(b);
                return;
            }
            if (go == null || go.destroyed) return;
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            else roots.Remove(go);
            // No OnDestroy message is sent; Unity calls OnDestroy on the behaviours of a destroyed
            // object that had been active.
            MarkDestroyed(go);
            StopInactiveCoroutines();
            behaviours.RemoveAll(b => b.go.destroyed);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        /// <summary>
        /// Copies the hierarchy with copies of its components. Public (serialized) fields are
        /// copied, and references into the original's hierarchy point into the copy's.
        /// </summary>
        internal static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = CloneHierarchy(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (!(pair.Key is Component from)) continue;
                for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    // Only public fields are copied; Unity's Instantiate also copies private
                    // fields marked with the SerializeField attribute and skips public fields
                    // marked NonSerialized.
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    {
                        if (!field.IsInitOnly) field.SetValue(pair.Value, Remap(field.GetValue(from), map));
                    }
                }
            }
            return copy;
        }

        static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform);
            copy.active = source.active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (!(c is Transform)) map[c] = copy.Attach(c.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneHierarchy(child.gameObject, map);
                roots.Remove(childCopy);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object obj:
                    return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
                case UnityEvent e:
                    var copy = new UnityEvent();
                    foreach (UnityAction call in e.listeners)
                    {
                        bool inside = call.Target is Object target && map.ContainsKey(target);
                        // Every listener in the list is carried over, whatever added it; in Unity,
                        // listeners added with AddListener at runtime are not serialized, so a
                        // copy starts without them.
                        copy.listeners.Add(inside ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), map[(Object)call.Target], call.Method) : call);
                    }
                    return copy;
                case Array array:
                    var arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < arrayCopy.Length; i++) arrayCopy.SetValue(Remap(arrayCopy.GetValue(i), map), i);
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) listCopy.Add(Remap(item, map));
                    return listCopy;
                default:
                    // Other reference values, such as an instance of a Serializable class, are
                    // shared with the original here; Unity gives the copy its own instance.
                    return value;
            }
        }

        internal static void Log(object message)
        {
            // Messages are dropped while persistentDataPath is null, as after Reset; in Unity,
            // Debug.Log always writes to the player's log.
            if (persistentDataPath == null) return;
            string path = Path.Combine(persistentDataPath, "Player.log");
            if (path != logPath || log == null)
            {
                log?.Dispose();
                Directory.CreateDirectory(persistentDataPath);
                log = new StreamWriter(path, true) { AutoFlush = true };
                logPath = path;
            }
            log.WriteLine(message);
        }
    }
}
