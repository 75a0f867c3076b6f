/*
 * A cloud particle effect with a collider. It lasts a random 50–60 seconds, then enters a 5-second
 * removal phase in which the collider is disabled once 3 or fewer seconds remain, and the object
 * is destroyed at zero. While enabled, it follows the 1.4Shaders setting to switch the particle
 * material between two shaders. In multiplayer, each destruction decrements the controller's
 * Clouds count.
 */
using UnityEngine;

public class Clouds : MonoBehaviour
{
    public ParticleSystem Particles;
    public ParticleSystemRenderer ParticleShader;
    public Collider tcollider;

    public float Duration;
    bool NeedsToBeDestroyed;
    public float DestroyDuration;

    [Header("Shaders")]
    public Shader DiffuseShader;
    public Shader StandardShader;

    void Start()
    {
        DestroyDuration = 5;
        Duration = Random.Range(50f, 60f);
        var ma = Particles.main;
        ma.duration = (float)Duration;
        Particles.Play();
    }
    void OnEnable()
    {
        Settings.OnSettingChanged += OnValChange;
        // Applies the current setting immediately so the shader is correct before any change event
        // arrives.
        OnValChange("1.4Shaders", Settings.GetBool("1.4Shaders", false));
    }

    void OnDisable()
    {
        Settings.OnSettingChanged -= OnValChange;
    }

    void OnValChange(string name, object val)
    {
        if (name == "1.4Shaders")
        {
            bool use1_4 = (bool)val;
            // sharedMaterial is the material asset itself, so every renderer using it gets the new
            // shader.
            ParticleShader.sharedMaterial.shader = use1_4 ? DiffuseShader : StandardShader;
        }
    }
    /// <summary>
    /// Without Immediate, this only ends the lifetime, so the cloud still goes through the 5-second
    /// removal phase in Update.
    /// </summary>
    public void ForceDestroy(bool Immediate)
    {
        Duration = 0;
        if (Immediate)
        {
            Destroy(gameObject);
            if (MultiplayerManager.isActive)
            {
                MultiplayerManager.instance.gc.Clouds--;
            }
        }
    }
    public void ExcludeCollision(Collider Objec)
    {
        Physics.IgnoreCollision(Objec, tcollider);
    }
    void Update()
    {
        if (Duration > 0)
        {
            Duration -= Time.deltaTime;
        }
        else if (!NeedsToBeDestroyed) { NeedsToBeDestroyed = true; }
        if (NeedsToBeDestroyed)
        {
            if (DestroyDuration > 0)
            {
                DestroyDuration -= Time.deltaTime;
                if (DestroyDuration <= 3)
                {
                    tcollider.enabled = false;
                }
            }
            else
            {
                Destroy(gameObject); if (MultiplayerManager.isActive)
                {
                    MultiplayerManager.instance.gc.Clouds--;
                }
            }
        }
    }
}
