/// <summary>
/// A zombie's attack hitbox: names the zombie that owns it, so the player's attack range can tell
/// which zombie is in reach.
/// </summary>
public interface IAttack
{
	CharacterBase Zombie { get; }
}
