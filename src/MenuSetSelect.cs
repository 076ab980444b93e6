/*
 * Unlocks the buttons Set1 through Set(n+1), where n comes from the latest set with any played
 * level.
 */
using UnityEngine;

public class MenuSetSelect : MonoBehaviour 
{

	void Start () 
	{
		int n = 0;
		bool bBreak = false;
		for (int i = 4; i >= 0; i --)
		{
			if (bBreak == true)
				break;
			
			for (int j = 19; j >= 0; j --)
			{
				if (Config.Cfg.Results[i, j] > -1)
				{
					// A set whose last level has a result unlocks the next set, up to index 4. A
					// result at set 3, level 20 gives n=3, so Set1 to Set4 unlock.
					if (j == 19)
					{
						n = i + 1;
						if (n > 4)
							n = 4;
					}
					else
					{
						n = i;
					}
					
					bBreak = true;
					break;
				}
			}
		}
		
		for (int i = 0; i < n + 1; i ++)
		{
			GameObject.Find(string.Format ("Set{0}", i + 1)).GetComponent<ButtonSet>().Locked = false;
		}
	}
	
	void Update () 
	{
	}
}
