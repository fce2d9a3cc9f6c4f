/// <summary>
/// What interacting with an item does (ItemClass).
/// </summary>
public enum ItemInteractionType
{
    PICKUP
}
