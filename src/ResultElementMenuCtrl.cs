/*
 * A component whose Awake does nothing; it holds no state.
 */
using ru.cyvomex.tanks;
using UnityEngine;
using UnityEngine.UI;

public class ResultElementMenuCtrl : MonoBehaviour
{
    private void Awake()
    {
    }
}
