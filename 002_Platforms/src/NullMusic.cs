using PitStop;
using UnityEngine;

public class NullMusic : MonoBehaviour
{
    public NullRotationManager SchoolRhythm;

    public void Drums(float duration) { }
}
