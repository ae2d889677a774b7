/// <summary>
/// The item a pickup carries and a bomber holds; Empty when a bomber holds none.
/// </summary>
public enum PickupType
{
	Empty,
	ProxBomb,
	SpeedBoost,
	Bullet
}
