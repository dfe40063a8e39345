/// <summary>
/// The engine layers the game puts its objects on.
/// </summary>
public static class LayerConstants
{
	public const int PLAYER = 8;
	public const int ENEMY = 9;
}
