using System;
using UnityEngine.Events;

/// <summary>
/// Raised by a PCSettings row after each press; scene listeners apply the row's setting.
/// </summary>
[Serializable]
public class PCSettingsEvent : UnityEvent<PCSettings> {
}
