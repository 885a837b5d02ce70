using System.IO;
using FMODUnity;
using UnityEngine;

namespace Audio
{
    /// <summary>
    /// The script responsible for reading and storing FMOD events and their short aliases.
    /// </summary>
    public class FMODSoundEvents : MonoBehaviour
    {
        /// <summary>
        /// The GUIDs.txt file to parse the FMOD events from.
        /// </summary>
        [Tooltip("Must be the GUIDs.txt file exported by FMOD Studio.")]
        public string guidsTxt;
        
        /// <summary>
        /// The nickname database to store the events into.
        /// </summary>
        public FMODNicknameDatabase nicknameDatabase;

        /// <summary>
        /// Opens the events from GUIDs.txt and stores them into the nickname database.
        /// </summary>
        public void LoadEvents()
        {
            // The database is rebuilt from scratch, so nicknames removed from the file disappear.
            nicknameDatabase.soundEvents.Clear();
		    
            var lines = File.ReadLines(@guidsTxt);
            foreach (var line in lines)
            {
                // Only event lines are kept; bus, snapshot and bank entries are skipped.
                if (!line.Contains("event:"))
                    continue;
                
                // The nickname is the text after the last slash; the stored value runs from
                // "event:" to the end of the line. Two events with the same final name overwrite
                // each other and the last one read wins.
                var lastIndexOfSlash = line.LastIndexOf('/');
                var path = line.Substring(lastIndexOfSlash + 1);
                var name = line.Substring(line.IndexOf("event:"));
                nicknameDatabase.soundEvents[path] = name;
            }
        }

        /// <summary>
        /// Plays an FMOD event at a specific position in the field.
        /// </summary>
        /// <param name="eventNick">The nickname of the sound event.</param>
        /// <param name="pos">The position to play the sound at.</param>
        public void PlayEvent(string eventNick, Vector3 pos)
        {
            RuntimeManager.PlayOneShot(GetEvent(eventNick), pos);
        }
		
        /// <summary>
        /// Plays an FMOD event at the main camera position in the field.
        /// </summary>
        /// <param name="eventNick">The nickname of the sound event.</param>
        public void PlayEvent(string eventNick)
        {
            PlayEvent(eventNick, CommonObjects.GetMainCamera().transform.position);
        }

        /// <summary>
        /// Gets the full FMOD path of an FMOD event nickname.
        /// </summary>
        /// <param name="eventNick">The nickname of the sound event.</param>
        /// <returns>The full path of the event.</returns>
        public string GetEvent(string eventNick)
        {
            // A missing nickname is logged and yields an empty path rather than throwing, so
            // callers go on running.
            if (!nicknameDatabase.soundEvents.ContainsKey(eventNick))
            {
                Debug.LogError("FMOD event nickname " + eventNick + " not found.");
                return "";
            }
            return nicknameDatabase.soundEvents[eventNick];
        }

        /// <summary>
        /// Returns whether or not the FMOD event exists in the nickname database.
        /// </summary>
        /// <param name="eventNick">An FMOD event nickname.</param>
        /// <returns>A value indicating whether or not the FMOD event exists.</returns>
        public bool EventExists(string eventNick)
        {
            return nicknameDatabase.soundEvents.ContainsKey(eventNick);
        }
        
        /// <summary>
        /// Helper function to set an FMOD parameter that is independent of any events.
        /// </summary>
        /// <param name="paramName">The name of the parameter, as displayed in FMOD</param>
        /// <param name="value">The value to set the parameter to</param>
        public void SetGlobalParameter(string paramName, float value)
        {
            // The false argument makes the change apply normally rather than skipping any seek.
            RuntimeManager.StudioSystem.setParameterByName(paramName, value, false);
        }

        /// <summary>
        /// Stop all music, sfx, and voices.
        /// Use this to clear channels for a fresh start.
        /// </summary>
        public static void StopAllBusses()
        {
            var musicBus = RuntimeManager.GetBus("bus:/Music");
            var sfxBus = RuntimeManager.GetBus("bus:/SFX");
            var voiceBus = RuntimeManager.GetBus("bus:/Voice");

            musicBus.stopAllEvents(FMOD.Studio.STOP_MODE.IMMEDIATE);
            sfxBus.stopAllEvents(FMOD.Studio.STOP_MODE.IMMEDIATE);
            voiceBus.stopAllEvents(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }

        /// <summary>
        /// Stops all music players and then all FMOD busses.
        /// </summary>
        public static void ShutTheFuckUpFMOD()
        {
            MusicPlayer.StopAllMusic();
            StopAllBusses();
        }
    }
}
