/*
 * Stores NonSchool as the CurrentMode setting when the object starts.
 */
using UnityEngine;

public class NonSchoolMode : MonoBehaviour
{
    void Start()
    {
        Settings.SetString("CurrentMode", "NonSchool");
    }

    void Update()
    {
        
    }
}
