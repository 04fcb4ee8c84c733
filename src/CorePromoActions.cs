/// <summary>
/// One value for each call IPromoController offers: Start, Stop, Hide, Trigger, Show.
/// </summary>
public enum CorePromoActions
{
    Start,
    Stop,
    Hide,
    Trigger,
    Show
}
