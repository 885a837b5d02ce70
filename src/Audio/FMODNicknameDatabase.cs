using UnityEngine;

namespace Audio
{
    /// <summary>
    /// A database structure that maps nicknames to full FMOD event paths.
    /// </summary>
    [CreateAssetMenu(fileName = "FMODNicknameDatabase", menuName = "Solvovio/FMOD Nickname Database", order = 1)]
    public class FMODNicknameDatabase : ScriptableObject
    {
        /// <summary>
        /// A dictionary of sound event nicknames to their corresponding FMOD paths.
        /// </summary>
        public StringStringDictionary soundEvents;
    }
}
