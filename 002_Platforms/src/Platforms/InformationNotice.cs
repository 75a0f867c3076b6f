/*
 * Attaches a multi-line note, editable as a text area in the Inspector, to a GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Platforms
{
    public class InformationNotice : MonoBehaviour
    {
        [TextArea(1, 20)] public string information = "There's no editor information here.";
    }
}
