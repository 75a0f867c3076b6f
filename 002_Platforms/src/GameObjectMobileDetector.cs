using UnityEngine;

/// <summary>
/// Enables gameobject if player is using mobile. Attach this
/// to a empty container.
/// </summary>
public class GameObjectMobileDetector : MonoBehaviour {
    Transform[] items;
    bool enable;

    void Awake()
    {
        // Get the items of the container.

        items = new Transform[transform.childCount];

        int i = 0;

        foreach (Transform child in transform)
        {
            items[i] = child;
            i += 1;
        }

        // Update status at start

        if (InputManager.usingTouch && !enable)
        {
            EnableOrDisable(true);
        } else if (!InputManager.usingTouch && enable)
        {
            EnableOrDisable(false);
        }
    }

    void Update()
    {
        if (InputManager.usingTouch && !enable)
        {
            EnableOrDisable(true);
        } else if (!InputManager.usingTouch && enable)
        {
            EnableOrDisable(false);
        }
    }

    void EnableOrDisable(bool enabled)
    {
        this.enable = enabled;

        foreach (var item in items)
        {
            item.gameObject.SetActive(enabled);
        }
    }
}
