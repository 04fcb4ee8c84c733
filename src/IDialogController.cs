/// <summary>
/// Marks a Canvas child as a dialog; SceneController sends the back key to the last one.
/// </summary>
public interface IDialogController : IHardBtnBack
{
}
