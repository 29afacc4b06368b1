using UnityEngine;

// Builds SceneScore in code (placeholder until its builder is written).
public static class ScoreScene
{
	public static void Create()
	{
	}
}
