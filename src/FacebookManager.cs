using UnityEngine;

public class FacebookManager : MonoBehaviour
{
    private bool _connected;

    public bool connected
    {
        get
        {
            return _connected;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Read once at Start. Later login changes do not update connected.
        _connected = FB.IsLoggedIn;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
