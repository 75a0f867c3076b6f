/*
 * Lets the player click notebook placers within 10 units to fill each with a randomly chosen
 * notebook sprite. After seven placements, it activates _1 and deactivates _2.
 */
using UnityEngine;

public class EndingNotebook : MonoBehaviour
{
    public Transform player;
    public Sprite[] NotebooksSprites;
    bool[] Done = new bool[7];

    public GameObject clickCursorPrefab;
    GameObject clickCursor;
    int Max = 0;

    public GameObject _1;
	public GameObject _2;
	void Update()
    {
        Ray ray = Camera.main.ScreenPointToRay(ReticleScript.Position());
        RaycastHit hit;
        bool interactable = Physics.Raycast(ray, out hit) && hit.transform.name == "ENDING_NOTEBOOKPLACER" && Vector3.Distance(player.position, hit.transform.position) < 10;
        if(Time.timeScale != 0 && InteractScript.Intracting)
        {
            if(interactable)
            {
                // Renaming the placer stops the raycast test from matching it again, so each
                // placer takes only one notebook.
                hit.transform.name = "ENDING_NOTEBOOKPLACED";                
                // Done marks sprite indices already used. Once all seven are marked, the set is
                // cleared so picks can repeat.
                if(Done[0] && Done[1] && Done[2] && Done[3] && Done[4] && Done[5] && Done[6])
                {
                    Done = new bool[7];
                }
                int Num = Random.Range(0, NotebooksSprites.Length);
                // Draws repeat until an unmarked index comes up: with 0 to 5 marked, only 6 is
                // kept.
                while(Done[Num])
                {
                    Num = Random.Range(0, NotebooksSprites.Length);
                }
                Done[Num] = true;
                Max++;
                if(Max >= 7)
                {
                    _1.SetActive(true);
                    _2.SetActive(false);
                }
                hit.transform.GetComponentInChildren<SpriteRenderer>().sprite = NotebooksSprites[Num];
            }
        }
        if(interactable)
		{
            if(clickCursor == null && clickCursorPrefab != null)
            {
                clickCursor = Instantiate(clickCursorPrefab);
                // The cursor is destroyed after 10.25 s even while the player keeps aiming, and
                // the next frame creates a new one.
                Destroy(clickCursor, 10.25f);
            }
        } else
		{
            if(clickCursor != null)
            {
                Destroy(clickCursor);
            }
        }
    }
}
