/*
 * Bends the mesh it sits on with the NULL glitch: each tick twists the vertices about the mesh's up axis,
 * more the higher they are, by the manager's Result, always from the vertices it first saw, so a Result
 * of 0 gives the mesh back as it was.
 */
using UnityEngine;

namespace PitStop
{
    public class NullRotation : MonoCache
    {
        public NullRotationManager Manager;
        Mesh mesh;
        Vector3[] original;
        float last;

        public override void onTick()
        {
            float r = Manager.Result;
            if (r == last) return;
            last = r;
            if (mesh == null)
            {
                mesh = GetComponent<MeshFilter>().mesh;
                original = mesh.vertices;
            }
            Vector3[] v = new Vector3[original.Length];
            for (int i = 0; i < v.Length; i++)
                v[i] = Quaternion.AngleAxis(r * 30f * original[i].y, Vector3.up) * original[i];
            mesh.vertices = v;
        }
    }
}
