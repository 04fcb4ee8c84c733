/*
 * Declares a component type with no fields, state or behaviour of its own.
 */
using UnityEngine;

public class TipsBlockerCtrl : MonoBehaviour {
    public TipsBlockerCtrl() {
    }
}
