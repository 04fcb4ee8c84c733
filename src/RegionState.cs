/// <summary>
/// Three visibility stages of a region: hidden, group shown, elements shown.
/// </summary>
public enum RegionState
{
    Hidden,
    GroupVisible,
    ElementsVisible
}
