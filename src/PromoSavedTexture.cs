/*
 * Reads and writes promo banner images in two places: plain files on disk, loaded through WWW and
 * saved as PNG, and sprites under Unity Resources, addressed by the path without its extension.
 * The coroutine loaders hand their result to a callback instead of returning it. DetectErrorImage
 * screens out the 8x8 image that the log lines call a question mark, both before saving and before
 * a loaded texture is handed on.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections;
using Object = UnityEngine.Object;
internal class PromoSavedTexture
{
    public static bool HasTextureByPath(string path)
    {
        try
        {
            Debug.LogError("[Promo Saved Texture] HasTextureByPath: " + path);
            return File.Exists(path);
        }
        catch (System.Exception e)
        {
            Debug.LogError("[Promo Saved Texture] Error: " + e.Message);
            return false;
        }
    }

    /// <summary>
    /// Resources paths carry no extension, so "promo/banner.png" is looked up as "promo/banner".
    /// The sprite is loaded in full just to test that it exists.
    /// </summary>
    public static bool HasLocalTextureByPath(string path)
    {
        string nameFolder = Path.GetDirectoryName(path);
        string fileName = Path.GetFileNameWithoutExtension(path);
        Sprite promoSprite = Resources.Load<Sprite>(nameFolder + "/" + fileName);
        return promoSprite != null;
    }

    public static IEnumerator LoadLocalTextureFromFile(string path, Action<Sprite> callback)
    {
        string nameFolder = Path.GetDirectoryName(path);
        string fileName = Path.GetFileNameWithoutExtension(path);
        path = Path.Combine(nameFolder, fileName);

        Debug.Log("[Promo] Path for window LoadLocalTextureFromFile " + path);

        ResourceRequest request = Resources.LoadAsync<Sprite>(path);
        while (null != request && !request.isDone)
        {
            yield return null;
        }

        // The callback gets null when the asset is missing or is not a Sprite.
        callback(request.asset as Sprite);
    }

    public static Sprite LoadSyncLocalTextureFromFile(string path)
    {
        string nameFolder = Path.GetDirectoryName(path);
        string fileName = Path.GetFileNameWithoutExtension(path);
        path = Path.Combine(nameFolder, fileName);
        Debug.LogError("[Promo Saved Texture] LoadSyncLocalTextureFromFile: " + path);
        return Resources.Load<Sprite>(PromoHelper.FixSlashPath(path));
    }

    public static IEnumerator LoadTextureFromFile(string pathToImage, Action<Texture2D> callback)
    {
        Debug.LogError("[Promo Saved Texture] LoadTextureFromFile: file://" + pathToImage);
        WWW www = new WWW(@"file://" + pathToImage);
        yield return www;

        while (!www.isDone && string.IsNullOrEmpty(www.error))
        {
            Debug.Log("[Promo Saved Texture] LoadTextureFromFile failed " + www.error);
            yield return null;
        }


        // On an error the callback is never called, and the same holds when the loaded texture
        // matches DetectErrorImage.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("[Promo Saved Texture] LoadTextureFromFile failed " + www.error);
            www.Dispose();
            yield break;
        }
        else
        {
            // The texture is read before Dispose releases the request.
            Texture2D texture = www.texture;
            www.Dispose();
            if (!DetectErrorImage(texture))
            {
                callback(texture);
            }
            else
            {
                Debug.Log("[Promo Saved Texture] LoadTextureFromFile Detect req question mark");
            }
        }
    }
    public static bool SaveTextureToFile(Texture2D tex, string pathToImage)
    {
        try
        {
            if (DetectErrorImage(tex))
            {
                Debug.Log("[Promo Saved Texture] SaveTextureToFile Detect req question mark");
                return false;
            }

            var bytes = tex.EncodeToPNG();
            Debug.LogError("[Promo Saved Texture] SaveTextureToFile: " + pathToImage);
            FileInfo fileInfo = new FileInfo(pathToImage);
            // Creates any missing parent folders; Create does nothing when the folder already
            // exists.
            fileInfo.Directory.Create();

            Debug.Log("[Promo] Path for save texture " + pathToImage);
            File.WriteAllBytes(pathToImage, bytes);
            return true;
        }
        catch (Exception exp)
        {
            Debug.LogException(exp);
            return false;
        }
    }

    /// <summary>
    /// Unity's bool conversion of tex is false for null or destroyed textures, so those do not
    /// match. Only an unnamed 8x8 bilinear, clamped texture with aniso level 1 and zero mip bias
    /// matches.
    /// </summary>
    public static bool DetectErrorImage(Texture tex)
    {
        return tex && tex.name == string.Empty && tex.height == 8 && tex.width == 8 && tex.filterMode == FilterMode.Bilinear && tex.anisoLevel == 1 && tex.wrapMode == TextureWrapMode.Clamp && tex.mipMapBias == 0;
    }
}
