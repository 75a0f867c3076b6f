/*
 * A notebook. The player collects it by aiming at it within 10 units and interacting: it counts on
 * the game controller, goes down (SetDown(true)), starts its learning game if it has one (handing it
 * the controller, Baldi, the player's position, its type and, for question notes, its questions), shows
 * the new count on Discord and, online, tells the others ("notebook:name:count:quiz"). SetDown(false)
 * only hides it, as a math machine does until solved; SetUp shows it. isUp stays true until it is
 * collected. In endless mode, or online with notebook respawning, a collected notebook comes back
 * after respawnTime.
 */
using Multiplayer;
using UnityEngine;

public class NotebookScript : MonoBehaviour
{
    public GameControllerScript gc;
    public GameObject learningGame;
    public string notebookType;
    public string[] questions;
    public float respawnTime;
    public bool up = true;
    public bool isUp = true;

    private void Update()
    {
        if (!isUp && (gc.mode == "endless" || Respawning) && (respawnTime -= Time.deltaTime) <= 0f) SetUp();
        if (up && InteractScript.Intracting && Time.timeScale != 0f && Physics.Raycast(Camera.main.ScreenPointToRay(ReticleScript.Position()), out RaycastHit hit)
            && hit.transform == transform && Vector3.Distance(gc.playerTransform.position, transform.position) < 10f)
            Collect();
    }

    private static bool Respawning => MultiplayerManager.isActive && MultiplayerManager.instance.CurrentSettings.AllowNotebookRespawning > 0;

    private void Collect()
    {
        gc.notebooks++;
        gc.UpdateNotebookCount();
        if (DiscordInstancer.CurrentInstance) DiscordInstancer.CurrentInstance.UpdateActivity(new int[] { gc.notebooks, gc.maxNotebooks, 0 });
        SetDown(true);
        if (learningGame)
        {
            GameObject game = Instantiate(learningGame);
            OtherYCTPGame quiz = game.GetComponent<OtherYCTPGame>();
            NoteYCTPScript note = game.GetComponent<NoteYCTPScript>();
            NullGameScript nullGame = game.GetComponent<NullGameScript>();
            if (quiz)
            {
                quiz.gc = gc;
                quiz.baldiScript = gc.baldiScrpt;
                quiz.playerPosition = gc.playerTransform.position;
                quiz.notebookType = notebookType;
            }
            if (note)
            {
                note.gc = gc;
                note.questions = questions;
            }
            if (nullGame) nullGame.gc = gc;
        }
        // "true" tells Baldi's side that a quiz runs, so the second notebook does not wake him at once.
        if (MultiplayerManager.isActive) ClientSend.SendActionToOtherPlayer($"notebook:{name}:{gc.notebooks}:{(learningGame ? "true" : "false")}");
    }

    public void SetUp()
    {
        up = isUp = true;
        Show(true);
    }

    public void SetDown(bool collected)
    {
        up = false;
        if (collected)
        {
            isUp = false;
            respawnTime = Respawning ? MultiplayerManager.instance.CurrentSettings.AllowNotebookRespawning : 120f;
        }
        Show(false);
    }

    private void Show(bool shown)
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>()) r.enabled = shown;
        foreach (Collider c in GetComponentsInChildren<Collider>()) c.enabled = shown;
    }
}
