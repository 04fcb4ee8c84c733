/// <summary>
/// The promo carousel's ScrollRectSnap, sized by the number of banners and moved by its arrows.
/// </summary>
public class PromoScrollRectSnap : ScrollRectSnap
{
    public void UpdateCountScreens(int count)
    {
        screens = count;
    }

    public void MoveRight()
    {
        NextPage();
    }

    public void MoveLeft()
    {
        PrevPage();
    }
}
