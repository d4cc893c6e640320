using System;
using UnityEngine.Events;

[Serializable]
public class TouchEvent : UnityEvent<TouchData> {
}
