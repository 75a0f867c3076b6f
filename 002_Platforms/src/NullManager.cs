/*
 * The NULL mode's manager, reached through Instance. NULL may catch the player from the start. Once the
 * third exit is reached NULL stops talking and runs for the last exit (NullExit sends it there). Each
 * projectile hit takes one of NULL's 10 health: the first ends its speech and starts the boss fight, in
 * which NULL chases the player again; the last opens the ending room.
 */
using System.Collections;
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
    [SerializeField] GameObject ending;
    [SerializeField] float bossSpeed = 10f;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        KillAllowance = true;
    }

    void OnDestroy()
    {
        if (Instance == this) Instance = null;
    }

    void Update()
    {
        if (NULL.NullRunFrom == 0 && gc.exitsReached >= 3)
        {
            NULL.OnLastExit();
            NULL.targetPlayer = false;
            NULL.NullRunFrom = 1;
        }
    }

    public void NullHit()
    {
        health--;
        if (health == 9) StartCoroutine(StartBossFight());
        else if (health <= 0) ending.SetActive(true);
    }

    IEnumerator StartBossFight()
    {
        Music.SchoolRhythm.GlitchStart = true;
        yield return new WaitForSecondsRealtime(NULL.Null_Hit.length);
        gc.exitCount.text = health + "/10" + (gc.HudVersion == "2" ? "" : " Hits");
        BossFight = true;
        KillAllowance = true;
        NULL.targetPlayer = true;
        NULL.forcedToStop = false;
        NULL.Speed = bossSpeed;
    }
}
