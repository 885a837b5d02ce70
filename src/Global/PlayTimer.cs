/*
 * Adds real elapsed time to the party's playTime every frame, measured against a snapshot taken on
 * enable, and formats the total as hours and minutes, optionally with seconds. Init must run
 * before the first Update, because Update reads the party.
 */
using System;
using System.Text;
using UnityEngine;

namespace Global
{
	public class PlayTimer : MonoBehaviour
	{
		Core.Party party;
		double prevSnapshot;
		StringBuilder timerBuilder;

		public void Init() {
			// String builder for the playtime timer
			timerBuilder = new StringBuilder(20);
			// Get party info
			party = CommonObjects.GetParty();
		}

		private void OnEnable() {
			prevSnapshot = Time.realtimeSinceStartupAsDouble;
		}

		/// <summary>
		/// Flushes the time since the last frame so that disabling the component does not lose it.
		/// </summary>
		private void OnDisable() {
			Update();
		}

		private void Update() {
			double now = Time.realtimeSinceStartupAsDouble;
			double adj = now - prevSnapshot;
			party.playTime += adj;
			prevSnapshot = now;
		}

		public StringBuilder GetPlaytimeString(bool seconds = false)
		{
			TimeSpan ts = TimeSpan.FromSeconds(party.playTime);
			timerBuilder.Length = 0;
			if (seconds) {
				// Casting TotalHours lets the hours go past 24; for example, 90000 seconds formats
				// as 25:00:00.
				timerBuilder.AppendFormat("{0:00}:{1:00}:{2:00}", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
			} else {
				timerBuilder.AppendFormat("{0:00}:{1:00}", (int)ts.TotalHours, ts.Minutes);
			}
			return timerBuilder;
		}
	}
}
