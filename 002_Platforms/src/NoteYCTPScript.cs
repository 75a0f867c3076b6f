/*
 * Shows a fixed list of questions one at a time in the learning-game notebook and starts the null
 * ending once all are answered.
 */
using UnityEngine;
using TMPro;

public class NoteYCTPScript : MonoBehaviour
{
    public GameControllerScript gc;

    public TMP_Text questionText;
    public TMP_Text hintTMPText;

    public string[] questions = new string[10];
    private int problem;

    private NullEndingScript NullEnding;

    void Start()
    {
        gc.ActivateLearningGame();

        //this is to make the question notes in HUD instead of Classic
        if (gc.HudVersion == "2")
            transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().color = Color.white;

        NullEnding = FindObjectOfType<NullEndingScript>();

        NewProblem();
    }

    void NewProblem()
    {
        // problem counts the questions already shown: Start shows entry 0 and each ButtonOK shows
        // the next, so with ten entries the tenth ButtonOK ends the game instead.
        if(problem >= questions.Length)
        {
            ExitGame();
            return;
        };

        questionText.text = questions[problem];
        hintTMPText.text = "...";
        
        problem++;
    }

    void ExitGame()
    {
        gc.DeactivateLearningGame(gameObject);

        if (NullEnding)
            NullEnding.InitEnding();
    }

    public void ButtonOK()
    {
        NewProblem();
    }
}
