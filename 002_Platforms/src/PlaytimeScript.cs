using UnityEngine;

public class PlaytimeScript : MonoBehaviour
{
    public float playCool;
    public bool IsFlatten;
}
