using UnityEngine;

// Builds SceneExample in code (placeholder until its builder is written).
public static class ExampleScene
{
	public static void Create()
	{
	}
}
