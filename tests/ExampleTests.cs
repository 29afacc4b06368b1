using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BravaRel.FlowAPI;
using UnityEngine;
using Xunit;
using static HostRun;

/// <summary>The input and UI kit and FastTests, run through the host as a user does.</summary>
public class ExampleTests
{
	[Fact]
	public void ButtonSliderAndTextInputAnswerThePointerAndTyping()
	{
		// the menu's unlock button (world (0, -160): screen (160, 160)) pressed and released off it; in SceneExample
		// the slider's bar spans world x -100..100 at y 100: screen x 60..260, y 340
		string output = HostRun.Run("wait 0.5\ndrag 160 160 20 400\nshow btnUnlockFullGame\nscene SceneExample\nwait 1\n" +
			"drag 200 340 110 340\nshow sprBall\ndrag 110 340 40 340\nshow sprBall\n" +
			"tap inputArea\nshow txtName\ntap 10 10\nshow txtName\ntap inputArea\ntype Hello World\ntap 10 10\nshow txtName\ntap txtName\nwait 0.4\nshow txtName");
		Assert.Contains("AUDIO tap", After(output, "drag 160 160 20 400"));
		string button = After(output, "show btnUnlockFullGame");
		Assert.Contains("state-idle active=True", button);
		Assert.Contains("state-activated active=False", button);

		// fPercent = local x / 200: 0.25, then clamped to 0 past the bar's left end
		Assert.Contains("sprBall active=True pos=(50, 0, 0)", After(output, "show sprBall"));
		Assert.Contains("sprBall active=True pos=(0, 0, 0)", After(output, "show sprBall", 1));

		// opening clears the placeholder (the caret blinks at once); closing empty brings it back; typed text
		// stays after closing, and reopening keeps it
		Assert.Equal(new[] { "|", "Your name", "Hello World", "Hello World" }, Enumerable.Range(0, 4).Select(i => Texts(After(output, "show txtName", i), "txtName").Single()));
	}

	[Fact]
	public void FastTestsPrintsItsGoalLinesAndCounts()
	{
		string output = HostRun.Run("scene SceneExample\nwait 1");
		List<string> lines = output.Split('\n').Select(l => l.TrimEnd('\r')).ToList();
		int start = lines.IndexOf("Destroy 1 cubes in one game") - 1;
		// the first goal's description, amount and flags around the buffered score change, then the completed
		// count around a repeated move total (no second completion) and the huge amounts that finish three more
		Assert.Equal(new[] {
			"Destroy 1 cubes in one game",
			"Missions - 1 - #6 - Make 200 Moves - Completed",
			"FLURRY LogEvent Missions - 1 - #6 -  - Make 200 Moves - Completed",
			"HandleMissionsOnMissionCompleted: Make 200 Moves",
			"Destroy 1 cubes in one game", "0", "False", "False",
			"Destroy 1 cubes in one game", "0", "False", "False",
			"1", "1",
			"Missions - 1 - #1 - Score 5000 Points in one game - Completed",
			"FLURRY LogEvent Missions - 1 - #1 -  - Score 5000 Points in one game - Completed",
			"HandleMissionsOnMissionCompleted: Score 5000 Points in one game",
			"Missions - 1 - #2 - Make 15 matches in one game - Completed",
			"FLURRY LogEvent Missions - 1 - #2 -  - Make 15 matches in one game - Completed",
			"HandleMissionsOnMissionCompleted: Make 15 matches in one game",
			"Missions - 1 - #3 - Destroy a cube in less than 60s - Completed",
			"FLURRY LogEvent Missions - 1 - #3 -  - Destroy a cube in less than 60s - Completed",
			"HandleMissionsOnMissionCompleted: Destroy a cube in less than 60s",
			"4" }, lines.Skip(start + 1).Take(24));
	}
}

/// <summary>The rules of the input and UI kit the game's scenes rest on, in-process on scenes of their own.</summary>
[Collection("InProcess")]
public class UIKitRuleTests
{
	static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
	static readonly List<string> log = new List<string>();

	static UIKitRuleTests()
	{
		foreach (string name in new[] { "UIKit.Scene", "UIKit.A", "UIKit.B", "UIKit.Pre" })
			Frames.RegisterScene(name, () => { log.Add("build " + name); builders[name](); });
	}

	public UIKitRuleTests()
	{
		log.Clear();
	}

	/// <summary>Logs its scene's Start.</summary>
	public class Probe : MonoBehaviour
	{
		void Start() { log.Add("Start " + Application.loadedLevelName); }
		void OnSlide(float pPercent) { log.Add("slide " + pPercent.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
	}

	// loads a scene of its own with an interface camera (1 unit a pixel, centred: screen = world + (160, 240))
	static void Load(Action build)
	{
		Camera cam = null;
		builders["UIKit.Scene"] = () => { Build.Audio(); cam = Build.Camera("cam", 0, 0, -100, 240, "MainCamera"); build(); };
		Frames.Start("UIKit.Scene");
		Frames.Step();
		MJInput.SetActiveCameras(cam);
		log.Clear();
	}

	static void Pointer(float x, float y, bool pressed)
	{
		Input.SetMouse(x, y, pressed);
		Frames.Step();
	}

	[Fact]
	public void InputDispatchesToTheHitObjectAndItsChildrenThroughTheInterfaceLayer()
	{
		GameObject pad = null, child = null, other = null, hidden = null;
		Load(() =>
		{
			pad = Build.Box("Pad", null, -50, 0, 80, 80);
			child = Build.Box("PadChild", pad.transform, 0, 100, 40, 40);
			other = Build.Box("Other", null, 80, 0, 60, 60);
			hidden = Build.Go("Hidden", null, 80, -150);
			hidden.AddComponent<BoxCollider>().size = new Vector3(60, 60, 1);
		});
		MJInput.ListenerInputHandler press = e => log.Add("PRESS " + e.target.name);
		foreach (MJInput.EventType type in new[] { MJInput.EventType.RELEASE, MJInput.EventType.RELEASE_OUT, MJInput.EventType.SWIPE, MJInput.EventType.MOVE })
			MJInput.AddListener(type, pad, e => log.Add(type + " " + e.target.name), true);
		MJInput.AddListener(MJInput.EventType.PRESS, pad, press, true);
		MJInput.AddListener(MJInput.EventType.PRESS, hidden, press, false);
		List<string> deltas = new List<string>();
		MJInput.AddListener(MJInput.EventType.MOVE, child, e => deltas.Add(e.deltaPosition.x + "," + e.deltaPosition.y), false);

		// a drag on the child: press, moves, release and swipe reach the child's listeners; each move carries
		// one frame's movement, none the press's
		Pointer(110, 340, true); log.Clear();
		Pointer(120, 345, true);
		Pointer(125, 348, true);
		Pointer(128, 350, false);
		Assert.Equal(new[] { "MOVE PadChild", "MOVE PadChild", "RELEASE PadChild", "SWIPE PadChild" }, log);
		Assert.Equal(new[] { "10,5", "5,3" }, deltas);
		// pressed on the pad and released over another object: release out (and the swipe) to the pad
		log.Clear();
		Pointer(110, 240, true);
		Pointer(240, 240, true);
		Pointer(250, 240, false);
		Assert.Equal("PRESS Pad", log[0]);
		Assert.Contains("MOVE Pad", log);
		Assert.Equal(new[] { "RELEASE_OUT Pad", "SWIPE Pad" }, log.Skip(log.Count - 2));
		// a collider off the Interface layer is never hit
		log.Clear();
		Pointer(240, 90, true);
		Pointer(240, 90, false);
		Assert.Empty(log);
		// removing with childrenFlow unregisters the target and its children
		MJInput.RemoveListener(MJInput.EventType.PRESS, pad, press, true);
		Pointer(110, 340, true);
		Pointer(110, 340, false);
		Pointer(110, 240, true);
		Pointer(110, 240, false);
		Assert.DoesNotContain(log, l => l.StartsWith("PRESS"));
	}

	[Fact]
	public void ButtonsSwitchTheirStatesAndToggleStaysUntilPressedAgain()
	{
		MJUIButton button = null;
		MJUIToggleButton toggle = null;
		Load(() =>
		{
			button = Build.Button<MJUIButton>("btnPlay", null, 0, 100);
			toggle = Build.Button<MJUIToggleButton>("tglSound", null, 0, -100);
		});
		button.OnPress += t => log.Add("press " + t.name);
		button.OnRelease += t => log.Add("release " + t.name);
		Assert.True(button.stateIdle.active);
		Assert.False(button.stateActivated.active);

		Pointer(160, 340, true);
		Assert.True(button.isPressed);
		Assert.True(button.stateActivated.active);
		Assert.False(button.stateIdle.active);
		Pointer(160, 340, false);
		Assert.True(button.stateIdle.active);
		Assert.False(button.stateActivated.active);
		Assert.Equal(new[] { "press state-activated", "release state-idle" }, log);

		Pointer(160, 140, true);
		Pointer(160, 140, false);
		Assert.True(toggle.selected);
		Assert.True(toggle.stateActivated.active);
		Pointer(160, 140, true);
		Pointer(160, 140, false);
		Assert.False(toggle.selected);
		Assert.True(toggle.stateIdle.active);
		Assert.False(toggle.stateActivated.active);

		// disabled hides the idle state; enabled again shows it
		button.disabled = true;
		Assert.False(button.stateIdle.active);
		button.disabled = false;
		Assert.True(button.stateIdle.active);
	}

	[Fact]
	public void TextInputWithTheDefaultMaxLengthTakesWhatIsTyped()
	{
		MJTextInput input = null;
		Load(() =>
		{
			exSpriteFont field = Build.Font("txtName", null, 0, 0, "Your name");
			field.gameObject.layer = Build.Interface;
			input = field.gameObject.AddComponent<MJTextInput>();
		});
		input.Open();
		foreach (string typed in new[] { "H", "i" })
		{
			Input.SetInputString(typed);
			Frames.Step();
		}
		Assert.Equal("Hi", input.text);
	}

	[Fact]
	public void StateContainerTakesStateChildrenByDepthAndShowsOneAtATime()
	{
		MJDisplayStateContainer panel = null, empty = null;
		GameObject a = null, b = null, c = null, plain = null, header = null;
		Load(() =>
		{
			panel = Build.Add<MJDisplayStateContainer>("Panel");
			b = Build.Go("StateB", panel.transform, 0, 0, 2);
			a = Build.Go("stateA", panel.transform, 0, 0, 1);
			c = Build.Add<MJDisplayState>("StateC", panel.transform, 0, 0, 3).gameObject;
			plain = Build.Go("State", panel.transform);
			header = Build.Go("Header", panel.transform);
			empty = Build.Add<MJDisplayStateContainer>("Empty");
		});
		c.GetComponent<MJDisplayState>().OnTransitionInComplete += s => log.Add("in " + s.name);
		c.GetComponent<MJDisplayState>().OnTransitionOutComplete += s => log.Add("out " + s.name);
		// states start hidden; "State" itself and other children are no states
		Assert.False(a.active);
		Assert.False(b.active);
		Assert.True(plain.active && header.active);

		panel.GoToNextState();
		Assert.Equal(b, panel.currentState);
		Assert.Equal(1, panel.currentStateIndex);
		panel.GoToState(a);
		Assert.True(a.active);
		Assert.False(b.active);
		Assert.Equal(0, panel.currentStateIndex);
		panel.GoToNextState();
		panel.GoToNextState();
		Assert.Equal(c, panel.currentState);
		Assert.False(b.active);
		panel.GoToNextState();
		Assert.Equal(a, panel.currentState);
		Assert.Equal(new[] { "in StateC", "out StateC" }, log);
		panel.GoToState(null);
		Assert.False(a.active);
		Assert.Equal(-1, panel.currentStateIndex);
		panel.GoToNextState();
		Assert.Equal(a, panel.currentState);

		empty.GoToNextState();
		Assert.Equal(empty.gameObject, empty.currentState);
	}

	[Fact]
	public void FlowRunsItsEventsInOrderThroughTheSceneController()
	{
		foreach (string scene in new[] { "UIKit.A", "UIKit.B", "UIKit.Pre" })
			builders[scene] = () => Build.Add<Probe>("Probe");
		Frames.Start("UIKit.A");
		Frames.Step();
		MJFlow flow = MJFlow.instance;
		ScenesController controller = ScenesController.instance;
		Func<MJDisplayState, string> who = s => s == null ? "null" : s == controller ? "controller" : s.name;
		MJFlow.SceneLoaderHandler preLoad = s => log.Add("OnPreLoadStart " + s), loadStart = s => log.Add("OnSceneLoadStart " + s),
			loadComplete = s => log.Add("OnSceneLoadComplete " + s), loaded = s => log.Add("loaded " + s);
		MJFlow.TransitionHandler outStart = s => log.Add("OnTransitionOut " + who(s)), outDone = s => log.Add("OnTransitionOutComplete " + who(s)),
			inStart = s => log.Add("OnTransitionIn " + who(s)), inDone = s => log.Add("OnTransitionInComplete " + who(s));
		flow.OnPreLoadStart += preLoad; flow.OnSceneLoadStart += loadStart; flow.OnSceneLoadComplete += loadComplete;
		flow.OnTransitionOut += outStart; flow.OnTransitionOutComplete += outDone; flow.OnTransitionIn += inStart; flow.OnTransitionInComplete += inDone;
		// ScenesController hears the transition in before the handlers added here
		controller.OnSceneLoadedTransitionComplete += loaded;
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		try
		{
			string[] direct = { "OnPreLoadStart UIKit.B", "OnTransitionOut controller", "OnTransitionOutComplete controller",
				"OnSceneLoadStart UIKit.B", "build UIKit.B", "Start UIKit.B", "OnSceneLoadComplete UIKit.B", "OnTransitionIn controller",
				"loaded UIKit.B", "OnTransitionInComplete controller" };
			log.Clear();
			controller.LoadScene("UIKit.B");
			Frames.Run(0.2f);
			Assert.Equal(direct, log);

			// a pre-loading scene left blank (as the inspector leaves it) loads the target directly
			log.Clear();
			flow.preLoadingSceneName = "";
			controller.LoadScene("UIKit.B");
			Frames.Run(0.2f);
			Assert.Equal(direct, log);

			// a pre-loading scene loads first, then the target
			log.Clear();
			flow.preLoadingSceneName = "UIKit.Pre";
			controller.LoadScene("UIKit.A");
			Frames.Run(0.2f);
			Assert.Equal(new[] { "OnPreLoadStart UIKit.A", "OnTransitionOut controller", "OnTransitionOutComplete controller",
				"build UIKit.Pre", "Start UIKit.Pre", "OnSceneLoadStart UIKit.A", "build UIKit.A", "Start UIKit.A", "OnSceneLoadComplete UIKit.A",
				"OnTransitionIn controller", "loaded UIKit.A", "OnTransitionInComplete controller" }, log);
			flow.preLoadingSceneName = null;

			// with no scene controller found: a warning each way, and the load goes on
			log.Clear();
			controller.gameObject.active = false;
			Console.SetOut(output);
			MJFlow.GoToScene("UIKit.B");
			Frames.Run(0.2f);
			Assert.Equal(new[] { "OnPreLoadStart UIKit.B", "OnTransitionOutComplete null", "OnSceneLoadStart UIKit.B", "build UIKit.B",
				"Start UIKit.B", "OnSceneLoadComplete UIKit.B", "OnTransitionIn null", "loaded UIKit.B", "OnTransitionInComplete null" }, log);
			Assert.Contains("WARNING: MJFLow: No Scene Controller Class was not found for the scene \"UIKit.A\"", output.ToString());
			Assert.Contains("WARNING: MJFLow: No Scene Controller Class was not found for the scene \"UIKit.B\"", output.ToString());
		}
		finally
		{
			Console.SetOut(console);
			controller.gameObject.active = true;
			flow.preLoadingSceneName = null;
			flow.OnPreLoadStart -= preLoad; flow.OnSceneLoadStart -= loadStart; flow.OnSceneLoadComplete -= loadComplete;
			flow.OnTransitionOut -= outStart; flow.OnTransitionOutComplete -= outDone; flow.OnTransitionIn -= inStart; flow.OnTransitionInComplete -= inDone;
			controller.OnSceneLoadedTransitionComplete -= loaded;
		}
	}

	[Fact]
	public void SliderClampsAtTheRightEndIgnoresPressesOffTheBarAndReportsToItsTarget()
	{
		MJUISlider slider = null;
		Load(() =>
		{
			slider = ExampleScene.Slider();
			slider.target = Build.Add<Probe>("Receiver").gameObject;
			slider.callBack = "OnSlide";
		});
		exSprite fg = slider.transform.FindChild("sprSliderFG").GetComponent<exSprite>();
		// the bar spans screen x 60..260 at y 340 (its touch area 40..280)
		Pointer(110, 340, true);
		Assert.Equal(50f, fg.width);
		Pointer(300, 340, true);	// off the bar: nothing changes
		Assert.Equal(0.25f, slider.fPercent);
		Pointer(270, 340, true);
		Assert.Equal(1f, slider.fPercent);
		Assert.Equal(200f, fg.width);
		Pointer(270, 340, false);
		Assert.Equal(new[] { "slide 0.25", "slide 1" }, log);
	}

	[Fact]
	public void ChildLayerControlPutsChildrenOnItsLayerAndTextObjectWrapsOnlyPastMaxChars()
	{
		GameObject moved = null, deep = null, kept = null;
		exSpriteFont plain = null, edge = null;
		Load(() =>
		{
			GameObject root = Build.Go("Interface");
			root.layer = Build.Interface;
			deep = Build.Go("deep", (moved = Build.Go("child", root.transform)).transform);
			moved.layer = deep.layer = 0;
			GameObject onLayer = Build.Go("onLayer", root.transform);
			kept = Build.Go("kept", onLayer.transform);
			kept.layer = 0;
			root.AddComponent<MJChildLayerControl>().MainLayer = 3;

			plain = Build.Font("plain", null, 0, 0, "stays as it is");
			plain.gameObject.AddComponent<MJTextObject>();
			edge = Build.Font("edge", null, 0, 0, "aa bb cc");
			edge.gameObject.AddComponent<MJTextObject>().MaxChars = 5;
		});
		Assert.Equal(Build.Interface, moved.layer);
		Assert.Equal(Build.Interface, deep.layer);
		// a child already on the layer is descended into too
		Assert.Equal(Build.Interface, kept.layer);

		Assert.Equal("stays as it is", plain.text);
		Assert.False(plain.useMultiline);
		Assert.Equal("aa bb\ncc", edge.text);
	}
}
