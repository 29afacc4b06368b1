using UnityEngine;

// Registers every scene the game loads with the engine stand-in; the resolution-named scenes the code loads
// build the same as the plain ones.
public static class SceneBuilders
{
	public static void Register()
	{
		Frames.RegisterScene("SceneMenu", MenuScene.Create);
		Frames.RegisterScene("SceneGameplay", GameplayScene.Create);
		Frames.RegisterScene("SceneScore", ScoreScene.Create);
		Frames.RegisterScene("SceneExample", ExampleScene.Create);
		Frames.RegisterScene("SceneMenu480x800", MenuScene.Create);
		Frames.RegisterScene("SceneMenu480x854", MenuScene.Create);
		Frames.RegisterScene("SceneScore480x800", ScoreScene.Create);
		Frames.RegisterScene("SceneScore480x854", ScoreScene.Create);
	}
}
