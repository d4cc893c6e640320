/*
 * Holds one controller's input setup: axis names, a list of action keys and a four-key DPad. Each
 * Key resolves its name to a KeyCode once, when it is set, and DPad.GetDirection polls those
 * KeyCodes on every call to build a direction vector.
 */
using UnityEngine;
using System;

public struct JoyStickConfig
{
	public string horizontal;

	public string vertical;

	public Key[] action;

	public DPad dpad;

	public string[] ActionByNames{
		set{
			action = new Key[value.Length];
			for(int i=0; i<value.Length; i++)
			{
				// Set is called on the array element itself, so the struct stored in the array is
				// updated in place.
				action[i].Set(value[i]);
			}
		}
	}

	public struct Key
	{
		public string name;
		public KeyCode code;

		public Key(string keyName)
		{
			this.name = null;
			this.code = 0;

			Set(keyName);
		}
		public void Set(string keyName)
		{
			name = keyName;
			try
			{
				code = (KeyCode)Enum.Parse(typeof(KeyCode), keyName, true);
			}
			catch(ArgumentException)
			{
				code = 0;
			}
		}
	}

	public struct DPad
	{
		public Key up;
		public Key down;
		public Key left;
		public Key right;

		public void GetDirection(ref Vector2 direction)
		{
			// Opposite keys cancel: holding left and right together gives x = 0, and right alone
			// gives 1.
			direction.x = (Input.GetKey(left.code) ? -1 : 0) + (Input.GetKey(right.code) ? 1 : 0);
			direction.y = (Input.GetKey(down.code) ? -1 : 0) + (Input.GetKey(up.code) ? 1 : 0);
		}

		public static DPad Create()
		{
			DPad result = new DPad();

			result.up = new Key(string.Empty);
			result.down = new Key(string.Empty);
			result.left = new Key(string.Empty);
			result.right = new Key(string.Empty);

			return result;
		}
	}
}
