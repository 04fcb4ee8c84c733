using System.Collections;

/// <summary>
/// A banner controller driven by CorePromo; Update is run as a coroutine on every promo pass.
/// </summary>
public interface IPromoController
{
    void Start();

    void Stop();

    void Hide();

    void Show();

    void Trigger();

    IEnumerator Update();
}
