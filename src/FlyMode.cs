/// <summary>
/// Three projectile modes: bullet, arrow and magic.
/// </summary>
public enum FlyMode
{
	Bullet,
	Arrow,
	Magic
}
