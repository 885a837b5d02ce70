/*
 * A store backend interface with lifecycle calls, stat updates and achievement popups.
 */
using UnityEngine;

namespace Gamestore
{
	public interface Gamestore
	{
		void Init();
		void Shutdown();
		void Update();
		void SetStat(string statName, int statValue);
		void PopAchievement(string achievementName);
	}
}
