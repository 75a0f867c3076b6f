/*
 * Keeps the cursor lock state in step with the input mode, using static state shared by every
 * instance. LockCursor and UnlockCursor set the shared locked flag, and Update reads that flag
 * each frame.
 */
using Platforms;
using UnityEngine;

public class CursorControllerScript : MonoBehaviour
{
    public GameControllerScript gc;

    private Vector2 mousePosition;

    private static Vector2 previousMouseLocation;

    public static int xPos;

    public static int yPos;

    public bool unlockCursorOfGame;
    private static bool unlockCursor;

    public static PlatPlayer platform;

    private void Awake()
    {
        gc = GetComponent<GameControllerScript>();
        platform = PlatTools.GetPlatformPlayer();
        // The static flag takes its value from whichever instance woke last.
        unlockCursor = unlockCursorOfGame;
    }

    private void Update()
    {

        if (!gc)
        {
            return;
        }
        if (!Application.isFocused)
        {
            return;
        }

        // LockCursor only confines the cursor. Update raises it to Locked every frame for mouse
        // play unless the unlock option is on, and for controller play whenever locked is set.
        if (!InputManager.usingTouch && !unlockCursor && locked)
        {
            Cursor.lockState = CursorLockMode.Locked;
        }
        else if (InputManager.isUsingController && locked)
        {
            Cursor.lockState = CursorLockMode.Locked;
        }
        else
        {
            // This branch is also reached when locked is false, which keeps the cursor visible.
            Cursor.visible = true;
        }
        
    }


    static bool locked;
    public static void LockCursor()
    {
        // On touch the locked flag is left unchanged.
        if (InputManager.usingTouch)
        {
            return;
        }
        Cursor.lockState = CursorLockMode.Confined;
        locked = true;
        if (!unlockCursor)
        {
            Cursor.visible = false;
        }
    }

    public static void UnlockCursor()
    {
        Cursor.lockState = CursorLockMode.None;
        locked = false;
        Cursor.visible = true;
    }
    public void LockMouseNonStatic()
    {
        LockCursor();
    }

    public void UnlockMouseNonStatic()
    {
        UnlockCursor();
    }
}
