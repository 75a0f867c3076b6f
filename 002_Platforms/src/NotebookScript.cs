using UnityEngine;

public class NotebookScript : MonoBehaviour
{
    public GameControllerScript gc;
    public string notebookType;
    public string[] questions;
    public float respawnTime;
    public bool up;
    public bool isUp;

    public void SetUp() { }
    public void SetDown(bool collected) { }
}
