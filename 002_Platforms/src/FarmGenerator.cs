/*
 * Picks one farm maze prefab at random, avoiding the one stored as last used, and instantiates it.
 * It then labels the maze with its number or a fixed time text. Outside multiplayer, time stays
 * frozen until a maze is picked.
 */
using TMPro;
using UnityEngine;

public class FarmGenerator : MonoBehaviour
{
	public GameObject[] farmMazes;
	public GameObject maze;
	public int MazeID;
	private bool generating = true;
	
	private void Awake()
	{
		GameObject.Find("FarmingTime").GetComponent<TMP_Text>().text = "Generating...";
		if (maze != null)
			return;
		// With 5 mazes, this picks an index from 0 to 4 with equal chance.
		int mazeIndex = Random.Range(0, farmMazes.Length);
		maze = Instantiate(farmMazes[mazeIndex]);
		if (Settings.GetInt("LastFarmMaze", 105) == mazeIndex)
		{
			Generate();
			return;
		}
		Settings.SetInt("LastFarmMaze", mazeIndex);
		GameObject.Find("FarmingTime").GetComponent<TMP_Text>().text = Settings.HasKey("Account") && Settings.GetBool("AllowLeaderboardStats", true) ? "Maze #" + (mazeIndex + 1).ToString() : "Time: 123";
		MazeID = mazeIndex + 1;
		generating = false;
    if (DiscordInstancer.CurrentInstance)
      DiscordInstancer.CurrentInstance.UpdateActivity(MazeID);
	}
	
	private void Update()
	{
		if (generating && !MultiplayerManager.isActive)
			Time.timeScale = 0f;
	}
	
	public void Generate()
	{
		if (maze != null)
			Destroy(maze, 0f);
		int mazeIndex  = Random.Range(0, farmMazes.Length);
		maze = Instantiate(farmMazes[mazeIndex]);
		// Rolls again until the index differs from the stored one.
		if (Settings.GetInt("LastFarmMaze", 105)== mazeIndex)
		{
			Generate();
			return;
		}
		Settings.SetInt("LastFarmMaze", mazeIndex);
		GameObject.Find("FarmingTime").GetComponent<TMP_Text>().text = Settings.HasKey("Account") && Settings.GetBool("AllowLeaderboardStats", true) ? "Maze #" + (mazeIndex + 1).ToString() : "Time: 123";
		// MazeID is 1-based, so index 3 shows "Maze #4".
		MazeID = mazeIndex + 1;
		generating = false;
	}
}
