using UnityEngine;
using UnityEngine.UI;

public class ShadersToggle : MonoBehaviour
{
    Toggle toggle;
    public string KeyName;
    // Start is called before the first frame update
    void Start()
    {
        toggle = GetComponent<Toggle>();
        if (KeyName == "OcclusionCulling")
        {
            toggle.isOn = Settings.GetBool(KeyName, GameOptimizer.OptimizationDefault);
        }
        else
        {
            toggle.isOn = Settings.GetBool(KeyName, toggle.isOn);
        }
        toggle.onValueChanged.AddListener(ValueChanged);
    }

    void ValueChanged(bool val)
    {
        Settings.SetBool(KeyName, val);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
