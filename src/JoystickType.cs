/// <summary>
/// The kind of pad a ButtonMap belongs to; nothing reads a value of it.
/// </summary>
public enum JoystickType
{
}
