/*
 * Builds the small and full element cards, the group badge and the unknown-element placeholder
 * from prefabs under Prefabs/Dialog/FullHD. Each method loads its prefab from Resources on every
 * call and instantiates it at the origin. It passes the data to the card's SetData before
 * reparenting. It attaches the card with worldPositionStays false only when a parent is given, and
 * otherwise leaves it at the scene root.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using ru.cyvomex.tanks;

public class FactoryEntity
{
    public static GameObject GetSmallGroupInfo(GroupElements group, Transform parent = null)
    {
        var prefab = Resources.Load("Prefabs/Dialog/FullHD/GroupSmallInfo");
        GameObject go = MonoBehaviour.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
        GroupSmallInfo controller = go.GetComponent<GroupSmallInfo>();
        controller.SetData(group);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    public static GameObject GetElementSmallInfo(Element element, Transform parent = null)
    {
        var prefab = Resources.Load("Prefabs/Dialog/FullHD/ElementSmallInfo");
        GameObject go = MonoBehaviour.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
        ElementSmallInfo controller = go.GetComponent<ElementSmallInfo>();
        controller.SetData(element);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    /// <summary>
    /// The placeholder needs no data, so it is only instantiated and parented.
    /// </summary>
    public static GameObject GetUnknownElement(Transform parent = null)
    {
        var prefab = Resources.Load("Prefabs/Dialog/FullHD/UnknownElement");
        GameObject go = MonoBehaviour.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    public static GameObject GetElementFullInfo(Element element, Transform parent = null)
    {
        var prefab = Resources.Load("Prefabs/Dialog/FullHD/ElementFullInfo");
        GameObject go = MonoBehaviour.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
        ElementFullInfo controller = go.GetComponent<ElementFullInfo>();
        controller.SetData(element);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    /// <summary>
    /// Must run as a coroutine: it waits for the asynchronous load, then builds the card like
    /// GetElementFullInfo. It returns no object, so the card can be reached only through parent,
    /// and with a null parent it stays at the root.
    /// </summary>
    public static IEnumerator GetElementFullInfoAsync(Element element, Transform parent = null)
    {
        var request = Resources.LoadAsync("Prefabs/Dialog/FullHD/ElementFullInfo");
        yield return request;
        GameObject go = MonoBehaviour.Instantiate(request.asset, Vector3.zero, Quaternion.identity) as GameObject;
        ElementFullInfo controller = go.GetComponent<ElementFullInfo>();
        controller.SetData(element);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
    }
}
