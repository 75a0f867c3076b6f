/*
 * Shows an overlay and pauses time while the controller signal is lost, unless the player chose PC
 * controls through UsePC. When the signal returns, the overlay hides and the time scale is
 * restored from the TimeSpeed setting. In multiplayer, time is left alone.
 */
using UnityEngine;

public class LostConnectionDisplay : MonoBehaviour
{
    public GameObject Object;

    public GameControllerScript gc;

    /// <summary>
    /// False while the signal is lost, so recovery runs once per loss; because it starts false,
    /// recovery also runs on the first frame.
    /// </summary>
    private bool foundSignal = false;

    private bool usingPCControls = false;
    
    /// <summary>
    /// Recovery locks the cursor only once in this component's life; later recoveries leave it as
    /// it is.
    /// </summary>
    private bool playOnce;

    void Update()
    {
        if(InputManager.lostControllerSignal)
        {
            if(!usingPCControls)
            {
                foundSignal = false;
                Object.SetActive(true);
                if(!MultiplayerManager.isActive)
                    Time.timeScale = 0f;
                UnlockCursor();
            }
        }
        else
        {
            if(!foundSignal)
            {
                usingPCControls = false;
                foundSignal = true;
                Object.SetActive(false);
                if(!MultiplayerManager.isActive)
                    Time.timeScale = Settings.GetFloat("TimeSpeed", 1f);
                if (!playOnce)
                {
                    playOnce = true;
                    LockCursor();
                }
            }
        }
    }

    public void UsePC()
    {
        // Stays true until the signal returns, keeping the overlay hidden for the rest of this
        // loss.
        usingPCControls = true;
        Object.SetActive(false);
        if(!MultiplayerManager.isActive)
            Time.timeScale = Settings.GetFloat("TimeSpeed", 1f);
        LockCursor();
    }
    
    private void LockCursor()
    {
        gc.LockMouse();
    }

    private void UnlockCursor()
    {
        gc.lostConnection = true;
        gc.UnlockMouse();
    }
}
