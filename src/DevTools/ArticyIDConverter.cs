/*
 * Declares an empty Unity component with no fields or behavior.
 */
using UnityEngine;

namespace DevTools{
    public class ArticyIDConverter: MonoBehaviour
    {

    }
}
