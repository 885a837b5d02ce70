// The start: the TitleScreen scene's objects, and the title Animator's states and transitions (the controller asset
// in Unity; here a small table that AnimatorStates plays on the Animator's triggers).
using System;
using System.Collections;
using System.Collections.Generic;
using Global.UI;
using Launch;
using PixelCrushers.DialogueSystem;
using TitleScreen;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the whole title screen from code, then serves as a set of polls that drive and watch it.
/// The static properties keep what Build made, so StartGame needs Build to have run first, while
/// Shown and Settled test UI for null before using the rest.
/// </summary>
public static class TitleScene
{
	/// <summary>
	/// Number of save slots. Each becomes one CassetteTapes with two tapes, and left and right
	/// navigation wraps around this count.
	/// </summary>
	public const int Slots = 3;

	public static TitleScreenUI UI { get; private set; }
	public static GameObject RootMenu { get; private set; }
	public static GameObject PlayMenu { get; private set; }
	public static ConfigUI Config { get; private set; }
	public static List<CassetteTapes> Tapes { get; private set; }
	public static TextMeshProUGUI Version { get; private set; }
	public static AnimatorStates States { get; private set; }

	public static void Build()
	{
		// This object holds both the Animator whose triggers the buttons set and, further down,
		// the AnimatorStates table that turns those triggers into state changes, so every menu
		// move goes through it.
		GameObject go = global::Build.Object("TitleScreen", null, typeof(Animator), typeof(TitleScreenUI));
		Animator animator = go.GetComponent<Animator>();
		TitleScreenUI ui = go.GetComponent<TitleScreenUI>();
		ui.stateMachine = animator;
		UI = ui;
		Quitter quitter = go.AddComponent<Quitter>();

		GameObject camera = global::Build.Object("Main Camera", null, typeof(Camera));
		// Unity's Camera.main finds cameras by the MainCamera tag, so code asking for the main
		// camera gets this one.
		camera.tag = "MainCamera";
		camera.SetActive(true);

		RootMenu = global::Build.Object("RootMenu", go.transform);
		// Play and Options change no menu themselves: they only set a trigger, and the Move table
		// below decides what that trigger does in the current state.
		Button play = MakeButton("Play", RootMenu.transform, "Play", () => animator.SetTrigger("Play"));
		Button options = MakeButton("Options", RootMenu.transform, "Options", () => animator.SetTrigger("Config"));
		Button quit = MakeButton("Quit", RootMenu.transform, "Quit", quitter.QuitGame);
		global::Build.Chain(false, play, options, quit);
		GameObject version = global::Build.Object("Version", RootMenu.transform, typeof(TextMeshProUGUI), typeof(VersionNumberText));
		Version = version.GetComponent<TextMeshProUGUI>();
		global::Build.Set(version.GetComponent<VersionNumberText>(), "versionText", Version);
		version.SetActive(true);

		PlayMenu = global::Build.Object("PlayMenu", go.transform);
		Tapes = new List<CassetteTapes>();
		// All slots are built before any linking, because the next loop reaches across to
		// neighbouring slots, including from slot 0 to slot 2.
		for (int slot = 0; slot < Slots; slot++)
			Tapes.Add(BuildSlot(slot, PlayMenu.transform));
		for (int slot = 0; slot < Slots; slot++)
			foreach (LoadGameFile file in Tapes[slot].files)
			{
				// Navigation is a struct returned by value, so it is copied, changed and written
				// back; changing the copy alone would leave the button as it was.
				Navigation nav = file.button.navigation;
				// Adding Slots before the modulo keeps the index from going negative, since C# %
				// keeps the sign. Slot 0 gets left (0+3-1)%3 = 2 and right 1; slot 2 gets left 1
				// and right 3%3 = 0. Both tapes of a slot point at the neighbours' first tape.
				nav.selectOnLeft = Tapes[(slot + Slots - 1) % Slots].files[0].button;
				nav.selectOnRight = Tapes[(slot + 1) % Slots].files[0].button;
				file.button.navigation = nav;
			}

		Config = BuildConfig(go.transform, animator);
		// The title's music, which the scene plays on the main music player as it starts.
		GameObject music = CombatScene.Cutscene("TitleMusic", go.transform, "PlayMusic(MainMusicPlayer, TitleTheme)");
		// Set before the object is activated here, so the trigger fires in its Start and the title
		// theme begins with the scene.
		music.GetComponent<DialogueSystemTrigger>().trigger = DialogueSystemTriggerEvent.OnStart;
		music.SetActive(true);

		// Nothing here activates this object. Its LaunchCutscene starts fading and then loading
		// the game on OnEnable, so enabling it is what launches.
		GameObject cutscene = global::Build.Object("LaunchCutscene", go.transform);
		cutscene.AddComponent<LaunchCutscene>().title = ui;
		global::Build.Set(ui, "launchCutscene", cutscene);
		global::Build.Set(ui, "rootMenu", RootMenu);
		global::Build.Set(ui, "playMenu", PlayMenu);
		global::Build.Set(ui, "playButton", play.gameObject);
		global::Build.Set(ui, "tapes", Tapes);
		global::Build.Set(ui, "musicFadeTime", 0.5f);
		global::Build.Set(ui, "mainMusicDuckVolume", 0.3f);
		ui.configMenu = Config;

		// A factory rather than one behaviour, so each state handed it can make its own Back
		// behaviour.
		Func<StateMachineBehaviour> back = () => global::Build.Back();
		// State names each state and its behaviours, and Move(from, trigger, to) gives the
		// transitions. One trigger means different things by state: Play from Root opens PlayMenu,
		// but from PlayMenu it goes to Launch. BackButton climbs one level, for example Rebinding
		// to Config to Root. Launch has no Move out.
		States = go.AddComponent<AnimatorStates>()
			.State("Root", global::Build.Behaviour<TitleScreenRoot>)
			.State("PlayMenu", global::Build.Behaviour<TitleScreen.PlayMenu>, back)
			.State("DeleteConfirm", back)
			.State("Config", global::Build.Behaviour<TitleConfigMenu>, back)
			.State("Rebinding", () => global::Build.Back(() => CommonObjects.GetGlobalUI().CloseBindingWindow()))
			.State("Launch")
			.Move("Root", "Play", "PlayMenu")
			.Move("Root", "Config", "Config")
			.Move("PlayMenu", "BackButton", "Root")
			.Move("PlayMenu", "Delete", "DeleteConfirm")
			.Move("PlayMenu", "Play", "Launch")
			.Move("DeleteConfirm", "BackButton", "PlayMenu")
			.Move("Config", "BackButton", "Root")
			.Move("Config", "Rebinding", "Rebinding")
			.Move("Rebinding", "BackButton", "Config");

		// Only RootMenu and the root object are activated here; PlayMenu and the config menu get
		// no SetActive in Build.
		RootMenu.SetActive(true);
		go.SetActive(true);
	}

	/// <summary>
	/// Builds one slot: two tapes stacked up and down that name each other as otherTape, and a
	/// No/Yes delete confirmation. The object is numbered from 1 (Slot1) while the slot field stays
	/// 0-based.
	/// </summary>
	static CassetteTapes BuildSlot(int slot, Transform parent)
	{
		GameObject go = global::Build.Object("Slot" + (slot + 1), parent);
		CassetteTapes tapes = go.AddComponent<CassetteTapes>();
		global::Build.Set(tapes, "slot", slot);
		LoadGameFile a = BuildTape(slot, "TapeA", go.transform);
		LoadGameFile b = BuildTape(slot, "TapeB", go.transform);
		global::Build.Set(a, "otherTape", b);
		global::Build.Set(b, "otherTape", a);
		// Only up and down are set here; left and right come from Build once every slot exists.
		Navigation nav = a.button.navigation;
		nav.selectOnDown = b.button;
		a.button.navigation = nav;
		nav = b.button.navigation;
		nav.selectOnUp = a.button;
		b.button.navigation = nav;
		tapes.files = new List<LoadGameFile> { a, b };

		GameObject confirm = global::Build.Object("DeleteConfirmation", go.transform);
		// No comes first in the chain and is the one stored as deleteFirstOption; Yes deletes
		// through tapes.DeleteFile.
		Button no = MakeButton("No", confirm.transform, "No", tapes.Back);
		Button yes = MakeButton("Yes", confirm.transform, "Yes", tapes.DeleteFile);
		global::Build.Chain(false, no, yes);
		global::Build.Set(tapes, "deleteConfirmation", confirm);
		global::Build.Set(tapes, "deleteFirstOption", no.gameObject);
		global::Build.Set(tapes, "udArrow", global::Build.Object("UDArrow", go.transform));
		go.SetActive(true);
		return tapes;
	}

	/// <summary>
	/// Builds one tape. Its button loads its file on click and, through SelectEvent, calls
	/// file.Select when the EventSystem selects it. It also gets the text, photo, reel and icon
	/// objects that LoadGameFile is given by field name.
	/// </summary>
	static LoadGameFile BuildTape(int slot, string name, Transform parent)
	{
		GameObject go = global::Build.Object(name, parent, typeof(Button), typeof(LoadGameFile), typeof(SelectEvent));
		LoadGameFile file = go.GetComponent<LoadGameFile>();
		file.button = go.GetComponent<Button>();
		file.button.onClick = global::Build.Event(file.LoadFile);
		go.GetComponent<SelectEvent>().onSelect = global::Build.Event(file.Select);
		global::Build.Set(file, "slot", slot);
		// Each of these four fields gets an empty text child of the same name.
		foreach (string text in new[] { "areaName", "playTime", "bandLevel", "mainGigTitle" })
			global::Build.Set(file, text, Text(text, go.transform, ""));
		GameObject photo = global::Build.Object("Photo", go.transform, typeof(CanvasGroup));
		global::Build.Set(file, "photoCanvasGroup", photo.GetComponent<CanvasGroup>());
		List<Image> photos = new List<Image>();
		foreach (string ch in GlobalScene.CharNames)
			photos.Add(global::Build.Child<Image>(ch, photo.transform));
		global::Build.Set(file, "photoCharacters", photos);
		global::Build.Set(file, "tapeReelLeft", global::Build.Object("ReelLeft", go.transform).transform);
		global::Build.Set(file, "tapeReelRight", global::Build.Object("ReelRight", go.transform).transform);
		global::Build.Set(file, "tapeReelScaleMin", 0.5f);
		global::Build.Set(file, "tapeReelScaleMax", 1f);
		foreach (string ch in GlobalScene.CharNames)
		{
			List<Sprite> portraits = new List<Sprite>();
			// i runs 2, 3, 4, giving three sprites per character. A name N gives N_Photo2 to
			// N_Photo4, stored in the field named by N lowercased plus Portraits.
			for (int i = 2; i < 5; i++)
				portraits.Add(new Sprite { name = ch + "_Photo" + i });
			global::Build.Set(file, ch.ToLowerInvariant() + "Portraits", portraits);
		}
		global::Build.Set(file, "fileContainer", global::Build.Child<Animator>("FileContainer", go.transform));
		global::Build.Set(file, "cassetteGroup", global::Build.Child<Animator>("CassetteGroup", go.transform));
		global::Build.Set(file, "autosaveIcon", global::Build.Object("AutosaveIcon", go.transform));
		global::Build.Set(file, "manualSaveIcon", global::Build.Object("ManualSaveIcon", go.transform));
		global::Build.Set(file, "layerWeight", 1f);
		// Every direct child is activated except those whose names end in Icon (the autosave and
		// manual save icons), which are left as Build.Object made them.
		foreach (Transform child in go.transform)
			if (!child.name.EndsWith("Icon"))
				child.gameObject.SetActive(true);
		foreach (Transform child in photo.transform)
			child.gameObject.SetActive(true);
		go.SetActive(true);
		return file;
	}

	/// <summary>
	/// Builds the options menu. Each control's change event calls the matching ConfigUI method, the
	/// controls are chained in the listed order, and ConfigUI is given the title's state machine.
	/// </summary>
	static ConfigUI BuildConfig(Transform parent, Animator stateMachine)
	{
		GameObject go = global::Build.Object("ConfigMenu", parent);
		ConfigUI config = go.AddComponent<ConfigUI>();
		Toggle fullscreen = MakeSelectable<Toggle>("Fullscreen", go.transform);
		TMP_Dropdown resolution = MakeSelectable<TMP_Dropdown>("Resolution", go.transform);
		TMP_Dropdown quality = MakeSelectable<TMP_Dropdown>("Quality", go.transform);
		Toggle vSync = MakeSelectable<Toggle>("VSync", go.transform);
		Slider music = MakeSelectable<Slider>("MusicVolume", go.transform);
		Slider sfx = MakeSelectable<Slider>("SFXVolume", go.transform);
		Slider voice = MakeSelectable<Slider>("VoiceVolume", go.transform);
		Button keyboard = MakeButton("Keyboard", go.transform, "Keyboard", config.ClickKeyboardRebind);
		Button controller = MakeButton("Controller", go.transform, "Controller", config.ClickControllerRebind);
		global::Build.Chain(false, fullscreen, resolution, quality, vSync, music, sfx, voice, keyboard, controller);
		// These listeners also run when code sets a control's value, since setting value raises
		// onValueChanged in Unity UI.
		fullscreen.onValueChanged.AddListener(config.EnableFullscreen);
		resolution.onValueChanged.AddListener(config.ApplyResolution);
		quality.onValueChanged.AddListener(config.ApplyQuality);
		vSync.onValueChanged.AddListener(config.EnableVSync);
		foreach (Slider s in new[] { music, sfx, voice })
			s.maxValue = 100f;
		music.onValueChanged.AddListener(config.SetMusicVolume);
		sfx.onValueChanged.AddListener(config.SetSFXVolume);
		voice.onValueChanged.AddListener(config.SetVoiceVolume);
		global::Build.Set(config, "fullscreenCheckbox", fullscreen);
		global::Build.Set(config, "resolutionDropdown", resolution);
		global::Build.Set(config, "qualityDropdown", quality);
		global::Build.Set(config, "vSyncCheckbox", vSync);
		global::Build.Set(config, "musicVolume", music);
		global::Build.Set(config, "sfxVolume", sfx);
		global::Build.Set(config, "voiceVolume", voice);
		global::Build.Set(config, "keyboardButton", keyboard.gameObject);
		global::Build.Set(config, "controllerButton", controller.gameObject);
		global::Build.Set(config, "stateMachine", stateMachine);
		return config;
	}

	static TextMeshProUGUI Text(string name, Transform parent, string text)
	{
		TextMeshProUGUI t = global::Build.Child<TextMeshProUGUI>(name, parent);
		t.text = text;
		t.gameObject.SetActive(true);
		return t;
	}

	/// <summary>
	/// Makes a named Selectable with a Label text child and activates it. The label shows the
	/// control's own name when label is null.
	/// </summary>
	static T MakeSelectable<T>(string name, Transform parent, string label = null) where T : Selectable
	{
		T s = global::Build.Child<T>(name, parent);
		Text("Label", s.transform, label ?? name);
		s.gameObject.SetActive(true);
		return s;
	}

	static Button MakeButton(string name, Transform parent, string label, Action onClick)
	{
		Button b = MakeSelectable<Button>(name, parent, label);
		b.onClick = global::Build.Event(onClick);
		return b;
	}

	// The title menu shows: the root menu is up with a button selected.
	public static bool Shown()
	{
		// UI is tested first, so a call before Build gives false rather than touching RootMenu.
		// The selection must be a direct child of RootMenu, so a selected tape or config control
		// gives false.
		return UI != null && RootMenu.activeInHierarchy && EventSystem.current != null
			&& EventSystem.current.currentSelectedGameObject != null
			&& EventSystem.current.currentSelectedGameObject.transform.parent == RootMenu.transform;
	}

	// Loads the given slot's newest file (empty: a new game) from the title, as the player would (Play, then the
	// slot's first tape), and runs frames until the Field scene and the map are loaded.
	public static bool StartGame(int slot)
	{
		// Play moves to PlayMenu only from Root, so the title should be Shown first; from PlayMenu
		// the same trigger would go to Launch.
		UI.stateMachine.SetTrigger("Play");
		// Waits up to 120 for the play menu to be up with something selected before touching the
		// tapes.
		if (!Engine.RunUntil(() => PlayMenu.activeInHierarchy && EventSystem.current.currentSelectedGameObject != null, 120))
			return false;
		// files[0] is the slot's tape A. The slot must be 0 to Slots-1, or the list indexer
		// throws.
		Tapes[slot].files[0].LoadFile();
		// Then waits up to 1200 for FieldLoaded.
		return Engine.RunUntil(FieldLoaded, 1200);
	}

	// Nothing is on its way: the launch cutscene is not playing and a Field scene being loaded has its map.
	public static bool Settled()
	{
		// States.Current stays Launch once Play is set in the play menu, as that state has no Move
		// out. States is read only after UI shows that Build ran.
		if (UI != null && States.Current == "Launch")
			return false;
		// With no Field scene loaded this is true, as on the title itself; with one loaded it
		// waits for the map and the play timer.
		return !SceneManager.GetSceneByName("Field").isLoaded || FieldLoaded();
	}

	// The Field scene and a map (a scene other than Global, Field, Combat and the title) are loaded, and the player
	// is in place (the map's data applied).
	public static bool FieldLoaded()
	{
		bool field = false, map = false;
		// Any loaded scene outside the listed names counts as the map. Global, TitleScreen and
		// Field alone give false; one more scene makes map true, and the play timer's object must
		// then be active too.
		for (int i = 0; i < SceneManager.sceneCount; i++)
		{
			string name = SceneManager.GetSceneAt(i).name;
			if (name == "Field")
				field = true;
			else if (name != "Global" && name != "TitleScreen" && name != "Combat" && name != "" && name != "DontDestroyOnLoad")
				map = true;
		}
		return field && map && CommonObjects.GetGlobal().playTimer.gameObject.activeSelf;
	}
}

// The UI event a scene sets on a selectable (an EventTrigger's Select entry).
public class SelectEvent : MonoBehaviour, ISelectHandler
{
	public UnityEvent onSelect;

	/// <summary>
	/// Called by the EventSystem when this object becomes selected; the event data is not passed
	/// on.
	/// </summary>
	public void OnSelect(BaseEventData eventData)
	{
		onSelect.Invoke();
	}
}

// The launch cutscene (a timeline in the scene): once shown it plays, fading out and stopping the play menu's tape
// music, and its end calls TitleScreenUI.LoadGame.
public class LaunchCutscene : MonoBehaviour
{
	public TitleScreenUI title;
	/// <summary>
	/// In seconds. The fade and the wait before LoadGame both use it, so loading starts as the
	/// music fade ends.
	/// </summary>
	public float length = 1f;

	void OnEnable()
	{
		StartCoroutine(Play());
	}

	IEnumerator Play()
	{
		CommonObjects.GetGlobal().titleMusicPlayer.FadeParameter("MusicVolume", -1f, 0f, length, "stop");
		// WaitForSeconds counts scaled time, so a Time.timeScale of 0 holds LoadGame back until it
		// changes.
		yield return new WaitForSeconds(length);
		title.LoadGame();
	}
}
