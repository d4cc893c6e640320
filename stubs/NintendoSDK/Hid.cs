// Plain stand-in of the Nintendo Switch SDK's nn.hid controller enums, written for this project's Switch files; not the SDK's code.
using System;

namespace nn.hid {
	// Controller slots; Handheld is the console with both Joy-Cons attached.
	public enum ControllerId { No1, No2, No3, No4, No5, No6, No7, No8, Handheld }

	[Flags]
	public enum ControllerType { None = 0, JoyLeft = 1, JoyRight = 2 }

	public enum HandheldMode { Dual, Single, None }

	public enum JoyHoldType { Vertical, Horizontal }

	public enum GyroDriftMode { Loose, Standard, Tight }
}
