using UnityEngine;

/// <summary>
/// One reward per three completed missions over all tiers. Tier 1 counts all its 38 goals and
/// tiers 2 to 6 their 18, so 38 + 5 x 18 = 128 completions give at most 42 rewards.
/// Rewards take turns: game time, time between cubes, fever time, each a step above the last of
/// its kind (game time 65s to 130s, time between cubes 6s to 19s, fever time 9s to 22s).
/// </summary>
public class Rewards
{
	const int TOTAL_REWARDS = 42;
	
	/// <summary>
	/// arrRewards[r - 1] describes reward r.
	/// </summary>
	public static string[] arrRewards = BuildRewards();
	
	/// <summary>
	/// Raises reward r's GameData field to at least the reward's value, so applying it again (every
	/// RefreshCompletedMissions does) changes nothing.
	/// </summary>
	public static void SetReward(int r) {
		int lValue = GetRewardValue(r);
		GameData lData = GameData.instance;
		if(r % 3 == 1 && lData.iGameTime < lValue)
			lData.iGameTime = lValue;
		else if(r % 3 == 2 && lData.iTimeBetweenCubes < lValue)
			lData.iTimeBetweenCubes = lValue;
		else if(r % 3 == 0 && lData.iFeverTime < lValue)
			lData.iFeverTime = lValue;
	}
	
	/// <summary>
	/// Seconds given by reward r; the step within its kind is 1 for rewards 1 to 3, 2 for 4 to 6...
	/// </summary>
	static int GetRewardValue(int r) {
		int lStep = (r + 2) / 3;
		if(r % 3 == 1)	return 60 + 5 * lStep;
		if(r % 3 == 2)	return 5 + lStep;
		return 8 + lStep;
	}
	
	static string[] BuildRewards() {
		string[] lFormats = new string[] { "Fever time: {0} seconds", "Game time: {0} seconds", "Time between cubes: {0} seconds" };
		string[] lRewards = new string[TOTAL_REWARDS];
		for(int r = 1; r <= TOTAL_REWARDS; r++)
			lRewards[r - 1] = string.Format(lFormats[r % 3], GetRewardValue(r));
		return lRewards;
	}
}
