/*
 * Only in single player with no NullManager or BirthdayBash instance: picks the touch poster, or
 * the PC poster when optimization is off. Otherwise the existing material stays. Removes itself
 * afterwards.
 */
using UnityEngine;

public class PosterScript : MonoBehaviour
{
    [SerializeField]
    private Material PC, Touch;

    void Start()
    {
        MeshRenderer Renderer = GetComponent<MeshRenderer>();

        if (!MultiplayerManager.isActive && NullManager.Instance == null && BirthdayBash.Instance == null)
        {
            if (InputManager.usingTouch)
                Renderer.material = Touch;
            else if (!Settings.GetBool("Optimize", GameOptimizer.OptimizationDefault))
                Renderer.material = PC;
        }

        Destroy(this);
    }
}
