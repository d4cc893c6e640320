// Plain stand-in for the Unity engine (UnityEngine.Serialization.FormerlySerializedAsAttribute), written for this project's scripts; not Unity's code.
using System;

namespace UnityEngine.Serialization {
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
	public class FormerlySerializedAsAttribute : Attribute {
		public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }

		public string oldName { get; }
	}
}
