using UnityEngine;

/// <summary>
/// Base of ApplyTorqueController, which switches its own work off through isActiveAndEnabled;
/// nothing here is called.
/// </summary>
public class PooledDeactivatable : MonoBehaviour {
}
