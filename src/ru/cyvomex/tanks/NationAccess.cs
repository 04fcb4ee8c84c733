/*
 * Three access states a nation can have: Opened, NotPurchased, Closed.
 */
namespace ru.cyvomex.tanks
{
    public enum NationAccess
    {
        Opened,
        NotPurchased,
        Closed
    }
}
