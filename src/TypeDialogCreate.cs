/// <summary>
/// Which kind of dialog to create: Result or Tip.
/// </summary>
public enum TypeDialogCreate
{
    Result,
    Tip
}
