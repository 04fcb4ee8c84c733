using UnityEngine;

/// <summary>
/// The user data of a PromoTextureStore task: which banner image, and the texture once downloaded.
/// </summary>
public class TaskModelPacket
{
    public BannerModel model;
    public BannerPromoTextures type;
    public Texture2D texture;
}
