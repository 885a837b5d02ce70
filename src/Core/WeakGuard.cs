/*
 * A three-value enum ordered Weak, Neutral, Guard, with values 0 to 2.
 */
namespace Core
{
    public enum WeakGuard
    {
        Weak,
        Neutral,
        Guard
    }
}
