/*
 * Scrolls the water texture, raises this object toward y = -20 while the linked event timer runs,
 * then lowers it to -23 and deactivates it once the timer reaches zero. Each frame it compares the
 * fog script's underwater flag with the previous frame's value and, on a change, switches the
 * audio clip and the renderer reference. StartEvent reactivates the object, and enabling it starts
 * audio playback.
 */
using UnityEngine;

public class FloodScript : MonoBehaviour
{
    [SerializeField] private RandomEvent events;
    public bool started;
    AudioSource audioDevice;
    [SerializeField] AudioClip Normal;
    [SerializeField] AudioClip Underwater;
    MeshRenderer meshRenderer;
    [SerializeField] MeshRenderer current;
    [SerializeField] MeshRenderer under;
    bool _LastUnderwaterDetected;
    void Awake()
    {
        meshRenderer = GetComponent<MeshRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // Offsets the texture diagonally by 0.2 per second on whichever renderer meshRenderer
        // currently refers to.
        meshRenderer.material.mainTextureOffset += new Vector2(0.2f * Time.deltaTime, 0.2f * Time.deltaTime);

        // At 0.9 units per second, a start at -23 reaches -20 in about 3.3 seconds, and the next
        // branch then pins it at exactly -20.
        if (events.eventEndTimer > 0 & transform.position.y < -20)
        {
            transform.position += new Vector3(0, 0.9f * Time.deltaTime, 0);
        }
        else if (events.eventEndTimer > 0)
        {
            transform.position = new Vector3(transform.position.x, -20, transform.position.z);
        }
        if (events.eventEndTimer <= 0 & transform.position.y > -23)
        {
            transform.position += new Vector3(0, -0.9f * Time.deltaTime, 0);
        }
        else if (events.eventEndTimer <= 0)
        {
            // Deactivating stops further Updates and runs OnDisable, which stops the audio.
            gameObject.SetActive(false);
            transform.position = new Vector3(transform.position.x, -23, transform.position.z);
        }
        // This acts only when the flag changes. audioDevice stays null until OnEnable has run.
        if (events.fogScript.FloodFog != _LastUnderwaterDetected && audioDevice != null)
        {
            if (events.fogScript.FloodFog)
            {
                audioDevice.clip = Underwater;
                audioDevice.Play();
                meshRenderer = under;
            }
            else
            {
                audioDevice.clip = Normal;
                audioDevice.Play();
                meshRenderer = current;
            }
        }
        _LastUnderwaterDetected = events.fogScript.FloodFog;
    }
    public void StartEvent()
    {
        gameObject.SetActive(true);
    }
    void OnEnable()
    {
        started = true;
        audioDevice = GetComponent<AudioSource>();
        audioDevice.Play();
    }
    void OnDisable()
    {
        started = false;
        audioDevice.Stop();
    }
}
