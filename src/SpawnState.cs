/// <summary>
/// Spawning phases; WallController reacts to Wall and sets Collectables once the wall breaks.
/// </summary>
public enum SpawnState
{
	None,
	Collectables,
	Wall,
	Boss,
	
}
