/// <summary>
/// The value is part of localization keys (dialog.confirm.N.text), so the order matters.
/// </summary>
public enum TipType
{
    Element,
    Combination,
    Groups
}
