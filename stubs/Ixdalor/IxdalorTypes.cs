// Stand-in for the Ixdalor SDK's data types (user profile, leaderboard score, paging option):
// plain data, as the game reads them, for running the game without the real platform.

/// <summary>A user's profile as the service returns it.</summary>
public class IxdalorUser
{
	public string id;
	public string displayName;
	public string thumbnailUrl;
	public bool hasApp;
}

/// <summary>One user's entry on a leaderboard; userId is null when the user has no entry.</summary>
public class IxdalorLeaderboardTopScore
{
	public string userId;
	public int rank;
	public double value;
	public string displayValue;
}

/// <summary>A window of a list: the first rank (1-based) and how many entries.</summary>
public class IxdalorOption
{
	public int start;
	public int count;
}
