/*
 * When any collider enters this trigger, this shows the loading overlay, asks it to load the
 * camping scene and hides the on-screen mobile controls.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class CampScene : MonoBehaviour {
  
  public GameObject LoadingBus;
  public LoadingBusScreen Screen;

  void OnTriggerEnter (Collider other){
    LoadingBus.SetActive(true);
    Screen.LoadScene("CampScene");
    GameObject.Find("MobileControls").SetActive(false);
  }
}
