// Stand-in for the SimpleLeaderboard library: only its namespace, which _Backup_LeaderBoard names in a using.
namespace It.Ceex.SimpleLeaderboard.Data
{
	internal static class Namespace
	{
	}
}
