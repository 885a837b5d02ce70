/*
 * Reports whether any scene SceneManager currently holds has exactly the given name, using ordinal
 * string equality and stopping at the first match.
 */
using UnityEngine.SceneManagement;

namespace Global
{
    public class SceneHelper
    {
        public static bool IsSceneLoaded(string name)
        {
            for (int i = 0; i < SceneManager.sceneCount; ++i)
            {
                if (SceneManager.GetSceneAt(i).name == name)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
