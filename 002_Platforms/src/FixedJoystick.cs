/// <summary>
/// Adds nothing of its own and uses the base Joystick unchanged.
/// </summary>
public class FixedJoystick : Joystick
{

}
