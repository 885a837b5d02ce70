// The start: the map scenes ("Town" and "Beach"), each under one root tagged MapRoot, with the field enemies' AI
// Animator controller played by AnimatorStates; and the part of an engine asset their objects hold in the scene (the
// Dialogue System trigger's OnTriggerEnter event).
using System.Collections.Generic;
using Field;
using Field.AI;
using Audio;
using Global;
using Pathfinding;
using Pixelplacement;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.AddressableAssets;
using B = Build;

public static class MapScenes
{
	public static void Build(string name)
	{
		if (name != "Town" && name != "Beach")
			return;
		GameObject root = B.Object(name);
		root.tag = "MapRoot";
		B.Child<AstarPath>("Navmesh", root.transform).gameObject.SetActive(true);
		TravelSpot(name, root.transform, 0, -3);
		Point(name == "Town" ? "Start" : "FromTown", root.transform, name == "Town" ? 0 : 5, 0);
		Point("FromBeach", root.transform, -5, 0);
		CelestialEnabler sky = B.Child<CelestialEnabler>("Sky", root.transform);
		B.Set(sky, "enableCelestialSky", name == "Town");
		sky.gameObject.SetActive(true);
		// The area's music (its Music.<area> variable), which the map plays on the main music player as it starts.
		GameObject music = CombatScene.Cutscene("AreaMusic", root.transform, "PlayMusic(MainMusicPlayer, [var=Music." + name + "])");
		music.GetComponent<DialogueSystemTrigger>().trigger = DialogueSystemTriggerEvent.OnStart;
		music.SetActive(true);
		if (name == "Town")
		{
			Warp("ToBeach", root.transform, -8, 0, "Beach", "FromTown");
			Npc("Bob", root.transform, 3, 0, "Town/Bob");
			B.Add<BusEnemy>(Enemy("Slime1", root.transform, 0, 8, "[Enemy] Slime").gameObject);
			Enemy("Slime2", root.transform, -8, 8, "[Enemy] Slime", typeof(ErraticIdleMovement), typeof(ChargeReactive), typeof(ReturnNoPath));
			Enemy("Slime3", root.transform, 16, 0, "[Enemy] Slime", typeof(WarpIdleMovement), typeof(FleeReactive), typeof(WarpReturnMovement));
			Enemy("Slime4", root.transform, -16, 0, "[Enemy] Slime", typeof(NoIdleMovement), typeof(ChaseNoPathReactive), typeof(ReturnToPatrolArea));
			PathEnemy(root.transform);
			BusCounts counts = B.Add<BusCounts>(root);
			foreach (string list in new[] { "flauntVariableNames", "harpleenVariableNames", "ravestoneVariableNames", "twinkleVariableNames" })
				B.Set(counts, list, new List<string> { "Slime1" });
			House(root.transform, 0, -10);
			Platform(root.transform, 10, 10);
			Snowfield(root.transform, 20, -10);
			B.Set(Zone<ForcePush>("Fan", root.transform, -10, 10).GetComponent<ForcePush>(), "forceMultiplier", 10f);
			Zone<CrowdsurfTrigger>("Crowd", root.transform, -10, -10);
			LayerChange stairs = Zone<LayerChange>("Stairs", root.transform, 10, -10).GetComponent<LayerChange>();
			B.Set(stairs, "layer", "Foreground");
			B.Set(stairs, "sortingLayer", "Foreground");
			BandStops(root.transform);
		}
		else
		{
			Warp("ToTown", root.transform, 8, 0, "Town", "FromBeach");
		}
		Cutscenes(root.transform, name);
		root.SetActive(true);
	}

	// The objects the map's conversations and cutscenes use. Town: the roadie (Roadie Intro: items, gig popup, hot tip,
	// slow motion), a door to kick (door stats), a lamp, the Beach Trip zone on the way to the beach warp (with the spot
	// the band walks to and Bob's stroll), and the radio in the house (on its Indoor layer; indoor music; it shows the
	// kitchen). Beach: the stage (Stage Fright) with its curtain.
	static void Cutscenes(Transform root, string map)
	{
		if (map == "Beach")
		{
			Usable(Point("Stage", root, 2, 0), "Stage", "Beach/Stage");
			SpriteGroup curtain = B.Child<SpriteGroup>("StageCurtain", root);
			curtain.transform.position = new Vector3(2, 1, 0);
			FieldScene.Sprite("Curtain", curtain.transform);
			curtain.gameObject.SetActive(true);
			return;
		}
		Npc("Roadie", root, 4, -2, "Roadie Intro");
		Usable(Point("ShedDoor", root, -4, -2), "Door", "Town/Door").luaCode = "Variable[\"Door.KickTotal\"] = Variable[\"Door.KickTotal\"] + 1";
		Lamp(root, -2, 2);

		GameObject zone = Point("BeachTrip", root, -6.5f, 0);
		BoxCollider2D box = B.Add<BoxCollider2D>(zone);
		box.isTrigger = true;
		box.size = new Vector2(1, 4);
		B.Add<DialogueSystemTrigger>(zone).conversation = "Cutscenes/Beach Trip";
		B.Add<TriggerOnEnter>(zone).acceptedTag = "Player";
		Point("BeachTripSpot", root, -6.5f, 1.5f);
		Spline stroll = B.Child<Spline>("BobStroll", root);
		Point("From", stroll.transform, 3, 0).AddComponent<SplineAnchor>();
		Point("To", stroll.transform, -4, 1).AddComponent<SplineAnchor>();
		stroll.gameObject.SetActive(true);

		Transform house = root.Find("House");
		GameObject radio = Point("Radio", house, -1, -12);
		radio.SetActive(false);
		CircleCollider2D area = B.Add<CircleCollider2D>(radio);
		area.isTrigger = true;
		area.radius = 2f;
		MusicRadius music = B.Add<MusicRadius>(radio);
		B.Set(music, "self", area);
		B.Set(music, "fmodEvent", "BlankTape");
		B.Set(music, "innerRadius", 0.5f);
		Usable(Point("RadioSet", radio.transform, -1, -12), "Radio", "House/Radio");
		radio.SetLayerChildren("Indoor");
		radio.SetActive(true);
		Point("KitchenSpot", house, 4, -12);
	}

	// A usable object (a trigger box the player's selector picks up) whose use starts the conversation.
	static DialogueSystemTrigger Usable(GameObject go, string label, string conversation)
	{
		BoxCollider2D box = B.Add<BoxCollider2D>(go);
		box.isTrigger = true;
		B.Add<Usable>(go).overrideName = label;
		DialogueSystemTrigger trigger = B.Add<DialogueSystemTrigger>(go);
		trigger.conversation = conversation;
		return trigger;
	}

	// A street lamp: its sorting order follows its height, its animation starts at a random offset and speed, its clip's
	// event picks a random variant, and one of its two looks is lit at random.
	static void Lamp(Transform parent, float x, float y)
	{
		GameObject lamp = B.Object("Lamp", parent, typeof(SpriteRenderer), typeof(GraphicalPriority), typeof(Animator), typeof(AnimatorFloatSetter),
			typeof(AnimatorIntSetter), typeof(RandomActivator), typeof(ClipEvents));
		lamp.transform.position = new Vector3(x, y, 0);
		B.Set(lamp.GetComponent<AnimatorFloatSetter>(), "paramSets", new List<AnimatorFloatSetter.Set>
		{
			new AnimatorFloatSetter.Set { settings = AnimatorFloatSetter.Settings.OnAwake, parameterName = "Offset", min = 0f, max = 1f },
			new AnimatorFloatSetter.Set { settings = AnimatorFloatSetter.Settings.OnEnable, parameterName = "Speed", min = 0.8f, max = 1.2f }
		});
		AnimatorIntSetter variant = lamp.GetComponent<AnimatorIntSetter>();
		variant.parameterName = "Variant";
		variant.min = 1;
		variant.max = 4;
		lamp.GetComponent<RandomActivator>().activateObjects = new List<RandomActivator.ActivateObject>
		{
			new RandomActivator.ActivateObject { obj = B.Object("Lit", lamp.transform) },
			new RandomActivator.ActivateObject { obj = B.Object("Flickering", lamp.transform) }
		};
		lamp.AddComponent<AnimatorStates>().State("Glow");
		lamp.GetComponent<ClipEvents>().events = new[] { "Glow", "SetParametersRandom" };
		lamp.SetActive(true);
	}

	static GameObject Point(string name, Transform parent, float x, float y)
	{
		GameObject go = B.Object(name, parent);
		go.transform.position = new Vector3(x, y, 0);
		go.SetActive(true);
		return go;
	}

	// The fast-travel spot (a usable): using it names this map's destination as the current one and opens the
	// fast-travel screen until it closes.
	static void TravelSpot(string map, Transform parent, float x, float y)
	{
		Usable(Point(map + "TravelSpot", parent, x, y), "Fast Travel", "Warps/FastTravel").luaCode = "Variable[\"Common.CurrentFastTravel\"] = \"" + map + "Travel\"";
	}

	static GameObject Zone<T>(string name, Transform parent, float x, float y) where T : Component
	{
		GameObject go = Point(name, parent, x, y);
		BoxCollider2D box = B.Add<BoxCollider2D>(go);
		box.isTrigger = true;
		box.size = new Vector2(2, 2);
		B.Add<T>(go);
		return go;
	}

	// A warp zone: touching it primes the warp and plays the warp cutscene.
	static void Warp(string name, Transform parent, float x, float y, string map, string spawn)
	{
		GameObject go = B.Object(name, parent, typeof(BoxCollider2D), typeof(MapWarp), typeof(DialogueSystemTrigger), typeof(TriggerOnEnter));
		go.transform.position = new Vector3(x, y, 0);
		go.GetComponent<BoxCollider2D>().isTrigger = true;
		MapWarp warp = go.GetComponent<MapWarp>();
		warp.destinationMap = map;
		warp.destinationObject = spawn;
		warp.destinationArea = map;
		warp.facing = map == "Town" ? -1 : 1;
		DialogueSystemTrigger trigger = go.GetComponent<DialogueSystemTrigger>();
		trigger.sequence = "SendMessage(PrimeWarp,,listener)";
		trigger.conversation = "Warps/Warp";
		go.GetComponent<TriggerOnEnter>().acceptedTag = "Player";
		go.SetActive(true);
	}

	static void Npc(string name, Transform parent, float x, float y, string conversation)
	{
		GameObject go = B.Object(name, parent, typeof(BoxCollider2D), typeof(FieldNPC), typeof(Usable), typeof(DialogueSystemTrigger));
		go.tag = "NPC";
		go.transform.position = new Vector3(x, y, 0);
		go.GetComponent<BoxCollider2D>().isTrigger = true;
		FieldScene.Entity(go);
		go.GetComponent<Usable>().overrideName = name;
		go.GetComponent<Usable>().autoFaceOnUse = true;
		DialogueSystemTrigger trigger = go.GetComponent<DialogueSystemTrigger>();
		trigger.conversation = conversation;
		B.Set(go.GetComponent<FieldNPC>(), "trigger", trigger);
		go.SetActive(true);
	}

	// A field enemy: its body, encounter trigger and AI object (by default: roam, chase and return through the A*
	// stand-in; or the given idle, reactive and return movements).
	public static FieldEnemy Enemy(string name, Transform parent, float x, float y, string articyName, params System.Type[] ai)
	{
		if (ai.Length == 0)
			ai = new[] { typeof(RoamIdleMovement), typeof(ChaseReactive), typeof(ReturnToPatrolArea) };
		GameObject go = B.Object(name, parent, typeof(Rigidbody2D), typeof(FieldEntity), typeof(FieldEnemy), typeof(AIPath), typeof(AIDestinationSetter));
		go.tag = "EnemyEncounter";
		go.transform.position = new Vector3(x, y, 0);
		FieldEntity entity = FieldScene.Entity(go);
		entity.path = go.GetComponent<AIPath>();
		// The agent stands until the AI sends it somewhere (FieldEntity's idle moves drive the body meanwhile).
		entity.path.canMove = entity.path.canSearch = false;
		entity.aiDestination = go.GetComponent<AIDestinationSetter>();
		FieldEnemy enemy = go.GetComponent<FieldEnemy>();
		Collider2D collision = FieldScene.Collider("Collision", go.transform, false, null);
		B.Add<PhysicsPersist>(collision.gameObject);
		B.Set(enemy, "collision", collision);
		B.Set(enemy, "entity", entity);
		B.Set(enemy, "enemyArticyName", articyName);
		B.Set(enemy, "encounterObject", B.Object("EncounterObject", go.transform));
		B.Set(enemy, "shockwaveEffect", B.Object("ShockwaveEffect", go.transform));
		B.Set(enemy, "exclamation", B.Object("Exclamation", go.transform));

		GameObject encounter = B.Object("Encounter", go.transform, typeof(BoxCollider2D), typeof(FieldEnemyEncounter), typeof(DialogueSystemTrigger), typeof(TriggerOnEnter));
		encounter.GetComponent<BoxCollider2D>().isTrigger = true;
		B.Set(enemy, "encounterTrigger", encounter.GetComponent<BoxCollider2D>());
		FieldEnemyEncounter fight = encounter.GetComponent<FieldEnemyEncounter>();
		fight.troopData = ScriptableObject.CreateInstance<TroopData>();
		fight.troopData.troopData = new List<TroopData.TroopPrefab> { new TroopData.TroopPrefab { troopAddr = new AssetReferenceGameObject("Troops/Slimes") } };
		fight.backgroundPrefabAddr = new AssetReferenceGameObject("Backgrounds/Town");
		B.Set(fight, "musicPlayer", "Combat");
		B.Set(fight, "musicTrack", "Battle");
		B.Set(fight, "victoryTrack", "Victory");
		B.Set(fight, "encounterSoundEffect", "Encounter");
		encounter.GetComponent<DialogueSystemTrigger>().sequence = "SendMessage(PrimeEncounter,,listener); SendMessage(PauseMusic,,MainMusicPlayer); SendMessage(StartCombat,,listener)";
		encounter.GetComponent<TriggerOnEnter>().acceptedTag = "PlayerEnemyBounding";
		encounter.SetActive(true);

		GameObject brain = B.Object("AI", go.transform, typeof(Animator), typeof(AICommon), typeof(EnemyAggro), ai[0], ai[1], ai[2]);
		brain.GetComponent<AICommon>().parentEntity = entity;
		EnemyAggro aggro = brain.GetComponent<EnemyAggro>();
		aggro.radius = 3f;
		B.Set(aggro, "enemy", enemy);
		B.Set(aggro, "aggroSoundFMODNick", "Aggro");
		Tune(brain.GetComponent(ai[0]), ("radius", 2f), ("pauseTimeMin", 0.5f), ("pauseTimeMax", 1f), ("moveTimeMin", 0.5f),
			("moveTimeMax", 1f), ("movementSpeed", 1f), ("idleAnimTimeMin", 0.5f), ("idleAnimTimeMax", 1f), ("invisibleTime", 0.3f));
		Tune(brain.GetComponent(ai[1]), ("radius", 6f), ("aggroPauseTime", 0.5f), ("timeOut", 3f), ("movementSpeed", 3f),
			("chargeTime", 0.5f), ("pauseTime", 0.5f));
		Tune(brain.GetComponent(ai[2]), ("pauseTime", 0.5f), ("movementSpeed", 2f), ("invisibleTime", 0.3f));
		B.Set(enemy, "AIAnimator", brain.GetComponent<Animator>());
		AIController(brain);
		brain.SetActive(true);
		go.SetActive(true);
		return enemy;
	}

	// The field enemies' AI Animator controller, played by AnimatorStates: Idle (patrol, watch) → AggroPause ("!") →
	// ReactiveMovement (chase) → ReturnPause → ReturnToPatrol → Idle.
	static void AIController(GameObject brain)
	{
		brain.AddComponent<AnimatorStates>()
			.State("Idle", B.Behaviour<IdleBehavior>, B.Behaviour<EnemyAggroBehavior>)
			.State("IdlePause", () => Delay("IdlePauseTimeMin", "IdlePauseTimeMax"), B.Behaviour<EnemyAggroBehavior>)
			.State("AggroPause", B.Behaviour<AggroExclamation>, () => Delay("AggroPauseTime", "AggroPauseTime"))
			.State("ReactiveMovement", B.Behaviour<ReactiveBehavior>)
			.State("ReactivePause", () => Delay("AggroPauseTime", "AggroPauseTime"))
			.State("ReturnPause", () => Delay("ReturnPauseTime", "ReturnPauseTime"))
			.State("ReturnToPatrol", B.Behaviour<ReturnToPatrolBehavior>)
			.Move("Idle", "Pause", "IdlePause").Move("Idle", "Aggro", "AggroPause")
			.Move("IdlePause", "Continue", "Idle").Move("IdlePause", "Aggro", "AggroPause")
			.Move("AggroPause", "Continue", "ReactiveMovement")
			.Move("ReactiveMovement", "Pause", "ReactivePause").Move("ReactiveMovement", "OutsideChaseRadius", "ReturnPause")
			.Move("ReactivePause", "Continue", "ReactiveMovement").Move("ReactivePause", "OutsideChaseRadius", "ReturnPause")
			.Move("ReturnPause", "Continue", "ReturnToPatrol")
			.Move("ReturnToPatrol", "ReturnDone", "Idle");
	}

	static MovementDelay Delay(string min, string max)
	{
		MovementDelay delay = ScriptableObject.CreateInstance<MovementDelay>();
		B.Set(delay, "pauseFloatMin", min);
		B.Set(delay, "pauseFloatMax", max);
		return delay;
	}

	// Where the band comes together: Ian and Briff, who join; Sal's shop and the beat booster; the tape deck
	// that saves; two treasures (a beat and money); the shrubs (two of a kind, a beat drop) and a python too strong to
	// beat yet.
	static void BandStops(Transform parent)
	{
		Npc("Ian", parent, -6, -6, "Town/Ian");
		Npc("Briff", parent, -9, -6, "Town/Briff");
		Npc("Sal", parent, 3, -6, "Town/Sal");
		Usable(Point("MODPOD666-X", parent, 6, -6), "MODPOD666-X", "Town/MODPOD");
		Usable(Point("Tape Deck", parent, -3, -6), "Tape Deck", "Town/Tape Deck");
		Usable(Point("Chest", parent, 9, -6), "Chest", "Town/Beat Chest");
		Usable(Point("Tip Jar", parent, 12, -6), "Tip Jar", "Town/Tip Jar");
		foreach ((string name, float x, string troop) in new[] { ("Shrubs", 6f, CombatScene.ShrubTroop), ("BigPython", -6f, CombatScene.BigPythonTroop) })
		{
			FieldEnemy enemy = Enemy(name, parent, x, -18, "[Enemy] Slime", typeof(NoIdleMovement), typeof(ChaseNoPathReactive), typeof(ReturnToPatrolArea));
			enemy.GetComponentInChildren<FieldEnemyEncounter>(true).troopData.troopData[0].troopAddr = new AssetReferenceGameObject(troop);
		}
	}

	// A slime that walks a line back and forth (a spline), and halfway stops for a second, where a trigger sets
	// Town.SlimeWaved.
	static void PathEnemy(Transform parent)
	{
		FieldEnemy enemy = Enemy("Slime5", parent, -20, 20, "[Enemy] Slime", typeof(PathIdleMovement), typeof(ChaseReactive), typeof(ReturnToPatrolArea));
		PathIdleMovement path = enemy.GetComponentInChildren<PathIdleMovement>(true);
		path.speed = 2f;
		path.pathSpline = B.Child<Spline>("Patrol", parent);
		Point("From", path.pathSpline.transform, -20, 20).AddComponent<SplineAnchor>();
		Point("To", path.pathSpline.transform, -14, 20).AddComponent<SplineAnchor>();
		path.pathSpline.gameObject.SetActive(true);
		DialogueSystemTrigger wave = Point("Wave", parent, -17, 20).AddComponent<DialogueSystemTrigger>();
		wave.luaCode = "Variable[\"Town.SlimeWaved\"] = true";
		PathIdleMovement.SequenceNode node = new PathIdleMovement.SequenceNode { timeToFire = 0.2f, triggerToFire = wave };
		path.waypoints = new List<PathIdleMovement.Waypoint>
		{
			new PathIdleMovement.Waypoint { percentage = 0.5f, pauseDuration = 1f, sequence = new List<PathIdleMovement.SequenceNode> { node } }
		};
	}

	// Sets those of the named fields that the component has (WarpIdleMovement's radius is a whole number).
	static void Tune(Component c, params (string field, object value)[] values)
	{
		foreach ((string field, object value) in values)
		{
			System.Reflection.FieldInfo f = c.GetType().GetField(field);
			if (f != null)
				f.SetValue(c, f.FieldType == typeof(int) ? (object)System.Convert.ToInt32(value) : value);
		}
	}

	// A house of two rooms on one floor: an entrance just inside the door, an exit just outside it and a door into the
	// second room. The rooms, the exit and the kitchen door are on the Indoor layer, which the outside's Default ignores.
	static void House(Transform parent, float x, float y)
	{
		int indoor = LayerMask.NameToLayer("Indoor");
		GameObject house = Point("House", parent, x, y);
		house.SetActive(false);
		Indoors indoors = B.Add<Indoors>(house);
		indoors.flipObjectData = new List<Indoors.FlipObjectData>();
		B.Set(indoors, "indoorObjectsMask", B.Child<SpriteMask>("ObjectsMask", house.transform));
		SpriteGroup exterior = B.Child<SpriteGroup>("Exterior", house.transform);
		SpriteRenderer wall = FieldScene.Sprite("Wall", exterior.transform);
		wall.sortingLayerName = "Objects";
		B.Set(indoors, "exterior", exterior);
		B.Set(indoors, "exteriorMainGraphic", wall);
		IndoorRoom hall = Room("Hall", house.transform, "BehindIndoorBackground0");
		IndoorRoom kitchen = Room("Kitchen", house.transform, "BehindIndoorBackground1");
		indoors.initialInterior = hall;
		B.Set(Zone<IndoorEntrance>("Entrance", house.transform, x, y + 0.5f).GetComponent<IndoorEntrance>(), "root", indoors);
		GameObject exit = Zone<IndoorExit>("Exit", house.transform, x, y + 4);
		B.Set(exit.GetComponent<IndoorExit>(), "root", indoors);
		GameObject door = Zone<IndoorRoomEntrance>("KitchenDoor", house.transform, x + 3, y - 3);
		B.Set(door.GetComponent<IndoorRoomEntrance>(), "root", kitchen);
		hall.gameObject.layer = kitchen.gameObject.layer = exit.layer = door.layer = indoor;
		// The walls (solid boxes), outside's and inside's: the one way in and out is the door in the top wall.
		foreach (int layer in new[] { 0, indoor })
			foreach ((float dx, float dy, float w, float h) in new[] { (-3f, 2.2f, 4f, 0.4f), (3f, 2.2f, 4f, 0.4f), (-4.8f, -1.3f, 0.4f, 7.4f),
				(4.8f, -1.3f, 0.4f, 7.4f), (0f, -4.8f, 10f, 0.4f) })
			{
				GameObject box = Point("Walls", house.transform, x + dx, y + dy);
				box.layer = layer;
				box.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
			}
		foreach (Transform t in house.GetComponentsInChildren<Transform>(true))
			t.gameObject.SetActive(true);
	}

	static IndoorRoom Room(string name, Transform parent, string backgroundLayer)
	{
		GameObject go = B.Object(name, parent, typeof(SpriteGroup), typeof(IndoorRoom));
		IndoorRoom room = go.GetComponent<IndoorRoom>();
		room.flipObjectData = new List<Indoors.FlipObjectData>();
		B.Set(room, "objectsToFlipActive", new List<GameObject>());
		B.Set(room, "innerBlackMask", B.Child<SpriteMask>("InnerBlack", go.transform));
		SpriteRenderer floor = FieldScene.Sprite("Floor", go.transform);
		floor.sortingLayerName = backgroundLayer;
		B.Set(room, "mainBGGraphic", floor);
		FieldScene.Sprite("Table", go.transform).sortingLayerName = backgroundLayer.Replace("Background", "Objects");
		return room;
	}

	// The snowman game: two snowballs, each spawning in a field of its own (the second up and to the right of the
	// first); they roll when pushed and grow, a big one rolled into the other makes a snowman (its conversation tells
	// the score); and the shelter they melt in.
	static void Snowfield(Transform parent, float x, float y)
	{
		Zone<SpecialIndoorEntrance>("Shelter", parent, x, y - 6);
		for (int i = 1; i <= 2; i++)
		{
			RandomPositionSpawner spawner = Point("Snowfield" + i, parent, x, y).AddComponent<RandomPositionSpawner>();
			spawner.gameObject.SetActive(false);
			CircleCollider2D area = Point("Area", spawner.transform, x + 2 * (i - 1), y + 2 * (i - 1)).AddComponent<CircleCollider2D>();
			area.isTrigger = true;
			spawner.gameObject.SetActive(true);
			GameObject go = B.Object("Snowball" + i, parent, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(UnityEngine.Rendering.SortingGroup), typeof(Snowball));
			Snowball ball = go.GetComponent<Snowball>();
			go.GetComponent<Rigidbody2D>().drag = 4f;
			go.GetComponent<UnityEngine.Rendering.SortingGroup>().enabled = false;
			SpriteRenderer sprite = FieldScene.Sprite("Ball", go.transform);
			B.Set(ball, "spawnChance", 1f);
			B.Set(ball, "body", go.GetComponent<Rigidbody2D>());
			B.Set(ball, "ballSprite", sprite);
			B.Set(ball, "ballPrio", B.Add<GraphicalPriority>(sprite.gameObject));
			B.Set(ball, "parent", go.transform);
			B.Set(ball, "ball", sprite.transform);
			B.Set(ball, "top", Point("Top", go.transform, 0, 0.5f).transform);
			B.Set(ball, "face", Point("Face", go.transform, 0, 0).transform);
			Spline spline = B.Child<Spline>("Roll", go.transform);
			Point("From", spline.transform, 0, 0).AddComponent<SplineAnchor>();
			Point("To", spline.transform, 0, 1).AddComponent<SplineAnchor>();
			spline.gameObject.SetActive(true);
			B.Set(ball, "spline", spline);
			DialogueSystemTrigger forming = B.Child<DialogueSystemTrigger>("Forming", go.transform);
			forming.trigger = DialogueSystemTriggerEvent.OnEnable;
			forming.conversation = "Town/Snowman";
			B.Set(ball, "formingConversation", forming.gameObject);
			B.Set(ball, "usable", B.Object("Usable", go.transform));
			B.Set(ball, "randSpawner", spawner);
			B.Set(ball, "sortingGroup", go.GetComponent<UnityEngine.Rendering.SortingGroup>());
			B.Set(ball, "growRate", 0.5f);
			B.Set(ball, "maxGraphicalPriorityOffset", 1f);
			B.Set(ball, "fadeOutTime", 0.5f);
			B.Set(ball, "rollSound", "SnowRoll");
			B.Set(ball, "rollSoundRate", 1f);
			go.SetActive(true);
		}
	}

	// A lift between A (10,10) and B (10,16) that waits at A for the player.
	static void Platform(Transform parent, float x, float y)
	{
		GameObject go = B.Object("Platform", parent, typeof(SpriteRenderer), typeof(MovingPlatform));
		go.transform.position = new Vector3(x, y, 0);
		Spline spline = B.Child<Spline>("Track", parent);
		Point("AnchorA", spline.transform, x, y).AddComponent<SplineAnchor>();
		Point("AnchorB", spline.transform, x, y + 6).AddComponent<SplineAnchor>();
		spline.gameObject.SetActive(true);
		MovingPlatform platform = go.GetComponent<MovingPlatform>();
		B.Set(platform, "spline", spline);
		B.Set(platform, "duration", 1f);
		B.Set(platform, "pausedTime", 0.5f);
		B.Set(platform, "doorTime", 0.25f);
		B.Set(platform, "activatePointAOnEnter", true);
		foreach (string end in new[] { "A", "B" })
		{
			GameObject zone = Zone<DialogueSystemTrigger>("Dock" + end, parent, x, end == "A" ? y : y + 6);
			B.Set(platform, "point" + end + "ZoneTrigger", zone.GetComponent<BoxCollider2D>());
			if (end == "A")
			{
				zone.GetComponent<DialogueSystemTrigger>().sequence = "SendMessage(ActivatePointA,,Platform)";
				B.Add<TriggerOnEnter>(zone).acceptedTag = "PlayerIndoorCollision";
			}
			B.Set(platform, "point" + end + "Door", Point("Door" + end, parent, x, end == "A" ? y - 1 : y + 7));
			B.Set(platform, "point" + end + "Layer", "Default");
			B.Set(platform, "point" + end + "SortingLayer", end == "A" ? "Objects" : "Foreground");
		}
		go.SetActive(true);
	}
}

// The Dialogue System trigger's OnTriggerEnter event: when a collider with the accepted tag enters this object's
// trigger, the object's DialogueSystemTriggers fire with that collider's object as the actor.
public class TriggerOnEnter : MonoBehaviour
{
	public string acceptedTag;

	void OnTriggerEnter2D(Collider2D other)
	{
		if (!other.CompareTag(acceptedTag))
			return;
		foreach (DialogueSystemTrigger trigger in GetComponents<DialogueSystemTrigger>())
			if (trigger.enabled)
				trigger.Fire(other.transform);
	}
}
