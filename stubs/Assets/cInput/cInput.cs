// Stand-in for the cInput asset: named actions bound to keys (KeyCode names such as "Q",
// "Alpha1", "Space", "Mouse0"), read through the engine's Input. A scan (ChangeKey with an input
// number) binds the next key pressed; it is checked once a frame, whenever cInput is read.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class cInput
{
	private class Binding
	{
		public KeyCode primary;
		public KeyCode secondary;
	}

	private static readonly Dictionary<string, Binding> s_Bindings = new Dictionary<string, Binding>();
	private static readonly List<KeyCode> s_Modifiers = new List<KeyCode>();
	private static readonly KeyCode[] s_AllKeys = (KeyCode[])Enum.GetValues(typeof(KeyCode));

	private static bool s_Scanning;
	private static string s_ScanAction;
	private static int s_ScanInput;
	private static bool s_ScanMouseButtons;
	private static int s_ScanFrame = -1;

	// cInput's own saving of the bindings; the stand-in never saves them.
	public static bool usePlayerPrefs { get; set; } = true;

	/// <summary>
	/// True while a scan waits for a key; set it false to cancel the scan.
	/// </summary>
	public static bool scanning
	{
		get
		{
			Scan();
			return s_Scanning;
		}
		set
		{
			s_Scanning = value;
			if (!value)
			{
				s_ScanAction = null;
			}
		}
	}

	/// <summary>
	/// Clears every binding, modifier and scan.
	/// </summary>
	public static void Init()
	{
		s_Bindings.Clear();
		s_Modifiers.Clear();
		s_Scanning = false;
		s_ScanAction = null;
		s_ScanFrame = -1;
	}

	public static void AddModifier(KeyCode modifierKey)
	{
		if (!s_Modifiers.Contains(modifierKey))
		{
			s_Modifiers.Add(modifierKey);
		}
	}

	/// <summary>
	/// Registers the action with its default keys.
	/// </summary>
	public static void SetKey(string action, string primary, string secondary = null)
	{
		s_Bindings[action] = new Binding { primary = ToKeyCode(primary), secondary = ToKeyCode(secondary) };
	}

	/// <summary>
	/// Binds the action to the key named primary; null or an unknown name leaves it unbound.
	/// </summary>
	public static void ChangeKey(string action, string primary)
	{
		GetBinding(action).primary = ToKeyCode(primary);
	}

	/// <summary>
	/// Starts a scan: the next key pressed becomes the action's primary (input 1) or secondary
	/// (input 2) key. Mouse buttons count only with mouseButtons.
	/// </summary>
	public static void ChangeKey(string action, int input, bool mouseAxes, bool mouseButtons)
	{
		GetBinding(action);
		s_Scanning = true;
		s_ScanAction = action;
		s_ScanInput = input;
		s_ScanMouseButtons = mouseButtons;
		// The key that started the scan is not taken as its result.
		s_ScanFrame = Time.frameCount;
	}

	public static bool GetButton(string action)
	{
		Scan();
		return Check(action, Input.GetKey);
	}

	public static bool GetButtonDown(string action)
	{
		Scan();
		return Check(action, Input.GetKeyDown);
	}

	public static bool GetButtonUp(string action)
	{
		Scan();
		return Check(action, Input.GetKeyUp);
	}

	/// <summary>
	/// The name of the action's primary key; "None" when it is unbound.
	/// </summary>
	public static string GetText(string action)
	{
		Scan();
		Binding binding;
		if (!s_Bindings.TryGetValue(action, out binding))
		{
			return KeyCode.None.ToString();
		}
		return binding.primary.ToString();
	}

	private static Binding GetBinding(string action)
	{
		Binding binding;
		if (!s_Bindings.TryGetValue(action, out binding))
		{
			binding = new Binding();
			s_Bindings[action] = binding;
		}
		return binding;
	}

	private static KeyCode ToKeyCode(string keyName)
	{
		KeyCode key;
		if (string.IsNullOrEmpty(keyName) || !Enum.TryParse(keyName, true, out key) || !Enum.IsDefined(typeof(KeyCode), key))
		{
			return KeyCode.None;
		}
		return key;
	}

	private static bool Check(string action, Func<KeyCode, bool> isPressed)
	{
		Binding binding;
		if (!s_Bindings.TryGetValue(action, out binding))
		{
			return false;
		}
		return (binding.primary != KeyCode.None && isPressed(binding.primary))
			|| (binding.secondary != KeyCode.None && isPressed(binding.secondary));
	}

	// Looks for the scan's key once a frame, from the first read of cInput in that frame.
	private static void Scan()
	{
		if (!s_Scanning || s_ScanAction == null || Time.frameCount == s_ScanFrame)
		{
			return;
		}
		s_ScanFrame = Time.frameCount;
		foreach (KeyCode key in s_AllKeys)
		{
			if (key == KeyCode.None || (!s_ScanMouseButtons && key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6))
			{
				continue;
			}
			if (Input.GetKeyDown(key))
			{
				Binding binding = GetBinding(s_ScanAction);
				if (s_ScanInput == 2)
				{
					binding.secondary = key;
				}
				else
				{
					binding.primary = key;
				}
				s_Scanning = false;
				s_ScanAction = null;
				return;
			}
		}
	}
}
