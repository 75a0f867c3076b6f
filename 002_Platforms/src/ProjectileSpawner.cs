using System.Collections.Generic;
using UnityEngine;

public class ProjectileSpawner : MonoBehaviour
{
    public int maxObjects, objects;
    public List<GameObject> Projectiles = new List<GameObject>();

    public void SpawnProjectile(Vector3 position) { }
}
