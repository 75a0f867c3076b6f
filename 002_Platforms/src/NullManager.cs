using PitStop;
using UnityEngine;

public class NullManager : MonoBehaviour
{
    public static NullManager Instance;
    public NullScript NULL;
    public GameControllerScript gc;
    public NullMusic Music;
    public ProjectileSpawner ProjectileSpawnr;
    public bool BossFight, KillAllowance;
    public int health = 10;

    public void NullHit() { }
}
