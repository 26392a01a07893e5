// Stand-in for the Unity engine (not Unity's code): Resources.Load over the prefab view files
// (Resources/<path>.json, the format of design.md) and blank placeholders for other assets, and
// Instantiate's copy of an object tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>The folder that holds the Resources files, beside the program.</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        private static Dictionary<string, Type> typesByName;

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            bool view = File.Exists(Path.Combine(Root, path + ".json"));
            if (view && typeof(Component).IsAssignableFrom(type)) return (Load(path, typeof(GameObject)) as GameObject)?.GetComponent(type);
            string key = path + "|" + (view ? "view" : type.FullName);
            if (cache.TryGetValue(key, out Object hit) && hit) return hit;
            Object asset = LoadUncached(path, type);
            if (asset != null) cache[key] = asset;
            return asset;
        }

        private static Object LoadUncached(string path, Type type)
        {
            if (File.Exists(Path.Combine(Root, path + ".json")))
                return type == typeof(Object) || type == typeof(GameObject) ? LoadView(path) : null;
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").Where(f => !f.EndsWith(".json")).OrderBy(f => f).FirstOrDefault()
                : null;
            if (file == null) return null;
            Type made = type;
            if (made == typeof(Object) || made.IsAbstract || made == typeof(Texture))
            {
                switch (Path.GetExtension(file).ToLowerInvariant())
                {
                    case ".png": case ".jpg": case ".tga": case ".psd": made = typeof(Texture2D); break;
                    case ".wav": case ".mp3": case ".ogg": made = typeof(AudioClip); break;
                    case ".mat": made = typeof(Material); break;
                    case ".txt": case ".bytes": made = typeof(TextAsset); break;
                    default: made = type; break;
                }
                if (made.IsAbstract || !type.IsAssignableFrom(made)) return null;
            }
            if (typeof(Component).IsAssignableFrom(made) || made == typeof(GameObject)) return null;
            Object asset = (Object)Activator.CreateInstance(made, true);
            asset.name = Path.GetFileNameWithoutExtension(file);
            if (asset is TextAsset text) text.text = File.ReadAllText(file);
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).Select(f => Path.GetFileNameWithoutExtension(f)).Distinct()
                .Select(n => Load<T>(path + "/" + n)).Where(a => a != null).ToArray();
        }

        public static void UnloadAsset(Object asset)
        {
            foreach (var kv in cache.Where(kv => ReferenceEquals(kv.Value, asset)).ToArray()) cache.Remove(kv.Key);
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }

        internal static void ClearCache() { cache.Clear(); }

        // ------------------------------------------------------------ prefab views

        /// <summary>Builds the prefab asset from Resources/<paramref name="path"/>.json, or null.</summary>
        internal static GameObject LoadView(string path)
        {
            string file = Path.Combine(Root, path + ".json");
            if (!File.Exists(file)) return null;
            bool wasAsset = Engine.CreatingAsset;
            Engine.CreatingAsset = true;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                {
                    var root = new GameObject(Path.GetFileName(path));
                    var pending = new List<KeyValuePair<Component, JsonElement>>();
                    foreach (JsonProperty node in doc.RootElement.EnumerateObject())
                    {
                        Transform t = node.Name == "" || node.Name == "." ? root.transform : Ensure(root.transform, node.Name);
                        foreach (JsonProperty p in node.Value.EnumerateObject())
                        {
                            switch (p.Name)
                            {
                                case "layer": t.gameObject.layer = p.Value.GetInt32(); break;
                                case "tag": t.gameObject.tag = p.Value.GetString(); break;
                                case "active": t.gameObject.SetActive(p.Value.GetBoolean()); break;
                                case "position": t.localPosition = (Vector3)Convert(p.Value, typeof(Vector3), root); break;
                                case "rotation": t.localEulerAngles = (Vector3)Convert(p.Value, typeof(Vector3), root); break;
                                case "scale": t.localScale = (Vector3)Convert(p.Value, typeof(Vector3), root); break;
                                default:
                                    Type ct = ComponentType(p.Name);
                                    if (ct == null) throw new InvalidDataException(file + ": no component type " + p.Name);
                                    Component c = ct == typeof(Transform) ? t : t.gameObject.GetComponent(ct) ?? t.gameObject.AddComponent(ct);
                                    pending.Add(new KeyValuePair<Component, JsonElement>(c, p.Value.Clone()));
                                    break;
                            }
                        }
                    }
                    foreach (var kv in pending) SetFields(kv.Key, kv.Value, root);
                    return root;
                }
            }
            finally { Engine.CreatingAsset = wasAsset; }
        }

        private static Transform Ensure(Transform root, string path)
        {
            Transform t = root;
            foreach (string part in path.Split('/'))
            {
                Transform next = t.children.FirstOrDefault(c => c.name == part);
                if (next == null)
                {
                    next = new GameObject(part).transform;
                    next.SetParent(t, false);
                }
                t = next;
            }
            return t;
        }

        internal static Type ComponentType(string name)
        {
            if (typesByName == null)
            {
                typesByName = new Dictionary<string, Type>();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                    foreach (Type t in types.Where(x => typeof(Component).IsAssignableFrom(x) && !x.IsAbstract))
                    {
                        typesByName[t.FullName] = t;
                        if (!typesByName.ContainsKey(t.Name) || t.Namespace == null) typesByName[t.Name] = t;
                    }
                }
            }
            typesByName.TryGetValue(name, out Type found);
            if (found == null) { typesByName = null; }
            return found;
        }

        private static void SetFields(object target, JsonElement fields, GameObject root)
        {
            foreach (JsonProperty f in fields.EnumerateObject())
            {
                MemberInfo m = FindMember(target.GetType(), f.Name);
                if (m == null) throw new InvalidDataException(target.GetType().Name + " has no field " + f.Name);
                if (m is FieldInfo fi) fi.SetValue(target, Convert(f.Value, fi.FieldType, root));
                else if (m is PropertyInfo pi) pi.SetValue(target, Convert(f.Value, pi.PropertyType, root));
            }
        }

        private static MemberInfo FindMember(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo f = t.GetField(name, all);
                if (f != null) return f;
                PropertyInfo p = t.GetProperty(name, all);
                if (p != null && p.CanWrite) return p;
            }
            return null;
        }

        private static float[] Floats(JsonElement e) { return e.EnumerateArray().Select(x => x.GetSingle()).ToArray(); }

        private static object Convert(JsonElement v, Type type, GameObject root)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (type == typeof(bool)) return v.GetBoolean();
            if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString(), true) : Enum.ToObject(type, v.GetInt32());
            if (type.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), type);
            if (type == typeof(Vector2)) { float[] a = Floats(v); return new Vector2(a[0], a[1]); }
            if (type == typeof(Vector3)) { float[] a = Floats(v); return new Vector3(a[0], a[1], a.Length > 2 ? a[2] : 0f); }
            if (type == typeof(Vector4)) { float[] a = Floats(v); return new Vector4(a[0], a[1], a[2], a[3]); }
            if (type == typeof(Quaternion)) return Quaternion.Euler((Vector3)Convert(v, typeof(Vector3), root));
            if (type == typeof(Color)) { float[] a = Floats(v); return new Color(a[0], a[1], a[2], a.Length > 3 ? a[3] : 1f); }
            if (type == typeof(Rect)) { float[] a = Floats(v); return new Rect(a[0], a[1], a[2], a[3]); }
            if (type.IsArray)
            {
                var items = v.EnumerateArray().Select(x => Convert(x, type.GetElementType(), root)).ToArray();
                Array arr = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement x in v.EnumerateArray()) list.Add(Convert(x, type.GetGenericArguments()[0], root));
                return list;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                string path = v.GetString();
                Transform t = path == "" || path == "." ? root.transform : root.transform.Find(path);
                if (t != null && type == typeof(GameObject)) return t.gameObject;
                if (t != null && typeof(Component).IsAssignableFrom(type)) return t.gameObject.GetComponent(type);
                Object asset = Load(path, typeof(Component).IsAssignableFrom(type) ? typeof(GameObject) : type);
                return asset is GameObject go && type != typeof(GameObject) && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : asset;
            }
            object obj = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type);
            SetFields(obj, v, root);
            return obj;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>Instantiate: a copy of an object tree with Unity's rules (serialized fields copied,
    /// references inside the tree pointed at the copies, Awake/OnEnable on the live copy).</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return CopyPlain(original);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            Engine.suppressActivation++;
            try
            {
                copy = CopyTree(source, map);
                copy.name = source.name + "(Clone)";
                Transform t = copy.transform;
                if (parent != null) t.SetParent(parent, false);
                if (position.HasValue) t.position = position.Value;
                if (rotation.HasValue) t.rotation = rotation.Value;
                foreach (var kv in map.ToArray())
                    if (kv.Key is Component from && !(from is Transform)) CopyFields(from, kv.Value, map);
            }
            finally { Engine.suppressActivation--; }
            Engine.ApplyActivation(copy, new HashSet<GameObject>());
            return original is GameObject ? copy : (Object)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, Engine.CreatingAsset);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.layer = source.layer; copy.tag = source.tag; copy.isStatic = source.isStatic;
            if (!source.activeSelf) copy.SetActive(false);
            Transform st = source.transform, ct = copy.transform;
            ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObjectRef = copy;
                copy.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in st.children)
            {
                if (child.destroyed) continue;
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.SetParent(ct, false);
            }
            return copy;
        }

        private static bool CopiesAllFields(Type declaring)
        {
            return declaring.Assembly != null && declaring.Assembly.GetName().Name != "Assembly-CSharp";
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).SetEnabledSilently(fb.enabled);
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic && !f.IsNotSerialized) || f.IsDefined(typeof(SerializeField), true);
                    if (!serialized && !CopiesAllFields(t)) continue;
                    if (f.IsInitOnly && !serialized) continue;
                    f.SetValue(to, Copy(f.GetValue(from), map));
                }
            }
        }

        private static object Copy(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType || value is Delegate) return value;
            if (value is Array arr)
            {
                Array na = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(Copy(arr.GetValue(i), map), i);
                return na;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                foreach (object x in (IList)value) nl.Add(Copy(x, map));
                return nl;
            }
            if (type.IsSerializable && !(value is IEnumerable))
            {
                if (map.TryGetValue(value, out object done)) return done;
                object n = RuntimeHelpers.GetUninitializedObject(type);
                map[value] = n;
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(n, Copy(f.GetValue(value), map));
                return n;
            }
            return value;
        }

        private static Object CopyPlain(Object original)
        {
            var n = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
            for (Type t = original.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(n, Copy(f.GetValue(original), new Dictionary<object, object>(ReferenceEqualityComparer.Instance)));
            n.name = original.name + "(Clone)";
            return n;
        }
    }
}
