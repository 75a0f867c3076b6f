/// <summary>
/// Joystick axis choices and placement modes, each pinned to fixed integer values.
/// </summary>
public enum AxisOptions
{
    Both = 0,
    Horizontal = 1,
    Vertical = 2
}

public enum JoystickType
{
    Fixed = 0,
    Floating = 1,
    Dynamic = 2
}
