/// <summary>
/// Receives the Android back key (Escape), routed by SceneController.
/// </summary>
public interface IHardBtnBack
{
    void onHardBtnBack();
}
