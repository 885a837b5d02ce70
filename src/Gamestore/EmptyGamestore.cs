/*
 * Store backend whose every method does nothing. Callers can run Init, Update, SetStat and
 * PopAchievement unconditionally, and nothing is recorded.
 */
using UnityEngine;

namespace Gamestore
{
    public class EmptyGamestore : Gamestore
    {
        public void Init()
        {
            // nothing
        }

        public void Shutdown()
        {
            // nothing
        }

        public void Update()
        {
            // nothing
        }

        public void SetStat(string statName, int statValue)
        {
            // nothing
        }

        public void PopAchievement(string achievementName)
        {
            // nothing
        }
    }
}
