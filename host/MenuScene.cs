using UnityEngine;

// Builds SceneMenu in code (placeholder until its builder is written).
public static class MenuScene
{
	public static void Create()
	{
	}
}
