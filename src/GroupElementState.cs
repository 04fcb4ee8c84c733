/// <summary>
/// The Animator int "State" of a group icon, so the order of the values matters.
/// </summary>
public enum GroupElementState
{
    hidden,
    visibleNormal,
    visibleActive,
    resultElement
}
