/*
 * Gives a static entry that tells Game.game to load a level.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
	public static void Load()
	{
		Game.game.LoadLevel();
	}
}
