/*
 * Plain data holders: ControllerType groups axis indices for one controller, with triggers
 * defaulting to -1, and ButtonMap pairs a joystick type and button ID with an OuyaSDK key.
 */
using UnityEngine;

public class ControllerType
{
	public string name;
	public int leftAnalogH;
	public int leftAnalogV;
	public int rightAnalogH;
	public int rightAnalogV;
	public int triggers = -1;
	public int dpadH;
	public int dpadV;
}

public class ButtonMap
{
	public JoystickType type;
	public int ButtonID;
	public OuyaSDK.KeyEnum button;

	public ButtonMap(JoystickType type, int buttonID,  OuyaSDK.KeyEnum button)
	{
		this.type = type;
		this.ButtonID = buttonID;
		this.button = button;
	}
}
