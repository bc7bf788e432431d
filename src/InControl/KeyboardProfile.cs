/*
 * Keyboard profile for desktop platforms. The arrow keys drive the left stick axes, A and S map to
 * Action1 and Action2, and Escape maps to Menu.
 */
using UnityEngine;


namespace InControl
{
	// @cond nodoc
	public class KeyboardProfile : UnityInputDeviceProfile
	{
		public KeyboardProfile()
		{
			Name = "Keyboard";
			Meta = "";

			SupportedPlatforms = new[]
			{
				"Windows",
				"Mac",
				"Linux"
			};

			// Dead zones of 0 and 1 leave the full key-axis range usable.
			Sensitivity = 1.0f;
			LowerDeadZone = 0.0f;
			UpperDeadZone = 1.0f;

			// Two mappings target Action1, so either A or Return triggers it.
			AnalogMappings = new InputControlMapping[]
			{
				new InputControlMapping {
					Handle = "Arrow Keys X",
					Target = InputControlType.LeftStickX,
					Source = KeyCodeAxis(KeyCode.LeftArrow, KeyCode.RightArrow)
				},
				new InputControlMapping {
					Handle = "Arrow Keys Y",
					Target = InputControlType.LeftStickY,
					Source = KeyCodeAxis(KeyCode.DownArrow, KeyCode.UpArrow)
				},
				new InputControlMapping {
					Handle = "Add Button",
					Target = InputControlType.Action1,
					Source = KeyCodeButton( KeyCode.A )
				},
				new InputControlMapping {
					Handle = "Subtract Button",
					Target = InputControlType.Action2,
					Source = KeyCodeButton( KeyCode.S )
				},
				new InputControlMapping {
					Handle = "Pause Button",
					Target = InputControlType.Menu,
					Source = KeyCodeButton( KeyCode.Escape )
				},
				new InputControlMapping {
					Handle = "Confirm Button",
					Target = InputControlType.Action1,
					Source = KeyCodeButton( KeyCode.Return )
				}
			};
		}
	}
	// @endcond
}
