using UnityEngine;

using It.Ceex.SimpleLeaderboard.Data;

/// <summary>
/// Every method body is empty, so attaching this component changes nothing.
/// </summary>
public class _Backup_LeaderBoard : MonoBehaviour
{
    GameAnalytics ga;
    // Use this for initialization
    void Start()
    {
	}
	
	// Update is called once per frame
	void Update()
    {
	}

    public void UpdateScores()
    {
    }
}
