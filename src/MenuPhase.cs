/// <summary>
/// The menu MainMenu has open; Closed while a match runs.
/// </summary>
public enum MenuPhase
{
	Closed,
	MainMenu,
	AISelection,
	PauseMenu,
	PurchaseMenu,
	EndGameMenu,
	ColorSelection
}
