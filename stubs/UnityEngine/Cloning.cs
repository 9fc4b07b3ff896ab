// Stand-in for the game engine's Instantiate and scene-data loading (not the real engine): hierarchy
// cloning with references remapped to the clone, and blank objects for serialized fields left null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050 // [NonSerialized] marks fields the engine does not serialize

namespace UnityEngine
{
    internal static class Cloning
    {
        /// <summary>How many levels of blank children field filling may create below a built object.</summary>
        internal const int MaxFillDepth = 4;

        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> copyFields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();

        static bool IsEngine(Type t) => t.Assembly == typeof(Cloning).Assembly;

        /// <summary>Instance fields below Component: the engine's own (e.g. enabled) and the scripts'.</summary>
        static FieldInfo[] CopyFields(Type type)
        {
            if (!copyFields.TryGetValue(type, out FieldInfo[] fs))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != typeof(Component) && t != null; t = t.BaseType)
                {
                    list.AddRange(t.GetFields(Declared).Where(f => !f.IsLiteral));
                }
                copyFields[type] = fs = list.ToArray();
            }
            return fs;
        }

        /// <summary>Script fields the engine would serialize: public or [SerializeField], not [NonSerialized] or readonly.</summary>
        static FieldInfo[] SerializedFields(Type type)
        {
            if (!serializedFields.TryGetValue(type, out FieldInfo[] fs))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && !IsEngine(t); t = t.BaseType)
                {
                    list.AddRange(t.GetFields(Declared).Where(f => !f.IsLiteral && !f.IsInitOnly && !f.IsNotSerialized
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))));
                }
                serializedFields[type] = fs = list.ToArray();
            }
            return fs;
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null)
            {
                Object copy = original.ShallowCopy();
                copy.instanceId = Object.NewId();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            if (src.IsAsset) FillTree(src);
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneTree(src, map, pairs);
            foreach (KeyValuePair<Component, Component> p in pairs) CopyState(p.Key, p.Value, map);
            clone.name = src.name + "(Clone)";
            Transform ct = clone.transformField, st = src.transformField;
            if (parent is null)
            {
                ct.localPosition = st.position;
                ct.localRotation = st.rotation;
            }
            else
            {
                ct.parentField = parent;
                parent.children.Add(ct);
                if (worldStays)
                {
                    ct.position = st.position;
                    ct.rotation = st.rotation;
                }
            }
            if (pos.HasValue) ct.position = pos.Value;
            if (rot.HasValue) ct.rotation = rot.Value;
            List<Component> made = pairs.Select(p => p.Value).ToList();
            if (Engine.building > 0)
            {
                Engine.built.AddRange(made);
            }
            else
            {
                foreach (Component c in made) c.deferred = false;
                Engine.Refresh(clone);
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var g = new GameObject(src.name);
            g.tag = src.tag;
            g.layer = src.layer;
            g.activeSelfField = src.activeSelfField;
            map[src] = g;
            map[src.transformField] = g.transformField;
            g.transformField.localPosition = src.transformField.localPosition;
            g.transformField.localRotation = src.transformField.localRotation;
            g.transformField.localScale = src.transformField.localScale;
            foreach (Component c in src.components.ToList())
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = Engine.AddComponent(g, c.GetType(), false);
                if (cc is null) continue;
                cc.fieldsFilled = true;
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (Transform child in src.transformField.children.ToList())
            {
                if (child.destroyed) continue;
                GameObject gc = CloneTree(child.gameObject, map, pairs);
                gc.transformField.parentField = g.transformField;
                g.transformField.children.Add(gc.transformField);
            }
            return g;
        }

        /// <summary>
        /// Copies the fields of a component to its clone: values, strings and engine objects (remapped into the
        /// clone), new arrays and lists, deep copies of the game's own plain classes (e.g. a list of event
        /// delegates aiming at the clone's components); other references (delegates, dictionaries, framework
        /// classes) keep what the clone's constructor gave them.
        /// </summary>
        static void CopyState(Component a, Component b, Dictionary<Object, Object> map)
        {
            var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            // Every instance field that is not a constant is copied here, private and
            // [NonSerialized] fields included. Unity's Instantiate copies only serialized fields
            // and leaves the rest at the values that the new instance's field initializers and
            // constructor give.
            foreach (FieldInfo f in CopyFields(a.GetType()))
            {
                object v = f.GetValue(a);
                if (TryCopy(v, map, copies, 0, out object nv)) f.SetValue(b, nv);
            }
        }

        static bool TryCopy(object v, Dictionary<Object, Object> map, Dictionary<object, object> copies, int depth, out object result)
        {
            result = v;
            if (v is null) return true;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return true;
            if (v is Object o)
            {
                result = map.TryGetValue(o, out Object m) ? m : o;
                return true;
            }
            if (copies.TryGetValue(v, out object done))
            {
                result = done;
                return true;
            }
            if (v is Array arr && t.GetArrayRank() == 1)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                copies[v] = copy;
                for (int i = 0; i < arr.Length; i++)
                {
                    object e = arr.GetValue(i);
                    copy.SetValue(TryCopy(e, map, copies, depth + 1, out object ne) ? ne : e, i);
                }
                result = copy;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                copies[v] = list;
                foreach (object e in (IList)v)
                {
                    list.Add(TryCopy(e, map, copies, depth + 1, out object ne) ? ne : e);
                }
                result = list;
                return true;
            }
            // A plain class of the game is deep-copied here whether or not it is marked
            // [Serializable], and two fields that share one object keep sharing one copy through
            // copies. Unity copies such a class only when it is [Serializable], and its
            // serialization gives each field its own object.
            if (depth < 4 && IsGameClass(t))
            {
                object inst = RuntimeHelpers.GetUninitializedObject(t);
                copies[v] = inst;
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                {
                    foreach (FieldInfo f in bt.GetFields(Declared))
                    {
                        object fv = f.GetValue(v);
                        f.SetValue(inst, TryCopy(fv, map, copies, depth + 1, out object nfv) ? nfv : fv);
                    }
                }
                result = inst;
                return true;
            }
            return false;
        }

        /// <summary>A plain class of the game or its plug-ins (not the framework's, not a delegate).</summary>
        static bool IsGameClass(Type t)
        {
            if (!t.IsClass || typeof(Delegate).IsAssignableFrom(t) || IsEngine(t)) return false;
            string ns = t.Namespace ?? "";
            return t.Assembly != typeof(object).Assembly && !ns.StartsWith("System") && !ns.StartsWith("Microsoft");
        }

        /// <summary>Fills the null serialized fields of every component of an asset's hierarchy.</summary>
        internal static void FillTree(GameObject root)
        {
            int mark = Engine.built.Count;
            Engine.building++;
            try
            {
                foreach (Transform t in Engine.Subtree(root.transformField).ToList())
                {
                    foreach (Component c in t.gameObject.components.ToList()) Fill(c);
                }
            }
            finally
            {
                Engine.building--;
            }
            for (int i = mark; i < Engine.built.Count; i++) Engine.built[i].deferred = false;
            Engine.built.RemoveRange(mark, Engine.built.Count - mark);
        }

        /// <summary>
        /// The stand-in for scene data: each serialized field still null gets a blank value (a child object
        /// named after the field for GameObject, Transform and component fields; an empty array or list; "").
        /// </summary>
        internal static void Fill(Component c)
        {
            if (c.fieldsFilled || c.destroyed) return;
            c.fieldsFilled = true;
            if (!(c is MonoBehaviour)) return;
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                if (!(f.GetValue(c) is null)) continue;
                Type ft = f.FieldType;
                object value = null;
                if (ft.IsArray)
                {
                    value = Array.CreateInstance(ft.GetElementType(), 0);
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    value = Activator.CreateInstance(ft);
                }
                else if (ft == typeof(string))
                {
                    value = "";
                }
                else if (typeof(Object).IsAssignableFrom(ft))
                {
                    // An unassigned engine-object field gets a new blank child object (or its
                    // component) here. After loading, Unity leaves such a reference unassigned.
                    value = Blank(c, f.Name, ft);
                }
                if (!(value is null)) f.SetValue(c, value);
            }
        }

        static object Blank(Component owner, string name, Type ft)
        {
            bool isGo = ft == typeof(GameObject);
            if (isGo || typeof(Component).IsAssignableFrom(ft))
            {
                Type concrete = isGo ? null : Engine.Concrete(ft);
                if (owner.fillDepth >= MaxFillDepth || (!isGo && concrete == null)) return null;
                var child = new GameObject(name);
                child.layer = owner.gameObject.layer;
                child.transformField.SetParent(owner.transform, false);
                Component made = isGo || ft == typeof(Transform) ? null : Engine.AddComponent(child, concrete);
                foreach (Component cc in child.components.ToList())
                {
                    cc.fillDepth = owner.fillDepth + 1;
                    Fill(cc);
                }
                return isGo ? child : ft == typeof(Transform) ? child.transformField : (object)made;
            }
            Type t = Engine.Concrete(ft);
            if (t == typeof(Texture2D)) return new Texture2D(2, 2);
            if (t == null || t.IsAbstract || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            return Activator.CreateInstance(t, true);
        }
    }
}
