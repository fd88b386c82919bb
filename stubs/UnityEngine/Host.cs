// Stand-in for the Unity player loop: scenes, object lifecycle, frame step, Invoke, coroutines,
// deferred destroys, Instantiate copying, SendMessage and physics contacts. The public members
// of Host are what the host program (example/) drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Runs the scenes that the host program registers, one fixed frame per call to Step, in the
    /// manner of Unity's player loop. Load builds a scene and wakes its objects. Step then advances
    /// time and input and calls, in order, Start, Update, trigger stays, due invokes, coroutines,
    /// LateUpdate, OnGUI, end-of-frame coroutines, due destroys and pending scene loads. Script
    /// messages are found by reflection and cached by type, name and argument type. Instantiate
    /// clones a hierarchy and remaps its references through a map before it activates the copy.
    /// </summary>
    public static class Host
    {
        internal class Inv { public MonoBehaviour owner; public string method; public float due, repeat; }
        class Routine { public MonoBehaviour owner; public Stack<IEnumerator> stack = new Stack<IEnumerator>(); public float until; public bool real, endOfFrame; public Coroutine handle; }

        internal static List<GameObject> all = new List<GameObject>();
        internal static List<Inv> invokes = new List<Inv>();
        static List<Routine> routines = new List<Routine>();
        static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static List<KeyValuePair<GameObject, GameObject>> contacts = new List<KeyValuePair<GameObject, GameObject>>();
        static List<Action> scenes = new List<Action>();
        internal static List<string> sceneNames = new List<string>();
        internal static List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static HashSet<string> reported = new HashSet<string>();
        internal static int pendingScene = -1;
        static bool building;
        internal static float time, realtime;

        /// <summary>Every log line of the run, as printed.</summary>
        public static List<string> Lines = new List<string>();
        /// <summary>The GUI calls of the last frame.</summary>
        public static List<string> Gui = new List<string>();
        public static bool QuitRequested;
        public static HashSet<KeyCode> Held = new HashSet<KeyCode>();
        public static Dictionary<string, float> Axes = new Dictionary<string, float>();

        public static void Log(string line) { Lines.Add(line); Console.WriteLine(line); }

        /// <summary>Clears every object, timer and input and reads PlayerPrefs from the data folder.</summary>
        public static void Reset(string dataPath)
        {
            foreach (GameObject g in all) foreach (Component c in g.components) g.destroyed = c.destroyed = true;
            all.Clear(); invokes.Clear(); routines.Clear(); doomed.Clear(); contacts.Clear(); scenes.Clear(); sceneNames.Clear();
            loads.Clear(); resources.Clear(); reported.Clear(); Lines.Clear(); Gui.Clear(); Held.Clear(); Axes.Clear();
            pendingScene = -1; time = realtime = 0; Time.timeScale = 1; QuitRequested = false;
            Input.now.Clear(); Input.before.Clear(); Input.mousePosition = Vector3.zero;
            Application.persistentDataPath = dataPath;
            PlayerPrefs.Read();
        }

        public static void Register(string name, Action build) { sceneNames.Add(name); scenes.Add(build); }

        /// <summary>Marks a built object as an asset (a prefab) that Resources.Load finds by name.</summary>
        public static GameObject Prefab(GameObject go)
        {
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) { t.gameObject.asset = true; all.Remove(t.gameObject); }
            resources[go.name] = go;
            return go;
        }

        public static void Load(int index)
        {
            Action build = scenes[index];
            pendingScene = -1;
            loads.Clear();
            Kill(all.Where(g => !Root(g).keep).ToList());
            contacts.Clear();
            // Resources are cleared on every load, so Resources.Load finds only prefabs registered
            // while the new scene is built, while Unity's Resources folder does not depend on the
            // loaded scene.
            resources.Clear();
            Application.loadedLevel = index;
            building = true;
            try { build(); } finally { building = false; }
            foreach (GameObject g in all.ToList()) if (Awake(g)) foreach (Component c in g.components.ToList()) Wake(c);
        }

        public static int SceneIndex(string name)
        {
            int i = sceneNames.IndexOf(name);
            if (i < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            return i;
        }

        internal static IEnumerable<GameObject> Live() { return all.Where(Shown).ToList(); }
        static bool Shown(GameObject g) { return !g.destroyed && g.activeInHierarchy; }
        static IEnumerable<Behaviour> Running() { return Live().SelectMany(g => g.components).OfType<Behaviour>().Where(b => b.enabled && b.awoken).ToList(); }
        internal static GameObject Root(Object o)
        {
            Transform t = o is GameObject g ? g.transform : ((Component)o).transform;
            while (t.parent != null) t = t.parent;
            return t.gameObject;
        }

        // ---- lifecycle ----
        internal static bool Awake(GameObject g) { return !building && !g.asset && !g.destroyed && g.activeInHierarchy; }

        internal static void Wake(Component c)
        {
            if (c.destroyed || !c.go.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; Defaults(c, 0); Call(c, "Awake"); }
            if (c is Behaviour b && b.enabled && !b.enableSent && !c.destroyed && c.go.activeInHierarchy) { b.enableSent = true; Call(c, "OnEnable"); }
        }

        internal static void Enable(Behaviour b, bool on)
        {
            if (on) Wake(b);
            else if (b.enableSent) { b.enableSent = false; Call(b, "OnDisable"); }
        }

        internal static void Activate(GameObject g)
        {
            if (g.asset || g.destroyed || building) return;
            foreach (Component c in g.GetComponentsInChildren<Component>()) Wake(c);
        }

        internal static void Deactivate(GameObject g)
        {
            foreach (Behaviour b in g.GetComponentsInChildren<Behaviour>()) Enable(b, false);
            routines.RemoveAll(r => r.owner.GetComponentsInParent<Transform>(true).Any(t => t.gameObject == g));
        }

        // ---- frame ----
        public static void Step()
        {
            // Each frame lasts a fixed 0.02 seconds of real time, scaled by timeScale for game
            // time, while Unity measures real frame durations.
            float dt = 0.02f * Time.timeScale;
            Time.deltaTime = dt;
            time += dt;
            realtime += 0.02f;
            Input.before = Input.now;
            Input.now = new HashSet<KeyCode>(Held);
            Input.axes = new Dictionary<string, float>(Axes);
            Axes.Clear();

            foreach (Behaviour b in Running()) if (!b.started && Alive(b)) { b.started = true; Call(b, "Start"); }
            foreach (Behaviour b in Running()) if (b.started && Alive(b)) Call(b, "Update");
            foreach (var p in contacts.ToList()) if (Shown(p.Key) && Shown(p.Value)) Touch(p.Key, p.Value, "OnTriggerStay");
            foreach (Inv i in invokes.ToList())
            {
                if (!invokes.Contains(i) || i.due > time) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.repeat < 0) invokes.Remove(i); else i.due += i.repeat;
                Call(i.owner, i.method);
            }
            foreach (Routine r in routines.ToList()) if (!r.endOfFrame && (r.real ? realtime : time) >= r.until) Resume(r);
            foreach (Behaviour b in Running()) if (b.started && Alive(b)) Call(b, "LateUpdate");
            Gui.Clear();
            foreach (Behaviour b in Running()) if (Alive(b)) Call(b, "OnGUI");
            foreach (Routine r in routines.ToList()) if (r.endOfFrame) Resume(r);
            foreach (var d in doomed.ToList()) if (d.Value <= time) { doomed.Remove(d); DestroyNow(d.Key); }
            foreach (AsyncOperation op in loads.ToList())
            {
                op.steps = Math.Min(op.steps + 1, 9);
                if (op.progress >= 0.9f && op.allowSceneActivation) pendingScene = op.scene;
            }
            if (pendingScene >= 0) Load(pendingScene);
        }

        static bool Alive(Behaviour b) { return !b.destroyed && b.enabled && b.go.activeInHierarchy; }

        // ---- messages ----
        static Dictionary<Tuple<Type, string, Type>, MethodInfo> found = new Dictionary<Tuple<Type, string, Type>, MethodInfo>();

        static MethodInfo Find(Type t, string name, object value, bool withValue)
        {
            var key = Tuple.Create(t, name, withValue ? value.GetType() : null);
            if (!found.TryGetValue(key, out MethodInfo m)) found[key] = m = Lookup(t, name, value, withValue);
            return m;
        }

        static MethodInfo Lookup(Type t, string name, object value, bool withValue)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name).ToList();
                MethodInfo hit = withValue ? ms.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value)) : null;
                hit = hit ?? ms.FirstOrDefault(m => m.GetParameters().Length == 0);
                if (hit != null) return hit;
            }
            return null;
        }

        static object Run(Component c, MethodInfo m, object value)
        {
            object result = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { value } : null);
            if (result is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
            return result;
        }

        internal static void Call(Component c, string name, object value = null)
        {
            MethodInfo m = Find(c.GetType(), name, value, value != null);
            if (m == null) return;
            try { Run(c, m, value); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (" + c.GetType().Name + "." + name + ")\n" + e.InnerException.StackTrace); }
        }

        internal static void SendMessage(GameObject g, string name, object value, SendMessageOptions options)
        {
            bool received = false;
            if (g.activeInHierarchy)
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                    if (Find(mb.GetType(), name, value, value != null) != null) { received = true; Call(mb, name, value); }
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        /// <summary>What a UI event does: calls the method on the object's scripts.</summary>
        public static void UiCall(GameObject g, string name, params object[] args)
        {
            foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(m => m.Name == name && m.GetParameters().Length == args.Length))
                {
                    object[] values;
                    try { values = args.Select((a, i) => Convert.ChangeType(a, m.GetParameters()[i].ParameterType, CultureInfo.InvariantCulture)).ToArray(); }
                    catch (Exception) { continue; }
                    try { if (m.Invoke(mb, values) is IEnumerator e) StartCoroutine(mb, e); }
                    catch (TargetInvocationException e) { Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (" + mb.GetType().Name + "." + name + ")\n" + e.InnerException.StackTrace); }
                    return;
                }
            Debug.LogError("No method " + name + " with " + args.Length + " argument(s) on " + g.name + ".");
        }

        internal static void Invoke(MonoBehaviour owner, string method, float t, float repeat)
        {
            if (Find(owner.GetType(), method, null, false) == null)
            {
                if (reported.Add(owner.GetType().Name + "." + method)) Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            invokes.Add(new Inv { owner = owner, method = method, due = time + t, repeat = repeat });
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator e)
        {
            var r = new Routine { owner = owner, handle = new Coroutine() };
            r.stack.Push(e);
            routines.Add(r);
            Resume(r);
            return r.handle;
        }

        static void Resume(Routine r)
        {
            if (r.owner.destroyed || !r.owner.go.activeInHierarchy) { routines.Remove(r); r.handle.done = true; return; }
            while (r.stack.Count > 0)
            {
                IEnumerator top = r.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); more = false; r.stack.Clear(); break; }
                if (!more) { r.stack.Pop(); continue; }
                object y = top.Current;
                r.endOfFrame = y is WaitForEndOfFrame;
                r.real = y is WaitForSecondsRealtime;
                r.until = y is WaitForSeconds w ? time + w.seconds : y is WaitForSecondsRealtime wr ? realtime + wr.seconds : 0;
                if (y is IEnumerator nested) { r.stack.Push(nested); continue; }
                if (y is Coroutine c && !c.done) { r.stack.Push(Until(c)); continue; }
                return;
            }
            routines.Remove(r);
            r.handle.done = true;
        }

        static IEnumerator Until(Coroutine c) { while (!c.done) yield return null; }

        // ---- destroy ----
        internal static void Destroy(Object o, float t)
        {
            if (o == null || doomed.Any(d => ReferenceEquals(d.Key, o))) return;
            doomed.Add(new KeyValuePair<Object, float>(o, time + t));
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject g) Kill(g.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList());
            else if (o is Component c)
            {
                if (c is Behaviour b) Enable(b, false);
                if (c.awoken) Call(c, "OnDestroy");
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        static void Kill(List<GameObject> list)
        {
            list = list.Where(g => !g.destroyed).ToList();
            foreach (GameObject g in list) foreach (Behaviour b in g.components.OfType<Behaviour>().ToList()) Enable(b, false);
            foreach (GameObject g in list) foreach (Component c in g.components.ToList()) if (c.awoken) Call(c, "OnDestroy");
            foreach (GameObject g in list)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
                all.Remove(g);
                Transform p = g.transform.parent;
                if (p != null && !list.Contains(p.gameObject)) p.children.Remove(g.transform);
            }
            invokes.RemoveAll(i => i.owner.destroyed);
            routines.RemoveAll(r => r.owner.destroyed);
        }

        // ---- serializer ----
        static bool Serializable(Type t) { return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(IList).IsAssignableFrom(t); }

        /// <summary>Gives null serialized fields the empty values a loaded scene has.</summary>
        internal static void Defaults(object o, int depth)
        {
            if (depth > 6) return;
            if (o is Component && !(o is MonoBehaviour)) return;
            // Only public fields get these defaults, while Unity also serializes private fields
            // marked SerializeField.
            foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.IsInitOnly) continue;
                Type t = f.FieldType;
                object v = f.GetValue(o);
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
                    else if (Serializable(t) && t.GetConstructor(Type.EmptyTypes) != null) v = Activator.CreateInstance(t);
                    if (v != null) f.SetValue(o, v);
                }
                if (v != null && Serializable(v.GetType())) Defaults(v, depth + 1);
                else if (v is IList l && !(v is Array a && a.GetType().GetElementType().IsValueType)) foreach (object e in l) if (e != null && Serializable(e.GetType())) Defaults(e, depth + 1);
            }
        }

        // ---- instantiate ----
        internal static Object Instantiate(Object original, Transform parent)
        {
            if (!(original is GameObject) && !(original is Component))
            {
                Object copy = original.Copy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            GameObject dst = Clone(src, map);
            dst.name = src.name + "(Clone)";
            if (parent != null) dst.transform.SetParent(parent, false);
            foreach (var pair in map.ToList()) if (pair.Key is Component sc) CopyFields(sc, (Component)pair.Value, map);
            if (dst.activeInHierarchy) Activate(dst);
            return original is GameObject ? dst : (Object)map[original];
        }

        static GameObject Clone(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            g.tag = src.tag; g.layer = src.layer; g.active = src.active;
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType());
                n.go = g;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cg = Clone(child.gameObject, map);
                cg.transform.parentTransform = g.transform;
                g.transform.children.Add(cg.transform);
            }
            return g;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            // Copies every declared field below Component, private and non-serialized ones
            // included, while Unity's Instantiate copies only serialized state.
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.Name == "enableSent" || f.Name == "parentTransform" || f.Name == "children") continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType || v is Delegate) return v;
            if (map.TryGetValue(v, out object m)) return m;
            if (v is Object) return v;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (v is IList l && v.GetType().IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in l) nl.Add(CopyValue(e, map));
                return nl;
            }
            if (!Serializable(v.GetType())) return v;
            object n = RuntimeHelpers.GetUninitializedObject(v.GetType());
            map[v] = n;
            CopyFields(v, n, map);
            return n;
        }

        // ---- contacts and mouse ----
        static List<MonoBehaviour> Scripts(GameObject g) { return g.components.OfType<MonoBehaviour>().Where(x => x.enabled).ToList(); }

        static void Touch(GameObject a, GameObject b, string message)
        {
            Collider ca = a.GetComponent<Collider>(), cb = b.GetComponent<Collider>();
            foreach (MonoBehaviour mb in Scripts(b)) Call(mb, message, ca);
            foreach (MonoBehaviour mb in Scripts(a)) Call(mb, message, cb);
        }

        /// <summary>A's collider enters B's trigger.</summary>
        public static void Enter(GameObject a, GameObject b) { contacts.Add(new KeyValuePair<GameObject, GameObject>(a, b)); Touch(a, b, "OnTriggerEnter"); }

        /// <summary>A's collider leaves B's trigger.</summary>
        public static void Leave(GameObject a, GameObject b) { contacts.RemoveAll(p => p.Key == a && p.Value == b); Touch(a, b, "OnTriggerExit"); }

        /// <summary>A, moving at the given velocity, hits B.</summary>
        public static void Hit(GameObject a, GameObject b, Vector3 velocity)
        {
            Rigidbody rb = a.GetComponent<Rigidbody>();
            if (rb) rb.velocity = velocity;
            foreach (MonoBehaviour mb in Scripts(b)) Call(mb, "OnCollisionEnter", new Collision { gameObject = a, collider = a.GetComponent<Collider>() });
            foreach (MonoBehaviour mb in Scripts(a)) Call(mb, "OnCollisionEnter", new Collision { gameObject = b, collider = b.GetComponent<Collider>() });
        }

        public static void Mouse(GameObject g, bool down)
        {
            foreach (MonoBehaviour mb in Scripts(g)) Call(mb, down ? "OnMouseDown" : "OnMouseUp");
        }

        /// <summary>An object by name: an active one first, else (unless activeOnly) any in the scene.</summary>
        public static GameObject Find(string name, bool activeOnly)
        {
            return GameObject.Find(name) ?? (activeOnly ? null : all.FirstOrDefault(g => !g.destroyed && g.name == name));
        }

        public static void Focus(UI.InputField field, bool on) { field.focused = on; }
    }
}
