/// <summary>
/// The tutorial's steps, in the order RoundInfo steps through them.
/// </summary>
public enum TutorialPhase
{
	MoveAround,
	Explode,
	GrabShootBall,
	PickUpBomb,
	DropBomb,
	PickUpSpeedBoost,
	UseSpeedBoost,
	PickUpBlaster,
	UseBlaster,
	ScoreAgainstOpponent,
	End
}
