/// <summary>
/// Something the player's centre ray can highlight and interact with (InteractionsController).
/// </summary>
public interface IInteractable
{
    void IsBeingHighlighted(bool hoveredOver);
    void OnInteract();
}
