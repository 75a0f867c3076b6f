/*
 * Scrolls every MeshRenderer's texture offset by 0.75 per second on both axes and, after Colorize,
 * gives each a random colour every 0.45 s. RevertEverything stops this and restores the colours
 * saved in Start and a zero offset.
 */
using UnityEngine;

public class RollBaller : MonoBehaviour
{
    Color[] savedColoredMaterials;
    bool activateColors;
    private void Start()
    {
        renderers = FindObjectsOfType<MeshRenderer>();
        savedColoredMaterials = new Color[renderers.Length];
        for(int i = 0;i < savedColoredMaterials.Length;i++)
        {
            var meshRenderer = renderers[i];
            savedColoredMaterials[i] = meshRenderer.material.color;
        }
    }

    private bool stop;
    private bool color;
    private float time;
    [HideInInspector]private MeshRenderer[] renderers;
    private void Update()
    {
        if(!stop)
        {
        time += Time.deltaTime;
        bool recolor = color && time >= 0.45f;
        if (recolor)
            time = 0f;
        // Renderers are found again on each frame, so ones created after Start also scroll, though
        // only those found in Start are restored.
        foreach(var item in FindObjectsOfType<MeshRenderer>())
        {
            item.material.mainTextureOffset += new Vector2(0.75f * Time.deltaTime, 0.75f * Time.deltaTime);
            if (recolor)
            {
                item.material.color = Random.ColorHSV();
            }
        }
        }
    }
    public void RevertEverything()
    {
        stop = true;
        for(int i = 0;i < savedColoredMaterials.Length;i++)
        {
            var meshRenderer = renderers[i];
            meshRenderer.material.color = savedColoredMaterials[i];
            meshRenderer.material.mainTextureOffset = new Vector2(0f,0f);
        }
    }
    public void Colorize() => color = true;
}
