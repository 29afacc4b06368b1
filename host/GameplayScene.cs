using UnityEngine;

// Builds SceneGameplay in code (placeholder until its builder is written).
public static class GameplayScene
{
	public static void Create()
	{
	}
}
