using UnityEngine;

namespace ru.cyvomex.tanks
{
    /// <summary>
    /// Callbacks of AssetBundleLoader: where and how to load, then progress, failure or the data.
    /// </summary>
    public interface ILoadContent
    {
        string GetUrlForLoading();

        int GetVersionContent();

        bool MayBeUsedCache();

        void HandleStartLoading();

        void HandleProgress(float progress);

        void HandleLoadData(WWW www);

        void HandleFailed(string error);
    }
}
