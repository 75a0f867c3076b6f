/*
 * Makes the things the player throws at NULL. SpawnProjectile puts a copy of the projectile at a place
 * while fewer than maxObjects are out, names it "<name>_<n>" (the item text shows the part before '_')
 * and keeps it in Projectiles; NULL takes a projectile off when it is hit by it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProjectileSpawner : MonoBehaviour
{
    public int maxObjects, objects;
    public List<GameObject> Projectiles = new List<GameObject>();
    [SerializeField] ProjectileScript projectile;

    public void SpawnProjectile(Vector3 position)
    {
        if (objects >= maxObjects) return;
        ProjectileScript p = Instantiate(projectile, position, Quaternion.identity);
        p.name = projectile.name + "_" + objects;
        p.ps = this;
        Projectiles.Add(p.gameObject);
        objects++;
    }
}
