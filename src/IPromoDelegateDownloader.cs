using UnityEngine;

/// <summary>
/// Callbacks of PromoDownloader: a downloaded response, an error, or a Resources asset.
/// </summary>
public interface IPromoDelegateDownloader
{
    void HandleLoadData(WWW www);

    void HandleFailed(string error);

    void HandleLoadDataFile(object content);
}
