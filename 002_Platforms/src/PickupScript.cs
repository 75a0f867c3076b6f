/*
 * An item lying in the school. Aiming at it within 10 units and interacting gives the player the item
 * its object is named after (the "Pickup_" names below, in item order; a present holds a random item
 * and Dr. Reflex's hammer is the hammer; a quarter given online ends in "MP") and hides it; online, the others hide it too
 * ("item:x,y,z:name").
 */
using System;
using System.Globalization;
using Multiplayer;
using UnityEngine;

public class PickupScript : MonoBehaviour
{
    private static readonly string[] items = { "Nothing", "Pickup_EnergyFlavoredZestyBar", "Pickup_YellowDoorLock", "Pickup_Key", "Pickup_BSODA", "Pickup_Quarter", "Pickup_Tape",
        "Pickup_AlarmClock", "Pickup_WD-3D", "Pickup_SafetyScissors", "Pickup_Boots", "Pickup_Apple", "Pickup_AppleGod", "Pickup_Teleporter", "Pickup_CoinDoor", "Pickup_Pencil",
        "Pickup_Health", "Pickup_Whistle", "Pickup_MathPass", "Pickup_InvisibleItem", "Pickup_Hook", "Pickup_Portal", "Pickup_Nametag", "Pickup_Chalk", "Pickup_Hammer", "Pickup_Banana" };
    private GameControllerScript gc;

    private void Start() => gc = FindObjectOfType<GameControllerScript>();

    private void Update()
    {
        if (!InteractScript.Intracting || Time.timeScale == 0f || !Physics.Raycast(Camera.main.ScreenPointToRay(ReticleScript.Position()), out RaycastHit hit)
            || hit.transform != transform || Vector3.Distance(gc.playerTransform.position, transform.position) >= 10f) return;
        Vector3 p = transform.position;
        gc.CollectItem(name == "Pickup_Present" ? UnityEngine.Random.Range(1, items.Length) : name.StartsWith("Pickup_Hammer") ? 24 : Array.IndexOf(items, name.EndsWith("MP") ? name.Substring(0, name.Length - 2) : name), p);
        gameObject.SetActive(false);
        if (MultiplayerManager.isActive) ClientSend.SendActionToOtherPlayer(string.Format(CultureInfo.InvariantCulture, "item:{0},{1},{2}:{3}", p.x, p.y, p.z, name));
    }
}
