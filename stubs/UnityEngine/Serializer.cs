// Plain stand-in for the Unity engine: what Unity's serializer does for AddComponent, CreateInstance and Instantiate
// (defaults of serialized fields, deep copies with references remapped); not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	internal static class Serializer {
		class Fields {
			internal readonly List<FieldInfo> copy = new List<FieldInfo>(), user = new List<FieldInfo>();
		}

		static readonly Dictionary<Type, Fields> fields = new Dictionary<Type, Fields>();
		static readonly Dictionary<Type, bool> serializable = new Dictionary<Type, bool>();

		// The stand-in's own engine types: their state is copied whole, as Unity copies native state.
		static bool Native(Type t) {
			return t.Assembly == typeof(Object).Assembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static bool IsSerializable(Type t) {
			bool r;
			if (serializable.TryGetValue(t, out r)) return r;
			serializable[t] = false;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) r = true;
			else if (t.IsArray) r = t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType());
			else if (IsList(t)) r = IsSerializable(t.GetGenericArguments()[0]);
			else if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer
				|| t.Namespace != null && t.Namespace.StartsWith("System")) r = false;
			else if (Native(t)) r = t.IsValueType || t.GetConstructor(Type.EmptyTypes) != null;
			else r = t.IsSerializable && !t.ContainsGenericParameters;
			serializable[t] = r;
			return r;
		}

		// Serialized fields: public or [SerializeField], not static, readonly or [NonSerialized], of a type Unity serializes.
		static Fields Of(Type type) {
			Fields f;
			if (fields.TryGetValue(type, out f)) return f;
			f = new Fields();
			for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(Object) && t != typeof(Component)
				&& t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType) {
				foreach (var fi in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (fi.IsInitOnly || fi.IsNotSerialized || !IsSerializable(fi.FieldType)) continue;
					if (Native(t)) f.copy.Add(fi);
					else if (fi.IsPublic || fi.IsDefined(typeof(SerializeField), false)) {
						f.copy.Add(fi);
						f.user.Add(fi);
					}
				}
			}
			fields[type] = f;
			return f;
		}

		// A serialized field left null gets "", an empty array or List, or a new instance of its serializable class.
		internal static void ApplyDefaults(object target) { Fill(target, 0); }

		static void Fill(object target, int depth) {
			foreach (var f in Of(target.GetType()).user)
				f.SetValue(target, Default(f.GetValue(target), f.FieldType, depth));
		}

		static object Default(object v, Type t, int depth) {
			if (v == null) {
				if (t == typeof(string)) return "";
				if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
				if (typeof(Object).IsAssignableFrom(t) || depth > 7 || !t.IsValueType
					&& t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
				v = Activator.CreateInstance(t, true);
			}
			var vt = v.GetType();
			if (v is string || vt.IsPrimitive || vt.IsEnum || v is Object || Native(vt)) return v;
			if (v is IList list && (vt.IsArray || IsList(vt))) {
				Type e = vt.IsArray ? vt.GetElementType() : vt.GetGenericArguments()[0];
				if (!e.IsPrimitive && !e.IsEnum && !typeof(Object).IsAssignableFrom(e))
					for (int i = 0; i < list.Count; i++) list[i] = Default(list[i], e, depth + 1);
			} else if (depth <= 7) Fill(v, depth + 1);
			return v;
		}

		static object Copy(object v, Dictionary<Object, Object> map, int depth) {
			if (v == null || depth > 10) return v;
			if (v is Object o) {
				Object m;
				return map.TryGetValue(o, out m) ? m : o;
			}
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType && Native(t)) return v;
			if (v is Array a) {
				var n = (Array)a.Clone();
				if (!t.GetElementType().IsPrimitive)
					for (int i = 0; i < n.Length; i++) n.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (v is IList l && IsList(t)) {
				var n = (IList)Activator.CreateInstance(t);
				foreach (var e in l) n.Add(Copy(e, map, depth + 1));
				return n;
			}
			object c = t.IsValueType ? v : Activator.CreateInstance(t, true);
			CopyFields(v, c, map, depth + 1);
			return c;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth) {
			foreach (var f in Of(from.GetType()).copy)
				f.SetValue(to, Copy(f.GetValue(from), map, depth));
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map) {
			var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			g.selfActive = src.selfActive;
			map[src] = g;
			foreach (var c in src.components) {
				Component n;
				if (c is Transform t) {
					if (t is RectTransform) g.tr.ReplaceWith(new RectTransform());
					g.tr.CopyLocal(t);
					n = g.tr;
				} else {
					n = (Component)Activator.CreateInstance(c.GetType(), true);
					g.Attach(n);
					if (c is Behaviour b) ((Behaviour)n).enabledFlag = b.enabledFlag;
				}
				map[c] = n;
			}
			foreach (var child in src.tr.children) {
				var cg = CloneTree(child.go, map);
				cg.tr.parentT = g.tr;
				g.tr.children.Add(cg.tr);
			}
			return g;
		}

		internal static Object Clone(Object original, Transform parent, bool setPose, Vector3 position, Quaternion rotation) {
			var map = new Dictionary<Object, Object>();
			var comp = original as Component;
			var src = comp != null ? comp.go : original as GameObject;
			if (src == null) {
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				map[original] = copy;
				CopyFields(original, copy, map, 0);
				copy.name = original.name + "(Clone)";
				ApplyDefaults(copy);
				if (copy is ScriptableObject so) Lifecycle.Register(so);
				return copy;
			}
			var root = CloneTree(src, map);
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform)) {
					CopyFields(c, pair.Value, map, 0);
					ApplyDefaults(pair.Value);
				}
			root.name = src.name + "(Clone)";
			// With a pose the parent argument is ignored; Unity's Instantiate with position,
			// rotation and parent also parents the copy.
			if (setPose) {
				root.tr.position = position;
				root.tr.rotation = rotation;
			} else if (parent != null) {
				root.tr.parentT = parent;
				parent.children.Add(root.tr);
			} else {
				root.tr.position = src.tr.position;
				root.tr.rotation = src.tr.rotation;
			}
			var list = new List<GameObject>();
			Lifecycle.Subtree(root.tr, list);
			foreach (var g in list)
				if (g.activeInHierarchy)
					foreach (var c in g.components.ToArray())
						if (!c.destroyed) Lifecycle.Awaken(c);
			return comp != null ? map[comp] : root;
		}
	}
}
