/*
 * Builds the leaderboard scene with a back button and the LBPlayerItem prefab, registered as
 * "Menu/LBPlayerItem", whose Order, PlayerName and Score texts sit at x -300, 0 and 300.
 */
using UnityEngine;

static partial class Scenes
{
	public static void scLeaderBoard()
	{
		Build.Common();
		GameObject board = Build.Obj("LeaderBoard");
		board.AddComponent<MeshCollider>();
		Build.Analytics(board);
		board.AddComponent<LeaderBoard>();
		Build.Btn("btnBack", -500f, -330f, text: "Back");
		Build.Text("LevelSetText", 0f, 370f);

		GameObject item = Build.Prefab("Menu/LBPlayerItem");
		item.AddComponent<LBPlayerItem>();
		Build.Text("Order", -300f, 0f, parent: item);
		Build.Text("PlayerName", 0f, 0f, parent: item);
		Build.Text("Score", 300f, 0f, parent: item);
	}
}
