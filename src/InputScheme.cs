/// <summary>
/// How the player plays: the console's pad, another pad, or the keyboard.
/// </summary>
public enum InputScheme
{
	OUYAStyle,
	Xbox360Style,
	KeyboardStyle
}
