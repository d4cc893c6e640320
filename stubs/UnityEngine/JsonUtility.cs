// Plain stand-in for the Unity engine (UnityEngine.JsonUtility), written for this project's scripts; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
	// Walks the fields Unity's serializer would keep (public or [SerializeField], not static, readonly or
	// [NonSerialized]) of primitives, strings, enums (as ints), arrays, Lists and nested [Serializable] types.
	public static class JsonUtility {
		public static string ToJson(object obj) { return ToJson(obj, false); }

		public static string ToJson(object obj, bool prettyPrint) {
			if (obj == null) return "";
			var stream = new MemoryStream();
			using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint })) WriteObject(w, obj, obj.GetType());
			return System.Text.Encoding.UTF8.GetString(stream.ToArray());
		}

		public static T FromJson<T>(string json) {
			using (var doc = JsonDocument.Parse(json)) return (T)ReadObject(doc.RootElement, typeof(T), null);
		}

		static IEnumerable<FieldInfo> Fields(Type t) {
			var chain = new List<Type>();
			for (; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
			foreach (var type in chain)
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Supported(f.FieldType))
						yield return f;
		}

		static Type ElementType(Type t) {
			if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
		}

		static bool Supported(Type t) {
			if (t.IsPrimitive || t == typeof(string) || t.IsEnum) return t != typeof(IntPtr) && t != typeof(UIntPtr);
			var e = ElementType(t);
			if (e != null) return ElementType(e) == null && Supported(e);
			// A field holding a UnityEngine.Object is left out of the JSON entirely here, whereas
			// Unity writes such a reference as an object holding its instanceID.
			if (typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.IsDefined(typeof(SerializableAttribute), false) || t.IsValueType && t.Namespace == "UnityEngine";
		}

		static void WriteObject(Utf8JsonWriter w, object obj, Type t) {
			w.WriteStartObject();
			foreach (var f in Fields(t)) {
				w.WritePropertyName(f.Name);
				WriteValue(w, f.GetValue(obj), f.FieldType);
			}
			w.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter w, object v, Type t) {
			if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
			else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
			else if (t == typeof(float)) w.WriteNumberValue((float)v);
			else if (t == typeof(double)) w.WriteNumberValue((double)v);
			else if (t == typeof(ulong)) w.WriteNumberValue((ulong)v);
			else if (t.IsPrimitive || t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
			else if (ElementType(t) != null) {
				w.WriteStartArray();
				if (v != null) foreach (var e in (IList)v) WriteValue(w, e, ElementType(t));
				w.WriteEndArray();
			} else WriteObject(w, v ?? Activator.CreateInstance(t, true), t);
		}

		static object ReadObject(JsonElement e, Type t, object obj) {
			obj = obj ?? Activator.CreateInstance(t, true);
			if (e.ValueKind != JsonValueKind.Object) return obj;
			foreach (var f in Fields(t)) {
				JsonElement v;
				if (e.TryGetProperty(f.Name, out v)) f.SetValue(obj, ReadValue(v, f.FieldType, f.GetValue(obj)));
			}
			return obj;
		}

		static object ReadValue(JsonElement e, Type t, object old) {
			if (t == typeof(string)) return e.GetString();
			if (t == typeof(bool)) return e.GetBoolean();
			if (t == typeof(float)) return (float)e.GetDouble();
			if (t == typeof(double)) return e.GetDouble();
			if (t == typeof(ulong)) return e.GetUInt64();
			if (t.IsEnum) return Enum.ToObject(t, e.GetInt64());
			if (t.IsPrimitive) return Convert.ChangeType(e.GetInt64(), t);
			var et = ElementType(t);
			if (et == null) return ReadObject(e, t, old);
			var list = new List<object>();
			if (e.ValueKind == JsonValueKind.Array) foreach (var item in e.EnumerateArray()) list.Add(ReadValue(item, et, null));
			IList result = t.IsArray ? (IList)Array.CreateInstance(et, list.Count) : (IList)Activator.CreateInstance(t);
			for (int i = 0; i < list.Count; i++) {
				if (t.IsArray) result[i] = list[i];
				else result.Add(list[i]);
			}
			return result;
		}
	}
}
