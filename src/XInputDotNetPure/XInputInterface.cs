/*
 * Gamepad enums; note that Pressed is zero and player indices start at zero.
 */
namespace XInputDotNetPure
{
	public enum ButtonState
	{
		Pressed = 0,
		Released = 1,
	}

	public enum GamePadDeadZone
	{
		Circular,
		IndependentAxes,
		None,
	}

	public enum PlayerIndex
	{
		One = 0,
		Two = 1,
		Three = 2,
		Four = 3,
	}
}
