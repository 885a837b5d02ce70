// The start: the Field scene's objects (FieldMain, the player and its control, the camera, the field UI), and the
// parts of two stock components the player object holds in the scene (the Dialogue System's ProximitySelector and
// the Save System's PositionSaver with "use player spawnpoint").
using System.Collections.Generic;
using System.IO;
using Combat.UI;
using Field;
using Field.UI;
using Global;
using Global.UI;
using PixelCrushers;
using PixelCrushers.DialogueSystem;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using B = Build;

public static class FieldScene
{
	public static FieldMain Main;
	// The field UI's root: the menus (FieldMenus) hang their objects here.
	public static Transform UIRoot;
	public static DirectSwapUI DirectSwap;

	public static void Build()
	{
		GameObject mainObj = B.Object("FieldMain", null, typeof(FieldMain), typeof(MapLoader), typeof(FieldCombatBridge));
		mainObj.tag = "FieldMain";
		FieldMain main = Main = mainObj.GetComponent<FieldMain>();
		main.mapLoader = mainObj.GetComponent<MapLoader>();
		main.bridge = mainObj.GetComponent<FieldCombatBridge>();
		StringFloatDictionary speeds = new StringFloatDictionary();
		speeds.Add("Walk", 3f);
		speeds.Add("Run", 6f);
		B.Set(main, "namedSpeeds", speeds);
		Transform cutscenes = B.Object("CombatCutscenes", mainObj.transform).transform;
		cutscenes.gameObject.SetActive(true);

		main.celestial = B.Child<CelestialAlignment>("Celestial", mainObj.transform);
		B.Set(main.celestial, "stateVariable", "Common.CelestialState");
		B.Set(main.celestial, "stateNames", new List<string> { "Moon", "Stars", "Lightning" });
		B.Set(main.celestial, "animator", B.Add<Animator>(main.celestial.gameObject));
		B.Set(main.celestial, "minDuration", 20f);
		B.Set(main.celestial, "maxDuration", 40f);
		main.celestial.gameObject.SetActive(true);
		main.fastTravel = BuildFastTravel(mainObj.transform);
		main.fastTravel.gameObject.SetActive(true);

		// The Field scene is one root, FieldMain (a breadcrumb load destroys it whole); combat hides the field root.
		GameObject root = B.Object("FieldRoot", mainObj.transform);
		main.fieldRoot = root.transform;
		UIRoot = B.Object("FieldUI", root.transform, typeof(Canvas), typeof(CanvasGroup)).transform;
		UIRoot.gameObject.SetActive(true);
		BuildUI(main);
		BuildCutsceneParts(mainObj.transform);
		mainObj.SetActive(true);
		FieldMenus.Build(main, UIRoot);
		// The treasure window also shows the beats that combat drops, so it is not under the field root either.
		main.treasureUI.transform.SetParent(mainObj.transform, false);
		FieldPlayer player = main.player = BuildPlayer(main, root.transform);

		// The camera stays on through combat (the Combat scene has none), so it is not under the field root.
		GameObject rig = B.Object("CameraRig", mainObj.transform);
		GameObject cam = B.Object("Main Camera", rig.transform, typeof(Camera), typeof(SmoothCameraFollow2D), typeof(CameraShake));
		cam.tag = "MainCamera";
		main.cameraFollow = cam.GetComponent<SmoothCameraFollow2D>();
		// Off until a ShakeCamera command turns it on (idle, it would pin the camera's local position at zero).
		cam.GetComponent<CameraShake>().enabled = false;
		cam.SetActive(true);

		GameObject black = B.Object("Black", root.transform, typeof(IndoorBlackEffects));
		black.tag = "Black";
		IndoorBlackEffects effects = black.GetComponent<IndoorBlackEffects>();
		// As IndoorBlackEffects.ResetValues leaves them: the outer and second inner overlays clear, the first off.
		B.Set(effects, "outer", Sprite("Outer", black.transform));
		B.Get<SpriteRenderer>(effects, "outer").color = new Color(1f, 1f, 1f, 0f);
		effects.inner0 = Sprite("Inner0", black.transform);
		effects.inner0.gameObject.SetActive(false);
		effects.inner1 = Sprite("Inner1", black.transform);
		effects.inner1.color = new Color(1f, 1f, 1f, 0f);
		black.SetActive(true);

		B.Set(main.bridge, "fieldRoot", root);
		B.Set(main.bridge, "player", player);
		B.Set(main.bridge, "main", main);
		B.Set(main.bridge, "combatCutscenesParent", cutscenes);

		mainObj.SetActive(true);
		root.SetActive(true);
		rig.SetActive(true);
		// The developer menu works in combat too, so it is not under the field root either.
		DevMenuScene.Build(mainObj.transform);
	}

	// A fast-travel spot for each map, with the warp that lands there; the warp cutscene plays "Warps/Warp".
	static FastTravel BuildFastTravel(Transform parent)
	{
		FastTravel travel = B.Child<FastTravel>("FastTravel", parent);
		DialogueSystemTrigger cutscene = B.Add<DialogueSystemTrigger>(travel.gameObject);
		cutscene.conversation = "Warps/Warp";
		B.Set(travel, "warpCutscene", cutscene);
		List<FastTravelDestination> list = new List<FastTravelDestination>();
		// The build's StreamingAssets: the maps' fast-travel screenshots (blank placeholders) that the screen reads.
		string screenshots = Path.Combine(Application.streamingAssetsPath, "FastTravel");
		Directory.CreateDirectory(screenshots);
		foreach (string map in new[] { "Town", "Beach" })
		{
			FastTravelDestination dest = B.Child<FastTravelDestination>(map + "Travel", travel.transform);
			B.Set(dest, "areaEntityName", "[Area] " + map);
			dest.screenshotFilename = map + ".png";
			File.WriteAllBytes(Path.Combine(screenshots, dest.screenshotFilename), new byte[0]);
			dest.warp = B.Add<MapWarp>(dest.gameObject);
			dest.warp.destinationMap = map;
			dest.warp.destinationObject = map + "TravelSpot";
			dest.warp.destinationArea = map;
			dest.gameObject.SetActive(true);
			list.Add(dest);
		}
		B.Set(travel, "destinations", list);
		return travel;
	}

	static void BuildUI(FieldMain main)
	{
		main.fieldAbilitiesUI = B.Child<FieldAbilitiesUI>("FieldAbilities", UIRoot);
		GameObject cooldown = B.Object("Cooldown", main.fieldAbilitiesUI.transform);
		B.Set(main.fieldAbilitiesUI, "parentObject", cooldown);
		Slider slider = B.Child<Slider>("Slider", cooldown.transform);
		slider.maxValue = 100f;
		B.Set(main.fieldAbilitiesUI, "cooldownTimer", slider);
		main.fieldAbilitiesUI.nameContainer = B.Child<Animator>("AbilityName", main.fieldAbilitiesUI.transform);
		main.fieldAbilitiesUI.nameText = B.Child<TextMeshProUGUI>("Text", main.fieldAbilitiesUI.nameContainer.transform);
		ActivateTree(main.fieldAbilitiesUI.gameObject);

		DirectSwap = B.Child<DirectSwapUI>("DirectSwap", UIRoot);
		B.Set(DirectSwap, "anim", B.Add<Animator>(DirectSwap.gameObject));
		B.Set(DirectSwap, "showTime", 1.5f);
		List<DirectSwapCharacter> slices = new List<DirectSwapCharacter>();
		for (int i = 0; i < 3; i++)
		{
			DirectSwapCharacter slice = B.Child<DirectSwapCharacter>("Slice" + i, DirectSwap.transform);
			B.Set(slice, "charIndex", i);
			B.Set(slice, "backgroundColor", B.Add<Image>(slice.gameObject));
			B.Set(slice, "sliceOfCherryPie", B.Child<Animator>("Slice", slice.transform));
			B.Set(slice, "iconBg", B.Child<Animator>("Icon", slice.transform));
			slices.Add(slice);
		}
		B.Set(DirectSwap, "slices", slices);
		ActivateTree(DirectSwap.gameObject);

		FastTravelUI travel = main.fastTravelUI = B.Child<FastTravelUI>("FastTravelMenu", UIRoot);
		B.Set(travel, "currentLocationName", B.Child<TextMeshProUGUI>("Location", travel.transform));
		B.Set(travel, "screenshot", B.Child<RawImage>("Screenshot", travel.transform));
		MenuList list = B.Child<MenuList>("List", travel.transform);
		B.Set(travel, "fastTravelList", list);
		B.Set(list, "templateItem", Engine.CreatePrefab(() =>
		{
			GameObject item = B.Object("Destination", null, typeof(Button), typeof(FastTravelMenuItem));
			FastTravelMenuItem menuItem = item.GetComponent<FastTravelMenuItem>();
			B.Set(menuItem, "destName", B.Child<TextMeshProUGUI>("Label", item.transform));
			menuItem.GetComponentInChildren<TextMeshProUGUI>(true).gameObject.SetActive(true);
			item.GetComponent<Button>().onClick = new UnityEvent();
			item.GetComponent<Button>().onClick.AddListener(menuItem.OnClick);
			return item;
		}));
		ActivateTree(travel.gameObject);
		travel.gameObject.SetActive(false);

		SkipButton skip = main.skipButton = B.Child<SkipButton>("Skip", UIRoot);
		B.Set(skip, "skipSequenceText", "None()");
		B.Set(skip, "holdMinimumTime", 0.5f);
		B.Set(skip, "skipContainer", B.Child<Animator>("SkipContainer", skip.transform));
		B.Set(skip, "cantSkipContainer", B.Child<Animator>("CantSkipContainer", skip.transform));
		skip.gameObject.SetActive(true);
	}

	// What the field's cutscenes use: the full-screen fade image, the indoor music player (MusicRadius fades it in), and
	// the "Sparkle" effect prefab (its clip's animation event plays a sound).
	static void BuildCutsceneParts(Transform main)
	{
		Image fade = B.Child<Image>("ScreenFade", UIRoot);
		fade.color = new Color(0, 0, 0, 0);
		fade.gameObject.SetActive(true);
		B.Child<Audio.MusicPlayer>("IndoorMusicPlayer", main).gameObject.SetActive(true);
		UnityEngine.AddressableAssets.Addressables.RegisterPrefab("Sparkle", () =>
		{
			GameObject go = B.Object("Sparkle", null, typeof(Animator), typeof(EffectAnimation), typeof(AnimationEvents), typeof(ClipEvents));
			go.GetComponent<ClipEvents>().events = new[] { "Play", "PlayFMOD:Select" };
			// The placeholder clip has no length: the effect is held 0.1 s past it, as long as the clip would play.
			go.GetComponent<EffectAnimation>().leadupTime = -0.1f;
			go.SetActive(true);
			return go;
		});
	}

	static FieldPlayer BuildPlayer(FieldMain main, Transform parent)
	{
		GameObject go = B.Object("Player", parent, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(FieldEntity),
			typeof(FieldPlayer), typeof(FieldAbilities), typeof(FieldPlayerControl), typeof(PlayerSpawnSaver), typeof(PlayerDialogueEvents));
		go.tag = "Player";
		go.GetComponent<BoxCollider2D>().isTrigger = true;
		FieldPlayer player = go.GetComponent<FieldPlayer>();
		player.entity = Entity(go);
		player.entity.canLayerChange = true;
		player.abilities = go.GetComponent<FieldAbilities>();
		player.collision = Collider("Collision", go.transform, false, null);
		B.Add<PhysicsPersist>(player.collision.gameObject);
		player.indoorCollider = Collider("IndoorCollision", go.transform, true, "PlayerIndoorCollision");
		Collider2D bounding = Collider("EnemyBounding", go.transform, true, "PlayerEnemyBounding");
		player.entity.blackList = new List<Collider2D> { go.GetComponent<BoxCollider2D>(), player.collision, player.indoorCollider, bounding };
		B.Set(player, "playerEnemyBounding", bounding);
		B.Set(player, "speed", 4f);
		B.Set(player, "slinkAlphaValue", 0.4f);
		B.Set(player, "blinkTime", 0.1f);
		B.Set(player, "trailTime", 0.05f);
		B.Set(player, "trailFadeOutTime", 0.3f);
		B.Set(player, "trailBaseOpacity", 0.6f);

		GameObject selector = B.Object("UsableSelector", go.transform, typeof(CircleCollider2D), typeof(UsableEvents), typeof(UseSelector));
		selector.GetComponent<CircleCollider2D>().isTrigger = true;
		selector.GetComponent<CircleCollider2D>().radius = 1f;
		UsableEvents events = selector.GetComponent<UsableEvents>();
		events.selector = B.Object("Prompt", UIRoot);
		B.Child<TextMeshProUGUI>("Text", events.selector.transform).gameObject.SetActive(true);
		events.entity = player.entity;
		events.autoFaceTolerance = 0.1f;
		B.Set(events, "main", main);
		selector.SetActive(true);
		B.Set(player, "usableSelector", selector);

		B.Set(player, "fieldVitals", UIRoot.Find("FieldHUD").gameObject);
		Transform trail = B.Object("Trail", parent).transform;
		trail.gameObject.SetActive(true);
		B.Set(player, "trailParent", trail);
		B.Set(player, "trailPrefab", Engine.CreatePrefab(() =>
		{
			GameObject clone = B.Object("TrailClone", null, typeof(SpriteRenderer), typeof(SpriteMimic));
			clone.SetActive(true);
			return clone;
		}));
		List<FieldEntity> doubles = new List<FieldEntity>();
		foreach (string name in new[] { "FayeCasual", "IanCasual", "BriffCasual" })
		{
			doubles.Add(Entity(B.Object(name, parent, typeof(Rigidbody2D))));
		}
		B.Set(player, "cutscenePlayers", doubles);

		FieldAbilities abilities = player.abilities;
		B.Set(abilities, "madDashDuration", 0.5f);
		B.Set(abilities, "madDashCooldown", 1f);
		B.Set(abilities, "madDashSpeedIncrease", 2.5f);
		B.Set(abilities, "madDashFMOD", "MadDash");
		B.Set(abilities, "shockwaveDuration", 0.5f);
		B.Set(abilities, "shockwaveCooldown", 1f);
		B.Set(abilities, "shockwaveRadius", 3f);
		B.Set(abilities, "shockwaveEnemyTime", 3f);
		B.Set(abilities, "blinkStartTime", 2f);
		B.Set(abilities, "slinkDuration", 3f);
		B.Set(abilities, "slinkFailureDuration", 1f);
		B.Set(abilities, "slinkCooldown", 1f);
		B.Set(abilities, "slinkFailureCooldown", 1f);
		B.Set(abilities, "slinkFMOD", "Slink");
		B.Set(abilities, "slinkFailureFMODNick", "SlinkFail");
		B.Set(abilities, "slinkIcon", B.Object("SlinkIcon", UIRoot));
		B.Set(abilities, "slinkIconFail", B.Object("SlinkIconFail", UIRoot));
		B.Set(abilities, "postCombatRunDuration", 2f);
		B.Set(abilities, "postCombatVictoryDuration", 3f);

		B.Set(go.GetComponent<FieldPlayerControl>(), "directSwapUI", DirectSwap);
		B.Set(go.GetComponent<FieldPlayerControl>(), "menu", main.mainMenuUI);
		go.SetActive(true);
		return player;
	}

	// A FieldEntity on go with its graphic child (named "<go>Sprite"; the player's is "PlayerSprite") and shadow.
	public static FieldEntity Entity(GameObject go)
	{
		FieldEntity entity = go.GetComponent<FieldEntity>() ?? B.Add<FieldEntity>(go);
		entity.idleAnimation = "Idle";
		entity.sprite = Sprite(go.name + "Sprite", go.transform);
		entity.animator = B.Add<Animator>(entity.sprite.gameObject);
		entity.shadow = B.Object("Shadow", go.transform);
		entity.shadow.SetActive(true);
		entity.blackList = new List<Collider2D>();
		return entity;
	}

	public static SpriteRenderer Sprite(string name, Transform parent)
	{
		SpriteRenderer sprite = B.Child<SpriteRenderer>(name, parent);
		sprite.gameObject.SetActive(true);
		return sprite;
	}

	public static Collider2D Collider(string name, Transform parent, bool trigger, string tag)
	{
		BoxCollider2D box = B.Child<BoxCollider2D>(name, parent);
		box.isTrigger = trigger;
		if (tag != null)
			box.gameObject.tag = tag;
		box.gameObject.SetActive(true);
		return box;
	}

	static void ActivateTree(GameObject go)
	{
		foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
			t.gameObject.SetActive(true);
	}
}

// The Dialogue System's ProximitySelector on the player's usable selector: a Usable whose collider the selector's
// trigger touches is selected (its select/deselect events go to UsableEvents), and Interact uses it (the use event
// goes to UsableEvents.OnUse, then the usable's OnUse message, with this object as the user).
public class UseSelector : MonoBehaviour
{
	Usable current;

	void OnTriggerEnter2D(Collider2D other)
	{
		Usable usable = other.GetComponent<Usable>();
		if (usable == null || !usable.enabled)
			return;
		current = usable;
		GetComponent<UsableEvents>().SelectUsable(usable);
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if (current == null || other.GetComponent<Usable>() != current)
			return;
		GetComponent<UsableEvents>().DeselectUsable(current);
		current = null;
	}

	void Update()
	{
		if (current != null && ReInput.players.GetPlayer(0).GetButtonDown("Interact") && !DialogueManager.isConversationActive)
		{
			GetComponent<UsableEvents>().OnUse(current);
			foreach (DialogueSystemTrigger trigger in current.GetComponents<DialogueSystemTrigger>())
				trigger.OnUse(transform);
		}
	}
}

// The Dialogue System's DialogueSystemEvents on the player: when the player takes part in a conversation (e.g. a
// warp zone's cutscene, fired by the player's collider), its start and end events go to UsableEvents.
public class PlayerDialogueEvents : MonoBehaviour
{
	void OnConversationStart(Transform other)
	{
		GetComponentInChildren<UsableEvents>(true).OnConversationStart(other);
	}

	void OnConversationEnd(Transform other)
	{
		GetComponentInChildren<UsableEvents>(true).OnConversationEnd(other);
	}
}

// The Save System's PositionSaver on the player, with "use player spawnpoint": when saved data is applied after a
// scene load, the player moves to the spawnpoint that the load named.
public class PlayerSpawnSaver : Saver
{
	public override string RecordData()
	{
		return "";
	}

	public override void ApplyData(string s)
	{
		if (SaveSystem.playerSpawnpoint != null)
			transform.position = SaveSystem.playerSpawnpoint.transform.position;
	}
}
