using UnityEngine;

// Builds SceneExample: the one short example of the components no game scene places: an MJUISlider, an
// MJTextInput and FastTests (the missions self-check), under an interface camera.
public static class ExampleScene
{
	// the slider's bar runs from its origin to BarWidth to the right (MJUISlider clamps the ball there)
	const float BarWidth = 200;

	public static void Create()
	{
		Build.Audio();
		// MJUISlider turns screen x into world x as mouse.x - Screen.width/2: the camera is centred at x=0
		// with 1 unit a pixel (size 240 at 320x480), and it is the main camera the slider casts through.
		Camera cam = Build.Camera("camInterface", 0, 0, -100, 240, "MainCamera");
		// No controller of this scene sets MJInput's cameras, as the game's scenes do theirs.
		MJInput.SetActiveCameras(cam);

		Slider();

		// the text input's "inputArea" child takes this object's layer, which MJInput's mask must hit
		exSpriteFont field = Build.Font("txtName", null, -100, -20, "Your name");
		field.gameObject.layer = Build.Interface;
		MJTextInput input = field.gameObject.AddComponent<MJTextInput>();
		input.textArea = new Vector3(200, 40, 1);
		input.maxLength = 16;	// typed characters are taken while the text stays within it (the default -1 sets no limit)

		Build.Add<FastTests>("FastTests");
	}

	/// <summary>The slider, its bar from world x -100 to 100 at y 100, full.</summary>
	public static MJUISlider Slider()
	{
		MJUISlider slider = Build.Add<MJUISlider>("Slider", null, -100, 100);
		slider.fPercent = 1;
		Build.Sprite("sprSliderFG", slider.transform, 0, 0, BarWidth, 20);
		exSprite bar = Build.Sprite("sprSliderBG", slider.transform, 0, 0, BarWidth, 20);
		// the touch area reaches a little past both ends, so a drag there sets 0 or 1
		BoxCollider box = bar.gameObject.AddComponent<BoxCollider>();
		box.center = new Vector3(BarWidth / 2, 0, 0);
		box.size = new Vector3(BarWidth + 40, 30, 1);
		Build.Sprite("sprBall", slider.transform, BarWidth, 0, 24, 24);
		return slider;
	}
}
