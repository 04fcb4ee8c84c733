/// <summary>
/// Five dialog layouts, each named for where it sits or points.
/// </summary>
public enum DialogType
{
    RightTopArrow,
    CenterBottom,
    CenterBottomToRight,
    FooterLeft,
    LeftTopArrow
}
