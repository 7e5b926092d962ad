/// <summary>
/// Any GameObject that can take damage should implement this interface.
/// Damageable objects are typically Collectables e.g can't collect a sword unless Player has full health.
/// </summary>
public interface IDamageable
{
    /// <summary>
    /// Gets this gameobjects current health.
    /// </summary>
    int _pHealth { get; }

    /// <summary>
    /// Let the damageable object know what affect it should have when the given characters input enters its trigger.
    /// e.g when collecting item with Cost attribute e.g Fire Sword.
    /// </summary>
    /// <param name="damage">Amount by which health should be deducted if applicable.</param>
    /// <param name="attacker">Character describing who gets to decide what the given damage will == typically Player.</param>
    void TakeDamage(int damage, CharacterBase attacker);
}
