/*
 * Makes the things the player throws at NULL. SpawnProjectile puts a copy of the projectile at a place
 * while fewer than maxObjects are out, names it "<name>_<n>" (the item text shows the part before '_')
 * and keeps it in Projectiles; NULL takes a projectile off when it is hit by it. During the boss fight
 * a place whose projectile has hit NULL gets a new one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ProjectileSpawner : MonoBehaviour
{
    public int maxObjects, objects;
    public List<GameObject> Projectiles = new List<GameObject>();
    [SerializeField] ProjectileScript projectile;
    readonly Dictionary<Vector3, GameObject> placed = new Dictionary<Vector3, GameObject>();

    public void SpawnProjectile(Vector3 position)
    {
        if (objects >= maxObjects) return;
        ProjectileScript p = Instantiate(projectile, position, Quaternion.identity);
        p.name = projectile.name + "_" + objects;
        p.ps = this;
        Projectiles.Add(p.gameObject);
        placed[position] = p.gameObject;
        objects++;
    }

    void Update()
    {
        if (!NullManager.Instance || !NullManager.Instance.BossFight) return;
        foreach (Vector3 position in placed.Keys.ToArray())
            if (!placed[position]) SpawnProjectile(position);
    }
}
