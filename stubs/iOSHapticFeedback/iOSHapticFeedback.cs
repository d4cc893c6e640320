// Plain stand-in of the iOS haptic feedback plugin, written from its callers; not the plugin's code.

// Holds the user's haptics switch; this build has no haptic device to drive.
public class iOSHapticFeedback {
	static readonly iOSHapticFeedback instance = new iOSHapticFeedback();

	public static iOSHapticFeedback Instance {
		get { return instance; }
	}

	public bool useHaptic = true;
}
