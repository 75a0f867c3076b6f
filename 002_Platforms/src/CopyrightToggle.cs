using UnityEngine;

public class CopyrightToggle : MonoBehaviour
{
    private void Awake()
    {
        // The initial state is set before the listener is added, so this assignment does not write
        // the setting back.
        GetComponent<UnityEngine.UI.Toggle>().isOn = Settings.GetBool("CopyrightMusic", true);
        GetComponent<UnityEngine.UI.Toggle>().onValueChanged.AddListener((bool val) => {
            Settings.SetBool("CopyrightMusic", val);
        });
    }
}
