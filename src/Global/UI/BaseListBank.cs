/*
 * Abstract data source that reports how many items a list has and fills a given item GameObject by
 * index.
 */
using UnityEngine;

namespace Global.UI
{
    public abstract class BaseListBank : MonoBehaviour
    {
        public abstract void LoadContent(GameObject listItem, int index);

        public abstract int GetListLength();
    }
}
