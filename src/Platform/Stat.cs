/*
 * Base for named stat assets: Add applies the subclass's AddValue, submits when submitOnAdd is set
 * and returns the new total.
 */
using System;
using UnityEngine;

namespace Platform
{
	public abstract class Stat<T> : ScriptableObject, IStat<T> where T : IComparable
	{
		[SerializeField]
		string id;

		protected T value;

		protected abstract void AddValue(T value);

		public bool submitOnAdd;

		[Button("Reset")]
		public ButtonCallback reset;

		/// <summary>
		/// Starts each instance from default(T), which is 0 for numeric stats.
		/// </summary>
		public Stat ()
		{
			Reset ();
		}

		public string Id {get { return id; }}

		public T Value {get { return value; }}

		void OnValidate()
		{
			// make the id all caps, no spaces
			this.id = this.id.Trim().ToUpper().Replace(' ', '_');
		}

		public void Reset ()
		{
			value = default(T);
		}

		public T Add (T add)
		{
			AddValue (add);
			if (submitOnAdd) {
				Submit ();
			}
			return value;
		}

		public abstract void Submit ();
	}
}
