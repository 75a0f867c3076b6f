/*
 * A serializable snapshot of one game state, filled in a single pass from a GameControllerScript
 * when it is constructed. The constructor reads the player's stamina, health, position and
 * rotation, and the positions of the other objects the controller holds. It also copies the item
 * and notebook state, the anger and wait values of baldiScrpt, and the mode flags. SaveSystem
 * reads this type only from .dat and .sdat files, and converts it straight away to
 * SchoolSaves.PlayerData.
 */
using System;
using UnityEngine;

[Serializable, Obsolete("No longer being updated. Upgrade it to SchoolSaves.PlayerData from global::PlayerData")]
public class PlayerData
{
    public float playerHealth;
    /// <summary>
    /// Each position array holds three floats in the order x, y, z, taken from that object's
    /// transform.position.
    /// </summary>
    public float[] playerPos;
    public float[] baldiPos;
    public float[] prinPos;
    public float[] playtimePos;
    public float[] firstPos;
    public float[] fifthPos;
    public float[] goldenPos;
    public float[] beansPos;
    public float[] pompPos;
    public float[] sweepPos;
    public float[] craftersPos;
    public bool[] notebooksActive;
    public bool[] itemsActive;
    public int notebooks;
    public float stamina;
    public int failedNotebooks;
    public int[] itemsHas;
    public int itemSelected;
    public float[] playerRotation;
    public bool spoopMode;
    public bool finaleMode;
    public float baldiAngry;
    public float baldiTempAngry;
    public float baldiWait;
    public int exitsTaken;
    public string name;
    public string version;

    /// <summary>
    /// Every controller member used below must be set. A null one throws NullReferenceException
    /// partway through, and no object is returned.
    /// </summary>
    public PlayerData(GameControllerScript gc, string name)
    {
        this.name = name;
        // The current version is stored as text.
        version = VersionInput.currentVersion.ToString();
        stamina = gc.player.stamina;
        playerPos = new float[] { gc.player.transform.position.x, gc.player.transform.position.y, gc.player.transform.position.z };
        baldiPos = new float[] { gc.baldi.transform.position.x, gc.baldi.transform.position.y, gc.baldi.transform.position.z };
        craftersPos = new float[] { gc.crafters.transform.position.x, gc.crafters.transform.position.y, gc.crafters.transform.position.z };
        prinPos = new float[] { gc.principal.transform.position.x, gc.principal.transform.position.y, gc.principal.transform.position.z };
        playtimePos = new float[] { gc.playtime.transform.position.x, gc.playtime.transform.position.y, gc.playtime.transform.position.z };
        beansPos = new float[] { gc.beans.transform.position.x, gc.beans.transform.position.y, gc.beans.transform.position.z };
        pompPos = new float[] { gc.mrsPomp.transform.position.x, gc.mrsPomp.transform.position.y, gc.mrsPomp.transform.position.z };
        sweepPos = new float[] { gc.gottaSweep.transform.position.x, gc.gottaSweep.transform.position.y, gc.gottaSweep.transform.position.z };
        firstPos = new float[] { gc.firstPrize.transform.position.x, gc.firstPrize.transform.position.y, gc.firstPrize.transform.position.z };
        fifthPos = new float[] { gc.fifthPrize.transform.position.x, gc.fifthPrize.transform.position.y, gc.fifthPrize.transform.position.z };
        // The rotation is stored as Euler angles in degrees, not as a quaternion.
        playerRotation = new float[] { gc.player.transform.eulerAngles.x, gc.player.transform.eulerAngles.y, gc.player.transform.eulerAngles.z };
        itemSelected = gc.itemSelected;
        // The array reference itself is stored, so changes made to gc.item before serialization
        // also show up here.
        itemsHas = gc.item;
        notebooks = gc.notebooks;
        failedNotebooks = gc.failedNotebooks;
        // One flag for each entry of gc.itemsActive, true when that object is activeSelf. An empty
        // source gives an empty array.
        itemsActive = new bool[gc.itemsActive.Length];
        for (int i = 0; i < gc.itemsActive.Length; i++)
        {
            itemsActive[i] = gc.itemsActive[i].activeSelf;
        }
        // The array is sized here and filled by the loop below from each notebook's up flag. The
        // two assignments in between don't depend on it.
        notebooksActive = new bool[gc.notebooksActive.Length];
        exitsTaken = gc.exitsReached;
        finaleMode = gc.finaleMode;
        for (int i = 0; i < gc.notebooksActive.Length; i++)
        {
            notebooksActive[i] = gc.notebooksActive[i].up;
        }
        playerHealth = gc.player.health;
        baldiAngry = gc.baldiScrpt.baldiAnger;
        baldiWait = gc.baldiScrpt.baldiWait;
        baldiTempAngry = gc.baldiScrpt.baldiTempAnger;
        spoopMode = gc.spoopMode;
    }

}
