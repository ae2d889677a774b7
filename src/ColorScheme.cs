/// <summary>
/// The players' colour pairs that MainMenu.Colorize applies and SceneManager restores.
/// </summary>
public enum ColorScheme
{
	CyanPink,
	RedGreen,
	TealOrange,
	YellowPurple,
	CyanRed,
	GreenBlue
}
