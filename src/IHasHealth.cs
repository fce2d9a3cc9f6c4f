/// <summary>
/// Something that takes damage or healing (the player and the mobs).
/// </summary>
public interface IHasHealth
{
    void ChangeHealth(float amount, bool isDamage = true);
}
