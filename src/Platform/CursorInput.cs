using UnityEngine;

namespace Platform
{
	/// <summary>
	/// A virtual mouse driven by a controller; its pointer id is cursorId.
	/// </summary>
	public abstract class CursorInput : MonoBehaviour
	{
		public abstract int cursorId { get; }

		protected virtual void Start()
		{
			Locator.Input.AddDevicesChangedListener(ControllersChanged);
		}

		void Update()
		{
			UpdateCursor();
		}

		public abstract bool HasController();
		protected abstract void ControllersChanged();
		protected abstract bool UpdateCursor();
		public abstract bool GetMouseButtonDown(int id);
		public abstract bool GetMouseButton(int id);
		public abstract bool GetMouseButtonUp(int id);
	}
}
