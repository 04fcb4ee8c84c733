/*
 * Extension methods that hide or show a GameObject's UI by setting enabled on every Image on the
 * object and its children, without deactivating the GameObject; by default GetComponentsInChildren
 * skips inactive children.
 */
using UnityEngine;
using UnityEngine.UI;

public static class BaseBehavior
{
    public static void DisableElement(this GameObject go)
    {
        Image[] components = go.GetComponentsInChildren<Image>();
        foreach (Image item in components)
        {
            item.enabled = false;
        }
    }

    public static void EnableElement(this GameObject go)
    {
        Image[] components = go.GetComponentsInChildren<Image>();
        foreach (Image item in components)
        {
            item.enabled = true;
        }
    }
}
