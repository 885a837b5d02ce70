/*
 * Names input actions as fixed strings, each equal to its identifier. Inside namespace Consts, a
 * bare Input resolves to this class rather than UnityEngine.Input, since C# searches the enclosing
 * namespace's types before its using directives.
 */
namespace Consts
{
    public class Input
    {
		public const string MoveHoriz = "MoveHoriz";
		public const string MoveVert = "MoveVert";
		public const string Interact = "Interact";
		public const string Cancel = "Cancel";
		public const string SwapLeft = "SwapLeft";
		public const string SwapRight = "SwapRight";
		public const string MainMenu = "MainMenu";
		public const string Help = "Help";
		public const string FieldAbility = "FieldAbility";
		public const string CombatMerchMenu = "CombatMerchMenu";
		public const string CombatEscape = "CombatEscape";
		public const string DirectSwapOne = "DirectSwapOne";
		public const string DirectSwapTwo = "DirectSwapTwo";
		public const string DirectSwapThree = "DirectSwapThree";
		public const string DirectSwapHoriz = "DirectSwapHoriz";
		public const string DirectSwapVert = "DirectSwapVert";
		public const string Skip = "Skip";
	}
}
