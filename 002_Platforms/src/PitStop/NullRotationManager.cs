/*
 * Spreads NullRotation components over readable scene meshes, one renderer per frame, and gives
 * them one shared strength value through Result. Each frame Update drains the manual Intensity
 * and, while GlitchStart is set, runs a timed glitch wave. It also ticks every entry in
 * MonoCache.allUpdate. Result reads whichever of the two sources is active, and each added
 * component gets this manager as its Manager.
 */
using System.Collections;
using System.Collections.Generic;
using Godlike;
using Unity.AI.Navigation;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UI;
using PitStop;

namespace PitStop
{
    public class NullRotationManager : MonoBehaviour
    {
        MeshRenderer[] Renderers;
        [SerializeField]
        Shader[] NullGlitchShaders;

        public float Multiplier = 0.25f;

        public float NegativeVal = 1f;
        public float Intensity;

        /// <summary>
        /// While GlitchStart is set this is the oscillating GlitchIntensity. Otherwise it is the
        /// decaying Intensity scaled down, e.g. Intensity 2 × Multiplier 0.25 × NegativeVal 1 gives
        /// 0.5.
        /// </summary>
        public float Result
        {
            get
            {
                if (GlitchStart)
                    return GlitchIntensity;
                else
                    return Intensity * Multiplier * NegativeVal;
            }
        }


        void Start()
        {
            // The component pass runs only when the Optimize setting is off. With it on, this
            // manager adds no NullRotation components.
            if (!Settings.GetBool("Optimize", GameOptimizer.OptimizationDefault))
                StartCoroutine(Add());
        }

        /// <summary>
        /// Walks every MeshRenderer found when the coroutine starts and yields one frame per
        /// renderer that passes the null check, so the work is spread out. Renderers destroyed
        /// before their turn are skipped without costing a frame.
        /// </summary>
        IEnumerator Add()
        {
            Renderers = FindObjectsOfType<MeshRenderer>();

            for (int i = 0; i < Renderers.Length; i++)
            {
                MeshRenderer a = Renderers[i];

                if (a == null)
                    continue;

                // Only renderers with a readable mesh get a component, because a non-readable mesh
                // can't have its vertices read or written from script.
                if (a.GetComponent<MeshFilter>() && a.GetComponent<MeshFilter>().mesh && a.GetComponent<MeshFilter>().mesh.isReadable)
                {
                    if (a.tag == "OutsideWall" && a.GetComponent<MeshCollider>()) // Quick Disable Collider
                        a.GetComponent<MeshCollider>().enabled = false;

                    NullRotation nulrot = a.AddComponent<NullRotation>();
                    nulrot.Manager = this;
                    // seeing as unity doesn't call update if the object is not visible to the camera we just disable the script if the renderer is invisible too
                    nulrot.enabled = a.isVisible;
                }

                yield return null;
            }

            yield break;
        }
        [Header("Glitch Start")]
        public bool GlitchStart;
        /// <summary>
        /// Seconds of unscaled time since the glitch began. Nothing in this class resets it, so
        /// once it passes 3.25 a later GlitchStart ends on the next frame.
        /// </summary>
        float Glitch;
        float GlitchIntensity;
        /// <summary>
        /// B is the phase of the glitch wave: 0 rises to the positive peak, 1 falls to zero, 2
        /// falls to the negative peak and 3 rises back to zero.
        /// </summary>
        int B;

        /// <summary>
        /// These start at 1 and 0.005 and keep those values until Glitch reaches 0.3.
        /// </summary>
        float GlitchMultiplier = 1f;
        float GlitchTimer = 0.005f;
        // Update is called once per frame
        void Update()
        {
            if (Intensity > 0)
            {
                // Intensity drains by one unit per scaled second and stops at zero.
                Intensity -= Time.deltaTime;
                if (Intensity < 0)
                {
                    Intensity = 0;
                }
            }
            if (GlitchStart)
            {
                if (Glitch <= 3.25f)
                {
                    // Unscaled time keeps the glitch timeline running while timeScale is 0.
                    Glitch += Time.unscaledDeltaTime;

                    // From 0.3 s to 0.918 s the multiplier ramps from 1 to about 2 and the timer
                    // from 0.05 to about 0.1, meeting the fixed 2 and 0.1 of the next band. After
                    // 1.9 s the last values, 3 and 0.1, stay in place.
                    if (Glitch >= 0.3f && Glitch < 0.918f)
                    {
                        GlitchMultiplier = 1f + ((Glitch - 0.3f) * 1.618123f);
                        GlitchTimer = 0.05f + (Glitch - 0.3f) * 0.08090615f;
                    }
                    else if (Glitch >= 0.918f && Glitch < 1.2f)
                    {
                        GlitchMultiplier = 2f;
                        GlitchTimer = 0.1f;
                    }
                    else if (Glitch >= 1.2f && Glitch < 1.6f)
                    {
                        GlitchMultiplier = 2.5f;
                    }
                    else if (Glitch >= 1.6f && Glitch < 1.9f)
                    {
                        GlitchMultiplier = 3f;
                    }

                        if (B == 0)
                    {
                        GlitchIntensity += Time.unscaledDeltaTime * GlitchMultiplier;

                        // The peak is GlitchTimer times one plus a fifth of the multiplier. With
                        // multiplier 2 and timer 0.1 the peak is 0.14, reached in 0.07 s at 2
                        // units per second.
                        if (GlitchIntensity >= GlitchTimer * (1f + Mathf.Clamp(GlitchMultiplier * 0.2f, 0f, 10f)))
                        {
                            B = 1;
                        }
                    }
                    else if (B == 1)
                    {
                        GlitchIntensity -= Time.unscaledDeltaTime * GlitchMultiplier;
                        if (GlitchIntensity <= 0)
                        {
                            // The negative half of the wave is added only once GlitchTimer has
                            // reached 0.1, which happens from about 0.92 s on. Before that the
                            // wave stays at or above zero.
                            if (GlitchTimer >= 0.1f)
                            {
                                B = 2;
                            }
                            else
                            {
                                B = 0;
                            }
                        }
                    }
                    else if (B == 2)
                    {
                        GlitchIntensity -= Time.unscaledDeltaTime * GlitchMultiplier;
                        if (GlitchIntensity <= GlitchTimer * (1f + Mathf.Clamp(GlitchMultiplier * 0.2f, 0f, 10f)) * -1)
                        {
                            B = 3;
                        }
                    }
                    else if (B == 3)
                    {
                        GlitchIntensity += Time.unscaledDeltaTime * GlitchMultiplier;
                        if (GlitchIntensity >= 0)
                        {
                            B = 0;
                        }
                    }
                }
                else
                {
                    // Past 3.25 s the glitch ends and Result falls back to the Intensity formula.
                    GlitchStart = false;
                    NullManager.Instance.gc.warning.color = Color.red;
                }
            }
            // Every object in MonoCache.allUpdate is ticked from this one Update, so their Tick
            // calls depend on this component's Update running.
            for (int i = 0; i < MonoCache.allUpdate.Count; i++)
            {
                MonoCache.allUpdate[i].Tick();
            }
        }

        float G(float B)
        {
            if (B < 0.1f)
                return B;
            else
                return 0.1f - (B - 0.1f);
        }
    }
}
