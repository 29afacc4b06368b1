// Short helpers the scene builders share: objects, cameras, sprites, fonts, buttons and the two panels that
// more than one scene places (the missions list and the friends list), with the inspector values the game's
// components read.
using UnityEngine;
using BravaRel.Auth;

public static class Build
{
	public static readonly int Interface = LayerMask.NameToLayer("Interface");

	public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
			go.layer = parent.gameObject.layer;
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0, float z = 0) where T : Component
	{
		return Go(name, parent, x, y, z).AddComponent<T>();
	}

	/// <summary>A w x h collider on the interface layer, which MJInput's raycasts hit.</summary>
	public static GameObject Box(string name, Transform parent, float x, float y, float w, float h, float z = 0)
	{
		GameObject go = Go(name, parent, x, y, z);
		go.layer = Interface;
		go.AddComponent<BoxCollider>().size = new Vector3(w, h, 1);
		return go;
	}

	public static exSpriteFont Font(string name, Transform parent, float x, float y, string text = "", float z = 0)
	{
		exSpriteFont font = Add<exSpriteFont>(name, parent, x, y, z);
		font.text = text;
		return font;
	}

	public static exSprite Sprite(string name, Transform parent, float x, float y, float w = 1, float h = 1, float z = 0)
	{
		exSprite sprite = Add<exSprite>(name, parent, x, y, z);
		sprite.width = w;
		sprite.height = h;
		return sprite;
	}

	/// <summary>A button with "state-idle" and "state-activated" children (MJUIButton finds them by name),
	/// each a collider box.</summary>
	public static T Button<T>(string name, Transform parent, float x, float y, float w = 100, float h = 40, float z = 0) where T : MJUIButton
	{
		GameObject go = Go(name, parent, x, y, z);
		go.layer = Interface;
		Box("state-idle", go.transform, 0, 0, w, h);
		Box("state-activated", go.transform, 0, 0, w, h);
		return go.AddComponent<T>();
	}

	/// <summary>An orthographic camera looking down +z; size is half the view height in units.</summary>
	public static Camera Camera(string name, float x, float y, float z, float size, string tag = "Untagged")
	{
		Camera cam = Add<Camera>(name, null, x, y, z);
		cam.orthographicSize = size;
		cam.gameObject.tag = tag;
		return cam;
	}

	/// <summary>The scene's audio manager, loading the blank clips of Resources/Sounds. Build it first, so it
	/// is awake before the components that play sounds.</summary>
	public static MJAudioManager Audio()
	{
		MJAudioManager audio = Add<MJAudioManager>("MJAudioManager");
		audio.path = new string[] { "Sounds" };
		return audio;
	}

	/// <summary>The list of the three current missions (pause panel, score screen) with its free-version alert
	/// and its all-missions reward.</summary>
	public static BulletsContainer Bullets(Transform parent, float x, float y)
	{
		BulletsContainer bullets = Add<BulletsContainer>("BulletsContainer", parent, x, y);
		Transform t = bullets.transform;
		bullets.bullet1 = Button<MJUIToggleButton>("bullet1", t, 0, 60, 300, 50);
		bullets.bullet2 = Button<MJUIToggleButton>("bullet2", t, 0, 0, 300, 50);
		bullets.bullet3 = Button<MJUIToggleButton>("bullet3", t, 0, -60, 300, 50);
		bullets.txtBullet1 = Font("txtBullet1", bullets.bullet1.transform, 0, 0);
		bullets.txtBullet2 = Font("txtBullet2", bullets.bullet2.transform, 0, 0);
		bullets.txtBullet3 = Font("txtBullet3", bullets.bullet3.transform, 0, 0);
		bullets.goNew1 = Go("goNew1", bullets.bullet1.transform, -52, 0);
		bullets.goNew2 = Go("goNew2", bullets.bullet2.transform, -52, 0);
		bullets.goNew3 = Go("goNew3", bullets.bullet3.transform, -52, 0);
		bullets.freeVersionAlert = Add<FreeVersionAlert>("FreeVersionAlert", t, -800, 0);
		Font("txtFreeVersion", bullets.freeVersionAlert.transform, 0, 30, "Buy the full game for more missions");
		bullets.btnBuy = Button<MJUIButton>("btnBuy", bullets.freeVersionAlert.transform, 0, -30);
		bullets.allMissionsCompletedAlert = Reward(t, 0, 0);
		return bullets;
	}

	/// <summary>The medal panel that shows a reward.</summary>
	public static RewardContainer Reward(Transform parent, float x, float y)
	{
		RewardContainer reward = Add<RewardContainer>("RewardContainer", parent, x, y);
		Transform t = reward.transform;
		reward.sprMedal = Sprite("sprMedal", t, -100, 0, 80, 80);
		reward.sprShine = Sprite("sprShine", t, -100, 0, 120, 120);
		reward.marker = Go("marker", t, 170, -20);
		reward.fntMissionComplete = Font("fntMissionComplete", t, 55, 40, "Mission complete");
		reward.ftnRewardLabel = Font("ftnRewardLabel", t, 55, 0, "Reward:");
		reward.fntRewardDescription = Font("fntRewardDescription", t, 200, -20);
		return reward;
	}

	/// <summary>The message shown while a purchase is asked for and with its answer.</summary>
	public static PurchasingDisplay Purchasing(Transform parent, float z)
	{
		PurchasingDisplay purchasing = Add<PurchasingDisplay>("PurchasingDisplay", parent, 0, 0, z);
		purchasing.goWaiting = Font("goWaiting", purchasing.transform, 0, 0, "Please wait...").gameObject;
		purchasing.goSuccess = Font("goSuccess", purchasing.transform, 0, 0, "Thank you! The full game is unlocked").gameObject;
		purchasing.goError = Font("goError", purchasing.transform, 0, 0, "The purchase could not be completed").gameObject;
		return purchasing;
	}

	/// <summary>The friends list with its row prefab.</summary>
	public static FriendContainer Friends(Transform parent, float x, float y, float visibleHeight, float z = 0)
	{
		FriendContainer friends = Add<FriendContainer>("FriendContainer", parent, x, y, z);
		friends.goItemsContainer = Go("goItemsContainer", friends.transform);
		friends.fVisibleHeight = visibleHeight;
		Box("dragArea", friends.transform, 0, -visibleHeight / 2, 320, visibleHeight);

		FacebookFriendMenu row = Add<FacebookFriendMenu>("FriendRow");
		Transform r = row.transform;
		row.fntRank = Font("fntRank", r, -140, 0);
		row.fntName = Font("fntName", r, -60, 0);
		row.fntScore = Font("fntScore", r, 60, 0);
		row.goInvite = Go("goInvite", r, 130, 0);
		row.goShare = Go("goShare", r, 130, 0);
		row.goBrag = Go("goBrag", r, 130, 0);
		friends.goRowItem = Frames.MakePrefab(row.gameObject);
		return friends;
	}
}
