/*
 * Colours a UI Graphic from a gradient sampled along a timer that wraps around. The timer uses
 * unscaled time, so the colour keeps changing while the game is paused.
 */
using UnityEngine;
using UnityEngine.UI;

public class RainbowBackground : MonoBehaviour
{
    public Graphic target;
    public Gradient rainbow;
    private float time;

    private void Awake()
    {
        // If no target is assigned, the Graphic on this same object is used.
        if (!target)
        {
            target = GetComponent<Graphic>();
        }
    }
    private void Update()
    {
        time += Time.unscaledDeltaTime * 0.05f;
        // At 0.05 per second, one full pass through the gradient takes 20 seconds.
        if (time >= 1f) time = 0f;

        Color cor = rainbow.Evaluate(time);
        target.color = cor;
    }
}
