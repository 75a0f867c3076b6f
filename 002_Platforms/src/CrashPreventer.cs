/*
 * Declares an empty MonoBehaviour that can be added to a GameObject.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CrashPreventer : MonoBehaviour
{
}
