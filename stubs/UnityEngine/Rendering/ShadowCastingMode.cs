// Stand-in for Unity's UnityEngine.Rendering.ShadowCastingMode: here so that `using UnityEngine.Rendering;` resolves.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
