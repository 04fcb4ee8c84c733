/// <summary>
/// Chooses between the small and the big banner kinds of IPromoDelegate.
/// </summary>
public enum PromoTypeController
{
    Small,
    Big
}
