// Stand-in for the OpenFeint online score service (not rebuilt): each call prints what it was asked to
// do; a user counts as signed in once Init has run; submitted scores are kept in memory.
using System;
using System.Collections.Generic;

public class OpenFeintFacade
{
	public static readonly List<KeyValuePair<string, long>> submitted = new List<KeyValuePair<string, long>>();
	bool initialized;

	public void Init(string appName, string key, string secret, string appId, int options)
	{
		initialized = true;
		Console.WriteLine("online: connected");
	}

	public bool isUserLoggedIn() { return initialized; }
	public void LaunchDashboard() { Console.WriteLine("online: dashboard"); }
	public void LaunchLeaderboards() { Console.WriteLine("online: leaderboards"); }
	public void LaunchDashboardWithLeaderboardID(string leaderboardId) { Console.WriteLine("online: leaderboard " + leaderboardId); }

	public void SubmitScore(string leaderboardId, long score)
	{
		submitted.Add(new KeyValuePair<string, long>(leaderboardId, score));
		Console.WriteLine("online: score " + score + " to board " + leaderboardId);
	}
}
