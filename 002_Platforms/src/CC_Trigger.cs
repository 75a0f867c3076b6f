/*
 * Marks one spot the CloudyCopter can blow from. When the copter enters while seeking exactly this
 * position, the trigger claims it, turns on the wind unless the copter is flattened, and starts
 * the blow. While this trigger's blow lasts, it raises the wind's Y offset each frame. If the
 * copter leaves mid-blow, it halts and flees back to its spawn area.
 */
using UnityEngine;
using UnityEngine.Events;

public class CC_Trigger : MonoBehaviour
{
    private CloudyCopter cloudyCopter;
    public Wind WindManager;
    private float offset;

    void Awake()
    {
        cloudyCopter = FindObjectOfType<CloudyCopter>();
        if (MultiplayerManager.isActive)
        {
            gameObject.SetActive(false);
            return;
        }
    }
    void Update()
    {
        if (BirthdayBash.Instance != null)
        {
            gameObject.SetActive(false);
            return;
        }
        if (cloudyCopter != null && cloudyCopter.isBlowing && cloudyCopter.cc_Trigger == this)
        {
            // The offset grows 0.75 per second of scaled time, so 2 seconds of blowing gives 1.5;
            // it drops back to 0 on the first frame this trigger is not the active one.
            offset += Time.deltaTime * 0.75f;
            WindManager.SetYOffset(offset);
        }
        else
        {
            offset = 0f;
        }
    }
    void OnTriggerEnter(Collider other)
    {
        // The exact position match means only the trigger whose position equals the copter's
        // chosen area reacts, even if several overlap the copter.
        if (other.name == "Cloudy Copter" && cloudyCopter.findingAreaToBlow && cloudyCopter.area == transform.position)
        {
            cloudyCopter.cc_Trigger = this;
            if (!cloudyCopter.IsFlatten)
                WindManager.SetEnabled(true);
            cloudyCopter.Blow();
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.name == "Cloudy Copter" && cloudyCopter.isBlowing)
        {
            if (cloudyCopter.cc_Trigger == this)
            {
                cloudyCopter.Halt();
                cloudyCopter.FleeTo(cloudyCopter.spawnArea);
            }
        }
    }
}
