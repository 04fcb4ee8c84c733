/*
 * Makes sure each banner's textures exist and hands them out as sprites. Internet banners are
 * downloaded and saved as files under the internet resources folder, while file banners are only
 * checked against Unity Resources. Work runs through a TaskManager one task at a time. A download
 * task starts a WWW load; the downloader callback then marks it done and queues a save task, and
 * the save marks the model ready for that texture type. The queue moves only when Update runs a
 * tick.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class PromoTextureStore : IPromoDelegateDownloader, IPromoStoreDelegate
{

    /// <summary>
    /// Tasks sort ascending, so waiting downloads (10) run before waiting saves (20).
    /// </summary>
    public const int PRIORITY_DOWNLOAD = 10;
    public const int PRIORITY_SAVE = 20;

    private PromoJBController m_behaviour;
    private PromoDownloader m_downloader;
    private TaskManager m_task_manager;

    public PromoTextureStore(PromoJBController behaviour)
    {
        m_behaviour = behaviour;
        SetupDownloader();
    }

    private void SetupDownloader()
    {
        m_downloader = new PromoDownloader(this);
        // Starts in Work so the first tick can look for tasks; an empty queue drops it to Idle
        // until AddTask switches it back.
        m_task_manager = new TaskManager(2);
        m_task_manager.Work();
    }

    public IEnumerator Update()
    {
        yield return m_behaviour.StartCoroutine(m_task_manager.Tick());
    }

    private void AddTaskDownloadTextureByModel(BannerModel model, BannerPromoTextures type, int priority = PRIORITY_DOWNLOAD)
    {
        Task task = new Task(WorkerDownloaderModel, priority);
        task.SetUserData(new TaskModelPacket { model = model, type = type });
        Debug.Log("[Promo texture store] Add task on download texture " + model.GetURLImage());
        m_task_manager.AddTask(task);
    }

    private void AddTaskSaveTextureByModel(BannerModel model, BannerPromoTextures type, Texture2D tex, int priority = PRIORITY_SAVE)
    {
        Task task = new Task(WorkerSaveTextureModel, priority);
        task.SetUserData(new TaskModelPacket { model = model, type = type, texture = tex });
        Debug.Log("[Promo texture store] Add task on save texture " + model.GetURLImageForDownload(type));
        m_task_manager.AddTask(task);
    }

    /// <summary>
    /// Only starts the load. The task stays in Proccess until HandleLoadData or HandleFailed marks
    /// it, and later tasks wait until then.
    /// </summary>
    private void WorkerDownloaderModel(Task task)
    {
        TaskModelPacket packet = (TaskModelPacket)task.GetUserData();
        BannerModel model = packet.model;
        BannerPromoTextures type = packet.type;

        Debug.Log("[Promo texture store] Start worker download texture by model " + model.GetURLImageForDownload(type));

        string url = model.GetURLImageForDownload(type);
        m_behaviour.StartCoroutine(m_downloader.Load(url));
    }

    private void WorkerSaveTextureModel(Task task)
    {
        TaskModelPacket packet = (TaskModelPacket)task.GetUserData();
        BannerModel model = packet.model;
        BannerPromoTextures type = packet.type;
        Texture2D tex = packet.texture;

        Debug.Log("[Promo texture store] Start worker save texture by model " + model.GetURLImageForDownload(type));
        // The task succeeds even when saving fails, so the queue moves on; only the model stays
        // not ready for this type.
        if (SaveTextureToFile(tex, model, type))
        {
            model.Ready(type);
        }
        task.Success();
    }

    public void LoadTextureByModel(BannerModel model, BannerPromoTextures type, int priority = PRIORITY_DOWNLOAD)
    {
        if (!HasContainsTexture(model, type))
        {
            AddTaskDownloadTextureByModel(model, type, priority);
        }
        else
        {
            model.Ready(type);
        }
    }

    public bool HasContainsTexture(BannerModel model, BannerPromoTextures type)
    {
        string path = PreparePathForTexture(model, type);
        if (model.GetSource() == PromoStoreSource.Internet)
        {
            return PromoSavedTexture.HasTextureByPath(path);
        }
        else
        {
            return PromoSavedTexture.HasLocalTextureByPath(path);
        }
    }

    /// <summary>
    /// File banners get true without writing anything, since their images live in Resources. An
    /// internet path rejected by PreparePathForTexture gives false.
    /// </summary>
    public bool SaveTextureToFile(Texture2D tex, BannerModel model, BannerPromoTextures type)
    {
        if (model.GetSource() == PromoStoreSource.Internet)
        {
            string path = PreparePathForTexture(model, type);
            if (path == null)
            {
                return false;
            }
            return PromoSavedTexture.SaveTextureToFile(tex, path);
        }
        return true;
    }

    /// <summary>
    /// Compares full paths with a trailing separator added to the root, so folder /data/promo
    /// accepts /data/promo/a.png but not /data/promo2/a.png. An empty folder means the current
    /// directory, and the ordinal comparison is case-sensitive.
    /// </summary>
    private static bool IsInsideFolder(string folder, string path)
    {
        string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return Path.GetFullPath(path).StartsWith(root, System.StringComparison.Ordinal);
    }

    /// <summary>
    /// For internet banners, the path is replaced by null when the texture name leads outside the
    /// folder. For example, folder /data/promo with name ../x.png resolves to /data/x.png. A rooted
    /// name is also rejected, since Path.Combine then returns the name itself.
    /// </summary>
    private string PreparePathForTexture(BannerModel model, BannerPromoTextures type)
    {
        string name = model.GetTextureName(type);
        if (model.GetSource() == PromoStoreSource.Internet)
        {
            string folder = CorePromo.GetPathInternetResources();
            string path = Path.Combine(folder, name);
            return IsInsideFolder(folder, path) ? path : null;
        }
        else
        {
            return Path.Combine(CorePromo.GetPathLocalResources(), name);
        }
    }

    /// <summary>
    /// No callback is made for an internet banner whose path was rejected or whose file fails to
    /// load. The sprite covers the whole texture and has a centered pivot.
    /// </summary>
    public void GetSpriteByModel(BannerModel model, BannerPromoTextures type, System.Action<Sprite> callback)
    {
        string path = PreparePathForTexture(model, type);
        if (model.GetSource() == PromoStoreSource.Internet)
        {
            if (path == null)
            {
                return;
            }
            m_behaviour.StartCoroutine(PromoSavedTexture.LoadTextureFromFile(path, texture => {

                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                callback(sprite);

            }));
        }
        else
        {
            m_behaviour.StartCoroutine(PromoSavedTexture.LoadLocalTextureFromFile(path, callback));
        }
    }

    public Sprite GetSyncSpriteByModel(BannerModel model, BannerPromoTextures type)
    {
        string path = PreparePathForTexture(model, type);
        if (model.GetSource() == PromoStoreSource.Internet)
        {
            return null;
        }
        else
        {
            return PromoSavedTexture.LoadSyncLocalTextureFromFile(path);
        }
    }

    /// <summary>
    /// Yields after each model and type pair, so n models and k types take n × k frames.
    /// </summary>
    private IEnumerator CheckBannerReadyCoroutine(List<BannerModel> list)
    {
        IEnumerable<BannerPromoTextures> textureTypes = EnumUtil.GetValues<BannerPromoTextures>();
        foreach (BannerModel model in list)
        {
            foreach (BannerPromoTextures type in textureTypes)
            {
                if (HasContainsTexture(model, type))
                {
                    model.Ready(type);
                }
                yield return null;
            }
        }
    }

    private void CheckBannerReady(List<BannerModel> list)
    {
        IEnumerable<BannerPromoTextures> textureTypes = EnumUtil.GetValues<BannerPromoTextures>();
        foreach (BannerModel model in list)
        {
            foreach (BannerPromoTextures type in textureTypes)
            {
                if (HasContainsTexture(model, type))
                {
                    model.Ready(type);
                }
            }
        }
    }

    /// <summary>
    /// Flags textures already on hand, then asks for every model's small texture.
    /// LoadTextureByModel checks again, so only missing textures get a download task.
    /// </summary>
    public void HandleListBanners(List<BannerModel> list, PromoStoreSource sender)
    {
        CheckBannerReady(list);
        foreach (BannerModel model in list)
        {
            LoadTextureByModel(model, BannerPromoTextures.Small, PRIORITY_DOWNLOAD);
        }
    }

    /// <summary>
    /// The current task is the download that led to this callback, since the manager runs one task
    /// at a time. Its packet tells which model and type the texture belongs to.
    /// </summary>
    public void HandleLoadData(WWW www)
    {
        Debug.Log("[Promo texture store] Load from WWW " + www.url);
        Task task = m_task_manager.GetCurrentTask();
        TaskModelPacket packet = (TaskModelPacket)task.GetUserData();
        task.Success();
        AddTaskSaveTextureByModel(packet.model, packet.type, www.texture, PRIORITY_SAVE);
    }

    public void HandleFailed(string error)
    {
        Task task = m_task_manager.GetCurrentTask();
        task.Fail();
        Debug.Log("[Promo] Error download texture " + error);
    }

    public void HandleLoadDataFile(object content)
    {
        Debug.Log("[Promo] Load From file");
    }
}
