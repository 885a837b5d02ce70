/*
 * Holds a single curve name string, all lowercase unlike its identifier.
 */
namespace Consts
{
    public class Curves
    {
		public const string EaseOut = "easeout";
    }
}
