using System;
using System.Collections.Generic;
using AOT;
using FMOD;
using FMOD.Studio;
using FMODUnity;
using Pixelplacement;
using Pixelplacement.TweenSystem;
using UnityEngine;

namespace Audio
{
    /// <summary>
    /// Plays one piece of FMOD music until a new one is played.
    /// While this music is playing, it can also fade in/out or mute.
    /// </summary>
    public class MusicPlayer : MonoBehaviour
    {
        private EventInstance player;
        private TweenBase fadeTween;

        private EVENT_CALLBACK playAfterStoppedCallback;
        private string eventFullPathToPlayAfterStopped;

        /// <summary>
        /// Plays an FMOD event by its extended, full path.
        /// </summary>
        /// <param name="eventPath"></param>
        /// <param name="restart"></param>
        public void PlayPath(string eventPath, bool restart)
        {
            PLAYBACK_STATE playerState;
            player.getPlaybackState(out playerState);
            EventDescription description;
            player.getDescription(out description);
            string descPath;
            description.getPath(out descPath);
            if (!restart && 
                (playerState == PLAYBACK_STATE.SUSTAINING || playerState == PLAYBACK_STATE.PLAYING || 
                playerState == PLAYBACK_STATE.STARTING) && 
                eventPath == descPath)
            {
                return;
            }
            player.stop(STOP_MODE.ALLOWFADEOUT);
            player.release();
            // If the path is not found, the error is logged and the released old handle stays in
            // player.
            try
            {
                player = RuntimeManager.CreateInstance(eventPath);
                player.start(); 
            } catch (FMODUnity.EventNotFoundException)
            {
                UnityEngine.Debug.LogError("FMOD event not found: " + eventPath);
            }
        }

        /// <summary>
        /// Plays an FMOD event based on its nickname.
        /// </summary>
        /// <param name="eventNick"></param>
        /// <param name="restart"></param>
        public void Play(string eventNick, bool restart, string eventNickAfterStopped = "")
        {
            // An empty nickname just stops and releases the current music.
            if (string.IsNullOrEmpty(eventNick)) 
            {
                player.stop(STOP_MODE.ALLOWFADEOUT);
                player.release();
                return;
            }
            string eventPath = CommonObjects.GetFMODSoundEvents().GetEvent(eventNick);
            PlayPath(eventPath, restart);
            // The follow-up callback is attached to the instance just created, so it runs when
            // this new music stops.
            if (!string.IsNullOrEmpty(eventNickAfterStopped)) 
            {
                playAfterStoppedCallback = new EVENT_CALLBACK(PlayAfterStoppedCallback);
                eventFullPathToPlayAfterStopped = CommonObjects.GetFMODSoundEvents().GetEvent(eventNickAfterStopped);
                afterStoppedListeners.Add(this);
                player.setCallback(playAfterStoppedCallback, EVENT_CALLBACK_TYPE.STOPPED);
            }

        }

        /// <summary>
        /// Static list that lets the static callback find the player owning a stopped instance.
        /// </summary>
        private static List<MusicPlayer> afterStoppedListeners = new List<MusicPlayer>();
        /// <summary>
        /// The attribute lets this static method be called back from FMOD's native code.
        /// </summary>
        [MonoPInvokeCallback(typeof(EVENT_CALLBACK))]
        static FMOD.RESULT PlayAfterStoppedCallback(EVENT_CALLBACK_TYPE type, IntPtr instance, IntPtr parameterPtr)
        {
            if (type == EVENT_CALLBACK_TYPE.STOPPED) 
            {
                // Find the first listener with FMOD event that is being stopped (usually one)
                MusicPlayer mp = afterStoppedListeners.Find(pl => pl.player.handle == instance);
                if (mp != null) 
                {
                    afterStoppedListeners.Remove(mp);
                    mp.PlayPath(mp.eventFullPathToPlayAfterStopped, false);

                }
            }
            // We don't need to modify anything in this event, so just return OK
			return FMOD.RESULT.OK;
        }

        /// <summary>
        /// Returns the extended FMOD path found in FMOD Studio of this music player's current event.
        /// </summary>
        /// <returns></returns>
        public string GetEventPath()
        {
            EventDescription description;
            player.getDescription(out description);
            string path;
            description.getPath(out path);
            return path;
        }

        /// <summary>
        /// Fades out a global FMOD parameter. Primary use is the "Muffled" parameter.
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="time"></param>
        public static void FadeGlobalParameter(string parameter, float from, float to, float time)
        {
            // A negative from means start at the parameter's current value.
            if (from < 0)
            {
                RuntimeManager.StudioSystem.getParameterByName(parameter, out from);
            }
            // The final true makes the tween step in unscaled time, so fades continue while the
            // game is paused.
            Tween.Value(from, to, newVal => 
            {
                RuntimeManager.StudioSystem.setParameterByName(parameter, newVal);
            }, time, 0.0f, null, Tween.LoopType.None, null, null, true);
        }

        /// <summary>
        /// Fades a MusicPlayer's FMOD parameter in/out over a given time.
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="time"></param>
        /// <param name="postAction"></param>
        public void FadeParameter(string parameter, float from, float to, float time, string postAction)
        {
            // A running fade is stopped first, so two fades never fight over the same parameter.
            if (fadeTween != null) 
            {
                fadeTween.Stop();
            }
            if (from < 0)
            {
                player.getParameterByName(parameter, out from);
            }
            fadeTween = Tween.Value(from, to, newVal => 
            {
                player.setParameterByName(parameter, newVal);
            }, time, 0.0f, null, Tween.LoopType.None, null, () => 
            {
                // After the fade, "stop" or "pause" acts on the music; any other string does
                // nothing.
                switch (postAction)
                {
                    case "stop":
                        StopMusic();
                        break;
                    case "pause":
                        PauseMusic();
                        break;
                    default:
                        break;
                }
            }, true);
        }

        /// <summary>
        /// Sets a parameter on this MusicPlayer's FMOD event.
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="value"></param>
        public void SetParameter(string parameter, float value)
        {
            player.setParameterByName(parameter, value);
        }

        /// <summary>
        /// Pauses this music player.
        /// </summary>
        public void PauseMusic()
        {
            player.setPaused(true);
        }

        /// <summary>
        /// Resumes music playback.
        /// </summary>
        public void ResumeMusic()
        {
            player.setPaused(false);
        }

        /// <summary>
        /// Stops music playback.
        /// </summary>
        public void StopMusic()
        {
            player.stop(STOP_MODE.ALLOWFADEOUT);
        }

        public static void StopAllMusic()
        {
            foreach (MusicPlayer c in UnityEngine.Object.FindObjectsOfType<MusicPlayer>())
            {
                c.StopMusic();
            }
        }
    }
}
