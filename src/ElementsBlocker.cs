/*
 * Shows one numbered blocker overlay at a time on the scene canvas. Each prefab is loaded from
 * Resources on first use and cached in one of nine fields. ShowBlocker destroys any previous
 * overlay before instantiating the new one, and ClearBlockers removes the current one. When the
 * tutorial is not completed, Start loads all nine prefabs up front so later calls reuse the cache.
 */
using ru.cyvomex.tanks.datahelpers;

using UnityEngine;
using UnityEngine.UI;

public class ElementsBlocker : MonoBehaviour {
    /// <summary>
    /// Prefab cache, one field per blocker number 1 to 9, filled lazily by getInstanceBlockers.
    /// </summary>
    private GameObject _blocker1Prefab;
    private GameObject _blocker2Prefab;
    private GameObject _blocker3Prefab;
    private GameObject _blocker4Prefab;
    private GameObject _blocker5Prefab;
    private GameObject _blocker6Prefab;
    private GameObject _blocker7Prefab;
    private GameObject _blocker8Prefab;
    private GameObject _blocker9Prefab;
    /* Active blocker */
    private GameObject activeBlocker;

    /* Show blocker in canvas of active screen */
    public GameObject ShowBlocker(int blockerNumber) {
        /* Remove old Blockers */
        if (activeBlocker != null)
            Destroy(activeBlocker);
        // blockerNumber is expected to be 1 to 9; any other value makes getInstanceBlockers return
        // null, which is passed straight to Instantiate.
        activeBlocker = (GameObject) Instantiate(
            getInstanceBlockers(blockerNumber),
            Vector2.zero,
            Quaternion.identity
        );
        // Passing false keeps the prefab's local position, rotation and scale relative to the
        // canvas instead of preserving its world placement.
        activeBlocker.transform.SetParent(
            SceneController.Instance.Canvas.transform,
            false
        );

        return activeBlocker;
    }

    public void ClearBlockers() {
        // Unity's overloaded bool test treats a destroyed object as false; the field itself is not
        // cleared here.
        if (activeBlocker)
            Destroy(activeBlocker);
    }

    // Use this for initialization
    void Start() {
        if (!GameData.CheckTutorialCompleted()) {
            getInstanceBlockers(1);
            getInstanceBlockers(2);
            getInstanceBlockers(3);
            getInstanceBlockers(4);
            getInstanceBlockers(5);
            getInstanceBlockers(6);
            getInstanceBlockers(7);
            getInstanceBlockers(8);
            getInstanceBlockers(9);
        }
    }

    /// <summary>
    /// Maps a number to its prefab: for example, 3 loads "Prefabs/Blockers/Blocker3" into
    /// _blocker3Prefab on the first call and returns the cached object afterwards. If
    /// Resources.Load finds nothing, or the asset is not a GameObject, the field stays null and the
    /// load is retried on the next call.
    /// </summary>
    private GameObject getInstanceBlockers(int blockerNumber) {
        if (blockerNumber == 1) {
            if (_blocker1Prefab == null)
                _blocker1Prefab = Resources.Load("Prefabs/Blockers/Blocker1") as GameObject;
            return _blocker1Prefab;
        }
        if (blockerNumber == 2) {
            if (_blocker2Prefab == null)
                _blocker2Prefab = Resources.Load("Prefabs/Blockers/Blocker2") as GameObject;
            return _blocker2Prefab;
        }
        if (blockerNumber == 3) {
            if (_blocker3Prefab == null)
                _blocker3Prefab = Resources.Load("Prefabs/Blockers/Blocker3") as GameObject;
            return _blocker3Prefab;
        }
        if (blockerNumber == 4) {
            if (_blocker4Prefab == null)
                _blocker4Prefab = Resources.Load("Prefabs/Blockers/Blocker4") as GameObject;
            return _blocker4Prefab;
        }
        if (blockerNumber == 5) {
            if (_blocker5Prefab == null)
                _blocker5Prefab = Resources.Load("Prefabs/Blockers/Blocker5") as GameObject;
            return _blocker5Prefab;
        }
        if (blockerNumber == 6) {
            if (_blocker6Prefab == null)
                _blocker6Prefab = Resources.Load("Prefabs/Blockers/Blocker6") as GameObject;
            return _blocker6Prefab;
        }
        if (blockerNumber == 7) {
            if (_blocker7Prefab == null)
                _blocker7Prefab = Resources.Load("Prefabs/Blockers/Blocker7") as GameObject;
            return _blocker7Prefab;
        }
        if (blockerNumber == 8) {
            if (_blocker8Prefab == null)
                _blocker8Prefab = Resources.Load("Prefabs/Blockers/Blocker8") as GameObject;
            return _blocker8Prefab;
        }
        if (blockerNumber == 9) {
            if (_blocker9Prefab == null)
                _blocker9Prefab = Resources.Load("Prefabs/Blockers/Blocker9") as GameObject;
            return _blocker9Prefab;
        }

        return null;
    }
}
