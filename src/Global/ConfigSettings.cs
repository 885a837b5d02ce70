/*
 * Keeps display and volume options, loads them from an INI file in the persistent data folder,
 * pushes them into Unity screen and quality settings and FMOD global parameters, and writes them
 * back. Awake sets defaults, reads the file with those defaults as fallbacks, then applies
 * everything. Update watches the real fullscreen mode and saves when it drifts from the stored
 * flag. The resolution is stored as an index into supportedResolutions, so that list must be
 * non-empty before any load, save or apply.
 */
using System.Collections.Generic;
using System.Linq;
using Global;
using Global.UI;
using Pathfinding.Util;
using UnityEngine;
using UnityEngine.Rendering;

namespace Global
{
	public class ConfigSettings : MonoBehaviour
	{
		public bool borderless;
		public int resolutionIndex;
		public int qualityIndex;
		public bool vSync;
		public int musicVolume;
		public int sfxVolume;
		public int voiceVolume;
		
		private INIParser iniFile;
		public List<Resolution> supportedResolutions;
		
		private string INIPath => Application.persistentDataPath + $"/config.ini";

		//sections and keys
		private const string DisplaySection = "Display";
		private const string WidthKey = "ScreenWidth";
		private const string HeightKey = "ScreenHeight";
		private const string VSyncKey = "VSync";
		private const string BorderlessKey = "BorderlessFullscreen";
		private const string QualityKey = "Quality";
		private const string VolumeSection = "Volume";
		private const string MusicVolKey = "MusicVolume";
		private const string SFXVolKey = "SFXVolume";
		private const string VoiceVolKey = "VoiceVolume";

		private void Awake()
		{
			var availableResolutions = Screen.resolutions;
			// Each entry is rebuilt from width and height only, so modes that differ only in
			// refresh rate become equal and Distinct keeps one of them, e.g. 1920x1080 at 60 Hz
			// and at 144 Hz.
			supportedResolutions = availableResolutions
				.Select(resolution => new Resolution { width = resolution.width, height = resolution.height })
				.Distinct().ToList();
			resolutionIndex = 0;
			borderless = Screen.fullScreenMode == FullScreenMode.ExclusiveFullScreen || Screen.fullScreenMode == FullScreenMode.FullScreenWindow;
			SetNearestResolution(Screen.currentResolution.width, Screen.currentResolution.height);
			qualityIndex = 1;
			vSync = true;
			musicVolume = 100;
			sfxVolume = 100;
			voiceVolume = 100;
			
			iniFile = new INIParser();
			// Loading must follow the defaults above, because each ReadValue falls back to the
			// current field value when its key is missing.
			LoadConfigFile();
			ApplyConfigSettings();
		}

		private void Update()
		{
			// Both exclusive and windowed fullscreen count as borderless; when the real mode
			// disagrees with the flag, the flag follows the screen and the change is saved.
			if (!borderless && (Screen.fullScreenMode == FullScreenMode.ExclusiveFullScreen || Screen.fullScreenMode == FullScreenMode.FullScreenWindow))
			{
				borderless = true;
				ApplyFullscreen();
				SaveConfigFile();
			}
			else if (borderless && (Screen.fullScreenMode == FullScreenMode.MaximizedWindow || Screen.fullScreenMode == FullScreenMode.Windowed))
			{
				borderless = false;
				ApplyFullscreen();
				SaveConfigFile();
			}
		}

		public void LoadConfigFile()
		{
			iniFile.Open(INIPath);
			borderless = iniFile.ReadValue(DisplaySection, BorderlessKey, borderless);
			int width = iniFile.ReadValue(DisplaySection, WidthKey, supportedResolutions[resolutionIndex].width);
			int height = iniFile.ReadValue(DisplaySection, HeightKey, supportedResolutions[resolutionIndex].height);
			// The saved width and height are mapped back through the list, so a saved size the
			// display no longer offers lands on the first entry at least as large.
			SetNearestResolution(width, height);
			qualityIndex = iniFile.ReadValue(DisplaySection, QualityKey, qualityIndex);
			vSync = iniFile.ReadValue(DisplaySection, VSyncKey, vSync);
			musicVolume = iniFile.ReadValue(VolumeSection, MusicVolKey, musicVolume);
			sfxVolume = iniFile.ReadValue(VolumeSection, SFXVolKey, sfxVolume);
			voiceVolume = iniFile.ReadValue(VolumeSection, VoiceVolKey, voiceVolume);
			iniFile.Close();
		}

		public void SaveConfigFile()
		{
			iniFile.Open(INIPath);
			iniFile.WriteValue(DisplaySection, BorderlessKey, borderless);
			iniFile.WriteValue(DisplaySection, WidthKey, supportedResolutions[resolutionIndex].width);
			iniFile.WriteValue(DisplaySection, HeightKey, supportedResolutions[resolutionIndex].height);
			iniFile.WriteValue(DisplaySection, QualityKey, qualityIndex);
			iniFile.WriteValue(DisplaySection, VSyncKey, vSync);
			iniFile.WriteValue(VolumeSection, MusicVolKey, musicVolume);
			iniFile.WriteValue(VolumeSection, SFXVolKey, sfxVolume);
			iniFile.WriteValue(VolumeSection, VoiceVolKey, voiceVolume);
			iniFile.Close();
		}

		public void ApplyConfigSettings()
		{
			ApplyResolutionSettings();
			ApplyQuality();
			ApplyVSync();
			ApplyMusicVolume();
			ApplySFXVolume();
			ApplyVoiceVolume();
		}

		public void ApplyFullscreen()
		{
			// The cursor is shown only in windowed mode.
			UIHelper.ShowMouse(!borderless);
			foreach (ConfigUI ui in FindObjectsOfType<ConfigUI>())
				ui.SyncFullscreenCheckbox(); //this is pulling the changed checkbox back into sync
		}
		public void ApplyResolutionSettings()
		{
			ApplyFullscreen();
			FullScreenMode fsMode = borderless ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
			Screen.SetResolution(supportedResolutions[resolutionIndex].width, supportedResolutions[resolutionIndex].height, fsMode);
		}
		private void SetNearestResolution(int width, int height)
		{
			// Picks the first entry at least as wide and as tall as the request, so the result
			// depends on list order; e.g. with 1280x720, 1920x1080 and 2560x1440, a request of
			// 1600x900 picks index 1. If no entry fits, resolutionIndex keeps its previous value.
			for (int i = 0; i < supportedResolutions.Count; ++i)
			{
				Resolution currRes = supportedResolutions[i];
				if (currRes.width >= width && currRes.height >= height)
				{
					resolutionIndex = i;
					break;
				}
			}
		}

		public void ApplyQuality()
		{
			QualitySettings.SetQualityLevel(qualityIndex);
		}
		public void ApplyVSync()
		{
			// A count of 1 waits for one vertical blank per frame, and 0 turns syncing off.
			QualitySettings.vSyncCount = vSync ? 1 : 0;
		}

		private void SetFMODParameter(int volume, string param)
		{
			// Volumes are stored from 0 to 100 and sent from 0 to 1, so 75 becomes 0.75.
			float adjustedVol = volume / 100f;
			FMODUnity.RuntimeManager.StudioSystem.setParameterByName(param, adjustedVol);
		}
		public void ApplyMusicVolume()
		{
			SetFMODParameter(musicVolume, "MusicVolumeSlider");
		}
		public void ApplySFXVolume()
		{
			SetFMODParameter(sfxVolume, "SFXVolumeSlider");
		}
		public void ApplyVoiceVolume()
		{
			SetFMODParameter(voiceVolume, "VoiceVolumeSlider");
		}

		/// <summary>
		/// Only the FMOD parameters go to zero and the stored volumes stay, so the Apply volume
		/// methods restore them.
		/// </summary>
		public void MuteAllBusses()
		{
			SetFMODParameter(0, "MusicVolumeSlider");
			SetFMODParameter(0, "SFXVolumeSlider");
			SetFMODParameter(0, "VoiceVolumeSlider");
		}
	}
}
