/*
 * Root object that holds references to the global systems, starts loading global assets, registers
 * a Lua condition function and rebuilds the core objects when the game restarts.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Audio;
using Core;
using Gamestore;
using Global.UI;
using Launch;
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.Articy;
using PixelCrushers.DialogueSystem.SequencerCommands;
using Saving;
using UnityEngine;

namespace Global
{
	public class GlobalMain : MonoBehaviour
	{
		[SerializeField] private GameObject corePrefab;
		public CoreInit core;
		public StatDamageCalculator damCalc;
		public GlobalUI globalUI;
		public AssetLoader assetLoader;
		public GameStrings gameStrings;
		public FMODSoundEvents fmodSoundEvents;
		public MusicPlayer mainMusicPlayer;
		public MusicPlayer titleMusicPlayer;
		public RewiredControllerMode rewired;
		public AnimationCurves curves;
		public GameSaver gameSaver;
		public Quitter quitter;
		public PlayTimer playTimer;
		public ConfigSettings config;
		public GamestoreManager gamestoreManager;
		public SaveMessage saveMessage;

		void Awake()
		{
			ArticyTools.InitializeLuaSubtables();
			
			// LoadAssets is async void, so Awake returns before the global sprites are in.
			LoadAssets();
			LuaHelper.Register("VariableCondition", this);
		}
		void Start()
		{

		}
		public void RestartGame()
		{
			FMODSoundEvents.ShutTheFuckUpFMOD();
			PixelCrushers.SaveSystem.RestartGame();
			StartCoroutine(RemakeCoreObjects());
		}
		// Live out any objects destroyed by scene change
		private IEnumerator RemakeCoreObjects()
		{
			Destroy(core.gameObject);

			// Waiting until the end of the frame lets the destroyed core object be removed before
			// its replacement is created.
			yield return new WaitForEndOfFrame();

			GameObject corePrefabInst = Instantiate(corePrefab, this.transform);
			corePrefabInst.name = "CoreObjects";
			// The new copy is detached to the scene root after creation, so it no longer follows
			// this object.
			corePrefabInst.transform.SetParent(null);
			core = corePrefabInst.GetComponent<CoreInit>();

            playTimer.gameObject.SetActive(false);
		}
		private void OnDestroy()
		{
			LuaHelper.Unregister("VariableCondition");
		}

		public bool VariableCondition(string varname)
		{
			// Reads the variable named varname, uses its string value as a second variable name
			// and returns that variable as a bool; e.g. if A holds "B" and B is true,
			// VariableCondition("A") returns true.
			PixelCrushers.DialogueSystem.Lua.Result result = DialogueLua.GetVariable(varname);
			result = DialogueLua.GetVariable(result.AsString);
			return result.AsBool;
		}

		private async void LoadAssets()
		{
			await LoadAssetsAsync();
		}

		private async Task LoadAssetsAsync()
		{
			await assetLoader.LoadGlobalAssets();
			DialogueManager.MasterDatabase.actors.ForEach((actor) => {
				// Only actors whose main portrait is a global sprite are updated. Their alternate
				// portraits are then looked up by name, and any missing one becomes null with a
				// logged error.
				if (assetLoader.IsSpriteGloballyLoaded(actor.portrait.name))
				{
					actor.SetGlobalPortraitSprite(assetLoader.GetGlobalSprite(actor.portrait.name));
					actor.alternatePortraits.ForEach((p) => { p.sprite = assetLoader.GetGlobalSprite(p.name); });
				}
			});
		}
	}
}
