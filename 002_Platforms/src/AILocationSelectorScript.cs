/*
 * Picks a random patrol point from inspector-assigned transform lists, moves this object onto it
 * and returns its position. Every picker except QuarterExclusive also gives AmbienceScript a
 * chance to play a sound.
 */
using UnityEngine;

public class AILocationSelectorScript : MonoBehaviour
{
    /// <summary>
    /// Hallway locations
    /// </summary>
    public Transform[] hallways;
    public Transform[] library;

    /// <summary>
    /// Room locations
    /// </summary>
    public Transform[] rooms;

    public AmbienceScript ambience;
    int id;

    /// <summary>
    /// Get a new target halway and room.
    /// </summary>
    public Vector3 GetNewTarget()
    {
        id = Mathf.RoundToInt(Random.Range(0f, hallways.Length + rooms.Length - 1));

        if (id < hallways.Length)
        {
            this.transform.position = hallways[id].position;
        }
        else
        {
            id -= hallways.Length;
            this.transform.position = rooms[id].position;
        }

        ambience.PlayAudio();
        return this.transform.position;
    }

    public Vector3 GetNewTargetHallway()
    {
        // Rounding a float from 0 to Length - 1 keeps the index in range, but each list must hold
        // at least one entry.
        id = Mathf.RoundToInt(Random.Range(0f, hallways.Length - 1));
        this.transform.position = hallways[id].position;
        ambience.PlayAudio();
        return hallways[id].position;
    }

    public Vector3 GetNewTargetTheTest()
    {
        id = Mathf.RoundToInt(Random.Range(0f, library.Length - 1));
        this.transform.position = library[id].position;
        ambience.PlayAudio();
        return library[id].position;
    }

    public Vector3 GetNewTargetRoom()
    {
        id = Mathf.RoundToInt(Random.Range(0f, rooms.Length - 1));
        this.transform.position = rooms[id].position;
        ambience.PlayAudio();
        return rooms[id].position;
    }

    public Vector3 QuarterExclusive()
    {
        // Starting at 1 leaves hallways[0] out, and no ambience sound is tried.
        id = Mathf.RoundToInt(Random.Range(1f, hallways.Length - 1));
        this.transform.position = hallways[id].position;
        return hallways[id].position;
    }
}
