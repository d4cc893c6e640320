using UnityEngine.EventSystems;

namespace Platform
{
	/// <summary>
	/// Turns the buttons of each cursor that has a controller into pointer events, with the
	/// cursor id as the pointer id.
	/// </summary>
	public abstract class CursorInputModule : BaseInputModule
	{
		protected abstract CursorInput[] GetInputModules();

		public override void Process()
		{
			foreach (CursorInput cursor in GetInputModules())
			{
				if (!cursor.HasController())
					continue;
				PointerEventData data = new PointerEventData(eventSystem) { pointerId = cursor.cursorId };
				if (cursor.GetMouseButtonDown(0))
					ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.pointerDownHandler);
				if (cursor.GetMouseButtonUp(0))
					ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.pointerUpHandler);
			}
		}
	}
}
