/*
 * Builds the level-select screen for Game.LevelSet. It sets the background and set title, then
 * lays out a 5x4 grid of 20 level buttons whose lock state, score and robot stars come from
 * Config.Cfg.Results.
 */
using UnityEngine;

public class MenuLevelSelect : MonoBehaviour 
{
	public Sprite[] Backrounds = new Sprite[5];
	
	void Start () 
	{
		GameObject background =	GameObject.Find("Background");
		// Game.LevelSet is 1-based, so set 1 uses Backrounds[0].
		background.GetComponent<SpriteRenderer>().sprite = Backrounds[Game.LevelSet - 1];
		
		GameObject titleSet = (GameObject)Instantiate (Resources.Load (string.Format("Menu/Title{0}", Game.LevelSet)));
		titleSet.transform.position = new Vector3 (-530.0f, 440.0f, 0.0f);
		
		for (int i = 0; i < 20; i ++)
		{
			GameObject bt = (GameObject)Instantiate (Resources.Load ("ButtonLevel"));
			// The column is i % 5 and the row is i / 5, so i=6 lands at x=-230, y=85.
			bt.transform.position = new Vector3 (-460.0f + (i % 5) * 230.0f, 235 - (i / 5) * 150.0f, 0.0f);
			
			ButtonLevel b = bt.GetComponent<ButtonLevel>();
			b.Level = i + 1;
			
			int score = Config.Cfg.Results [Game.LevelSet - 1, i];
			int prevscore = -1;
			if (i > 0)
				prevscore = Config.Cfg.Results [Game.LevelSet - 1, i - 1];
			else
				prevscore = 0;
			
			// A level is locked only if both it and the previous level score -1; level 1 compares
			// against 0, so it never locks.
			if (score == -1 && prevscore == -1)
				b.Locked = true;
			else
				b.Locked = false;
			
			if (score > 0)
				b.Score = score;
			
			b.Robots = Config.ComputeRobotStarsByScore (score, Level.LevelRecords [(Game.LevelSet - 1) * 20 + i]);
		}
	}
	
	
	void Update () 
	{
	}
}
