/*
 * Applies and reads the avatar's look, which is colors on five groups of mesh renderers plus one
 * active accessory. Set, Get and Get_Colors pass colors as hex strings in the fixed order arms,
 * torso, legs, body, hair. The accessory is an index where 0 means none and i means Accessories[i
 * - 1].
 */
using UnityEngine;

public class PlayerAvatarApplier : MonoBehaviour
{
    public MeshRenderer[] Arms;
    public MeshRenderer Torso;
    public MeshRenderer[] Legs;
    public MeshRenderer[] Body;
    public MeshRenderer[] Hair;
    public GameObject[] Accessories; //index 0 = no accessory, everything after is plus one

    public void Set(string arms, string torso, string legs, string body, string hair)
    {
        Color color;
        // Each part is parsed on its own, so an unparsable string leaves only that part's current
        // color unchanged.
        if(ColorUtility.TryParseHtmlString(arms, out color))
        {
            SetColor(color, Arms);
        }
        if (ColorUtility.TryParseHtmlString(torso, out color))
        {
            SetColor(color, Torso);
        }
        if (ColorUtility.TryParseHtmlString(legs, out color))
        {
            SetColor(color, Legs);
        }
        if (ColorUtility.TryParseHtmlString(body, out color))
        {
            SetColor(color, Body);
        }
        if (ColorUtility.TryParseHtmlString(hair, out color))
        {
            SetColor(color, Hair);
        }
    }

    public string[] Get()
    {
        var t = Get_Colors();
        var x = new string[t.Length];
        for (int i = 0; i < t.Length; i++)
        {
            x[i] = "#" + ColorUtility.ToHtmlStringRGB(t[i]);
        }
        return x;
    }

    public string[] GetFull()
    {
        var t = Get_Colors();
        var x = new string[t.Length+1];
        for (int i = 0; i < t.Length; i++)
        {
            x[i] = "#" + ColorUtility.ToHtmlStringRGB(t[i]);
        }
        x[t.Length] = GetAccessory().ToString();
        return x;
    }

    public int GetAccessory()
    {
        int r = 0;

        for (int i = 0; i < Accessories.Length; i++)
        {
            // There is no break, so if several accessories are active the last one's index wins.
            if (Accessories[i].activeSelf) { r = (i + 1); }
        }

        return r;
    }

    public Color[] Get_Colors()
    {
        // Only the first renderer of each array is read, so every array needs at least one
        // element, and the other renderers' colors are not consulted.
        return new Color[] { Arms[0].material.color, Torso.material.color, Legs[0].material.color, Body[0].material.color, Hair[0].material.color };
    }

    public void SetColor(Color color, MeshRenderer renderer)
    {
        SetColor(color, new MeshRenderer[] { renderer });
    }

    public void SetColor(Color color, MeshRenderer[] renderers)
    {
        // Alpha is forced to 1 so that a hex with alpha, such as #FF000080, still renders opaque.
        color.a = 1;
        foreach (var renderer in renderers)
        {
            renderer.material.color = color;
        }
    }

    public void SetAccessory(int i)
    {
        foreach (var accessory in Accessories)
        {
            accessory.SetActive(false);
        }
        // A valid i runs from 0 to Accessories.Length, and 0 leaves every accessory hidden.
        if(i > 0) { Accessories[i - 1].SetActive(true); }
    }
}
