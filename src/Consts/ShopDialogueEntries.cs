/*
 * Numbers the shop's dialogue entries from 1 to 7, one per shop situation.
 */
using Combat;

namespace Consts
{
    public enum ShopDialogueEntries
    {
        WelcomeDialogue = 1,
        PurchasedDialogue = 2,
        InsufficientDialogue = 3,
        CancelDialogue = 4,
        SoldOutDialogue = 5,
        ChooseItemDialogue = 6,
        UndiscoveredDialogue = 7
    }
}
