// Stand-in for the game engine's player loop (not the real engine): object registry, life-cycle calls
// found by name through reflection, messages, destruction, scene loading and the frame order.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static readonly List<Component> built = new List<Component>();
        internal static int building;
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();

        internal static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        static readonly List<PendingLoad> pendingLoads = new List<PendingLoad>();
        internal static int loadedLevel = -1;
        internal static string loadedLevelName = "";

        internal static float time, fixedTime, levelLoadTime, fixedAccum;
        internal static float deltaTime = 1f / 30f, unscaledDeltaTime = 1f / 30f, fixedDeltaTime = 0.02f, timeScale = 1f;
        internal static int frameCount;

        /// <summary>The frame now running; between frames, the one that ran last.</summary>
        internal static int CurrentFrame => inFrame ? frameCount : frameCount - 1;
        internal static long tick;
        internal static bool inFixed, inFrame;
        internal static readonly Stopwatch clock = Stopwatch.StartNew();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), pendingKeys = new HashSet<KeyCode>();

        sealed class PendingLoad
        {
            public int index;
            public bool additive;
            public AsyncOperation op;
        }

        // ---------- log ----------

        internal static void Write(string line)
        {
            lock (EngineHost.Logged)
            {
                if (EngineHost.Logged.Count > 100000) EngineHost.Logged.RemoveRange(0, 50000);
                EngineHost.Logged.Add(line);
            }
            EngineHost.Log?.Invoke(line);
        }

        // ---------- registry ----------

        internal static void Register(GameObject g) => objects.Add(g);

        internal static IEnumerable<GameObject> LiveSceneObjects() => objects.Where(g => !g.destroyed && !g.IsAsset).ToList();

        internal static IEnumerable<T> FindComponents<T>(bool includeInactive)
        {
            foreach (GameObject g in LiveSceneObjects())
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (c is T t && !c.destroyed) yield return t;
                }
            }
        }

        internal static IEnumerable<Transform> Subtree(Transform root)
        {
            yield return root;
            foreach (Transform child in root.children.ToArray())
            {
                foreach (Transform t in Subtree(child)) yield return t;
            }
        }

        /// <summary>Abstract engine types used as field or required types get a plain concrete one.</summary>
        internal static Type Concrete(Type t)
        {
            // Asking for Collider, Renderer or Texture gives BoxCollider, MeshRenderer or
            // Texture2D in this stub. Unity cannot add a component of an abstract type and logs an
            // error instead.
            if (t == typeof(Collider)) return typeof(BoxCollider);
            if (t == typeof(Renderer)) return typeof(MeshRenderer);
            if (t == typeof(Texture)) return typeof(Texture2D);
            return t.IsAbstract ? null : t;
        }

        internal static Component AddComponent(GameObject go, Type type, bool lifecycle = true)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (!typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent asking for invalid type " + type.FullName);
                return null;
            }
            if (type == typeof(Transform) && !(go.transformField is null)) return go.transformField;
            Type concrete = Concrete(type);
            if (concrete == null)
            {
                Debug.LogError("Cannot add component of abstract type " + type.FullName);
                return null;
            }
            if (lifecycle)
            {
                foreach (RequireComponent req in concrete.GetCustomAttributes(typeof(RequireComponent), true))
                {
                    Type t = req.required;
                    if (go.GetComponent(t) is null && Concrete(t) != null) AddComponent(go, Concrete(t));
                }
            }
            Component c;
            Component.constructingFor = go;
            try
            {
                c = (Component)Activator.CreateInstance(concrete, true);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
            finally
            {
                Component.constructingFor = null;
            }
            c.go = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (c is Collider col) colliders.Add(col);
            if (c is Rigidbody rb) bodies.Add(rb);
            if (!lifecycle)
            {
                c.deferred = true;
            }
            else if (building > 0)
            {
                c.deferred = true;
                built.Add(c);
            }
            else if (c is MonoBehaviour m)
            {
                EnsureAwake(m);
                Sync(m);
            }
            return c;
        }

        // ---------- life cycle ----------

        internal static void EnsureAwake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed || mb.deferred || mb.go.destroyed || !mb.go.activeInHierarchy || mb.go.IsAsset) return;
            mb.awoken = true;
            CallByName(mb, "Awake", null, false);
        }

        /// <summary>Calls OnEnable or OnDisable when the behaviour's live state changed; idempotent.</summary>
        internal static void Sync(MonoBehaviour mb)
        {
            GameObject g = mb.go;
            bool live = !g.destroyed && g.activeInHierarchy && !g.IsAsset;
            bool want = live && mb.awoken && !mb.destroyed && !mb.dying && !mb.deferred && mb.enabledField;
            if (want && !mb.onEnableCalled)
            {
                mb.onEnableCalled = true;
                CallByName(mb, "OnEnable", null, false);
            }
            else if (!want && mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                CallByName(mb, "OnDisable", null, false);
            }
            if (!live || mb.destroyed || mb.dying) Coroutines.StopAll(mb);
        }

        /// <summary>After an activation or parent change: Awake and OnEnable/OnDisable down the hierarchy.</summary>
        internal static void Refresh(GameObject root)
        {
            if (root is null) return;
            foreach (Transform t in Subtree(root.transformField).ToList())
            {
                foreach (MonoBehaviour mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    EnsureAwake(mb);
                    Sync(mb);
                }
            }
        }

        // ---------- calls by name ----------

        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        /// <summary>The overloads of the most derived script type that declares the name.</summary>
        static MethodInfo[] Methods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            found = new MethodInfo[0];
            for (Type t = type; t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
            {
                MethodInfo[] ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1).ToArray();
                if (ms.Length > 0)
                {
                    found = ms;
                    break;
                }
            }
            methodCache[(type, name)] = found;
            return found;
        }

        static MethodInfo Pick(MethodInfo[] ms, object arg, bool hasArg)
        {
            if (hasArg)
            {
                return ms.FirstOrDefault(m => m.GetParameters().Length == 1 && (arg == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
                    ?? ms.FirstOrDefault(m => m.GetParameters().Length == 0);
            }
            return ms.FirstOrDefault(m => m.GetParameters().Length == 0) ?? ms.FirstOrDefault();
        }

        internal static bool HasMethod(Object target, string name) => Methods(target.GetType(), name).Length > 0;

        /// <summary>Calls the named method; an exception it throws is logged, as the engine does.</summary>
        internal static object CallByName(Object target, string name, object arg, bool hasArg)
        {
            MethodInfo m = Pick(Methods(target.GetType(), name), arg, hasArg);
            return m == null ? null : Call(target, m, arg, hasArg);
        }

        static object Call(Object target, MethodInfo m, object arg, bool hasArg)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                args = new[] { hasArg ? arg : (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        /// <summary>SendMessage: every script of an active object that has the method gets the call.</summary>
        internal static bool Message(GameObject g, string name, object arg, bool hasArg)
        {
            if (g.destroyed || !g.activeInHierarchy) return false;
            bool received = false;
            foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.destroyed) continue;
                MethodInfo m = Pick(Methods(mb.GetType(), name), arg, hasArg);
                if (m == null) continue;
                received = true;
                Call(mb, m, arg, hasArg);
            }
            return received;
        }

        static void CallAll(string name)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (mb.started && mb.onEnableCalled && !mb.destroyed && HasMethod(mb, name))
                {
                    CallByName(mb, name, null, false);
                }
            }
        }

        static void StartPhase()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                List<MonoBehaviour> pending = behaviours.Where(b => b.onEnableCalled && !b.started && !b.destroyed).ToList();
                if (pending.Count == 0) return;
                foreach (MonoBehaviour mb in pending)
                {
                    if (!mb.onEnableCalled || mb.started || mb.destroyed) continue;
                    mb.started = true;
                    if (CallByName(mb, "Start", null, false) is System.Collections.IEnumerator routine)
                    {
                        Coroutines.Start(mb, routine, "Start");
                    }
                }
            }
        }

        // ---------- destruction ----------

        internal static void DestroyLater(Object obj, float delay)
        {
            if (obj is null || obj.destroyed) return;
            toDestroy.Add(new KeyValuePair<Object, float>(obj, time + Math.Max(0f, delay)));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject g)
            {
                DestroyGameObject(g);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                c.dying = true;
                if (c is MonoBehaviour mb) Sync(mb);
                Finish(c);
                c.go.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyGameObject(GameObject g)
        {
            List<GameObject> all = Subtree(g.transformField).Select(t => t.gameObject).ToList();
            foreach (GameObject x in all) x.destroying = true;
            foreach (GameObject x in all)
            {
                foreach (MonoBehaviour mb in x.components.OfType<MonoBehaviour>().ToList()) Sync(mb);
            }
            foreach (GameObject x in all)
            {
                foreach (Component c in x.components.ToList())
                {
                    if (!(c is Transform)) Finish(c);
                }
                x.transformField.destroyed = true;
                x.destroyed = true;
            }
            g.transformField.parentField?.children.Remove(g.transformField);
        }

        static void Finish(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken) CallByName(mb, "OnDestroy", null, false);
                Coroutines.StopAll(mb);
            }
            c.destroyed = true;
        }

        static void PurgeDestroyed()
        {
            List<KeyValuePair<Object, float>> due = toDestroy.Where(p => p.Value <= time).ToList();
            toDestroy.RemoveAll(p => p.Value <= time);
            foreach (KeyValuePair<Object, float> p in due) DestroyNow(p.Key);
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(o => o.destroyed);
            colliders.RemoveAll(o => o.destroyed);
            bodies.RemoveAll(o => o.destroyed);
        }

        internal static void KeepOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (g is null || g.destroyed) return;
            if (!(g.transformField.parentField is null)) g.transformField.SetParent(null, true);
            g.keepOnLoad = true;
        }

        // ---------- scenes ----------

        internal static void QueueLoad(int index, bool additive, AsyncOperation op)
        {
            pendingLoads.Add(new PendingLoad { index = index, additive = additive, op = op });
        }


        internal static void LoadNow(int index, bool additive, AsyncOperation op)
        {
            if (!scenes.TryGetValue(index, out KeyValuePair<string, Action> scene))
            {
                Debug.LogError("Level " + index + " couldn't be loaded because it has not been registered (EngineHost.RegisterScene)");
                if (op != null) op.done = true;
                return;
            }
            if (!additive)
            {
                foreach (GameObject g in objects.ToList())
                {
                    if (!g.destroyed && g.transformField.parentField is null && !g.keepOnLoad && !g.isAssetRoot) DestroyNow(g);
                }
                PurgeDestroyed();
                loadedLevel = index;
                loadedLevelName = scene.Key;
                levelLoadTime = time;
            }
            Build(scene.Value);
            if (op != null) op.done = true;
            if (!additive)
            {
                foreach (GameObject g in LiveSceneObjects()) Message(g, "OnLevelWasLoaded", index, true);
            }
        }

        /// <summary>Runs a scene's build: no Awake while it runs; then null fields are filled and Awake/OnEnable run.</summary>
        internal static void Build(Action build)
        {
            building++;
            try
            {
                build?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            if (building > 1)
            {
                building--;
                return;
            }
            for (int i = 0; i < built.Count; i++) Cloning.Fill(built[i]);
            foreach (GameObject g in objects.Where(o => o.isAssetRoot && !o.destroyed).ToList()) Cloning.FillTree(g);
            building--;
            List<Component> list = built.ToList();
            built.Clear();
            foreach (Component c in list) c.deferred = false;
            foreach (Component c in list)
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    EnsureAwake(mb);
                    Sync(mb);
                }
            }
        }

        // ---------- frame ----------

        internal static void Frame()
        {
            if (inFrame) throw new InvalidOperationException("EngineHost.Frame called from inside a frame");
            inFrame = true;
            try
            {
                float step = EngineHost.FrameStep;
                // The step is EngineHost.FrameStep, the same value every frame. Unity measures
                // deltaTime from the real time between frames.
                deltaTime = step * timeScale;
                unscaledDeltaTime = step;
                keysDown = pendingKeys;
                pendingKeys = new HashSet<KeyCode>();
                tick++;
                List<PendingLoad> loads = pendingLoads.ToList();
                pendingLoads.Clear();
                foreach (PendingLoad l in loads) LoadNow(l.index, l.additive, l.op);
                StartPhase();
                fixedAccum += deltaTime;
                int steps = 0;
                // At most ten fixed steps run in one frame, and after the tenth the leftover time
                // is dropped. Unity bounds this catch-up with Time.maximumDeltaTime instead.
                while (fixedDeltaTime > 0f && fixedAccum >= fixedDeltaTime * 0.999f && steps < 10)
                {
                    fixedAccum -= fixedDeltaTime;
                    steps++;
                    tick++;
                    inFixed = true;
                    CallAll("FixedUpdate");
                    Physics.Step(fixedDeltaTime);
                    inFixed = false;
                    fixedTime += fixedDeltaTime;
                    Coroutines.Resume(Wait.Fixed);
                }
                if (steps == 10) fixedAccum = 0f;
                CallAll("Update");
                WWW.Pace(step);
                tick++;
                Coroutines.Resume(Wait.Frame);
                CallAll("LateUpdate");
                tick++;
                Coroutines.Resume(Wait.EndOfFrame);
                PurgeDestroyed();
                time += deltaTime;
                frameCount++;
            }
            finally
            {
                inFixed = false;
                inFrame = false;
            }
        }

        internal static void Reset()
        {
            foreach (GameObject g in objects.ToList())
            {
                if (!g.destroyed && g.transformField.parentField is null) DestroyNow(g);
            }
            objects.Clear();
            behaviours.Clear();
            colliders.Clear();
            bodies.Clear();
            built.Clear();
            building = 0;
            toDestroy.Clear();
            pendingLoads.Clear();
            Coroutines.Clear();
            Physics.Clear();
            time = fixedTime = levelLoadTime = fixedAccum = 0f;
            deltaTime = unscaledDeltaTime = EngineHost.FrameStep;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
            clock.Restart();
            keysDown = new HashSet<KeyCode>();
            pendingKeys = new HashSet<KeyCode>();
            loadedLevel = -1;
            loadedLevelName = "";
        }
    }
}
