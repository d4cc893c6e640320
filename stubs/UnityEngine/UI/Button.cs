// Plain stand-in for the Unity engine (UnityEngine.UI: Selectable, Button), written for this project's scripts; not Unity's code.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	[RequireComponent(typeof(RectTransform))]
	public class Selectable : UIBehaviour {
		public bool interactable = true;
	}

	// A left click on an active, interactable button invokes onClick.
	public class Button : Selectable, IPointerClickHandler {
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public virtual void OnPointerClick(PointerEventData eventData) {
			if (eventData.button == PointerEventData.InputButton.Left && isActiveAndEnabled && interactable) onClick.Invoke();
		}
	}
}
