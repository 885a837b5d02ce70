using System;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;

/// <summary>
/// Reads the articy data that the Dialogue System database keeps as articy id strings. Every asset
/// has an "Articy Id" field; a slot field holds the articy id of the asset it points to (empty or
/// all zeros when nothing is set), and a strip field holds the articy ids of its entries joined by
/// ';'.
/// </summary>
public static class ArticyHelper
{
    public const string ArticyIdField = "Articy Id";

    /// <summary>
    /// The item that the asset's slot field points to, or null when the slot is empty.
    /// </summary>
    public static Item GetSlot(this DialogueDatabase db, Item asset, string slotField)
    {
        return FindByArticyId(db.items, asset.LookupValue(slotField));
    }

    /// <summary>
    /// The actor that the asset's slot field points to, or null when the slot is empty.
    /// </summary>
    public static Actor GetActorSlot(this DialogueDatabase db, Item asset, string slotField)
    {
        return FindByArticyId(db.actors, asset.LookupValue(slotField));
    }

    /// <summary>
    /// The items of the named item's strip field, in strip order; an empty strip gives an empty list.
    /// </summary>
    public static List<Item> GetStrip(this DialogueDatabase db, string itemName, string stripField)
    {
        var strip = new List<Item>();
        var ids = db.GetItem(itemName).LookupValue(stripField) ?? string.Empty;
        foreach (var id in ids.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            strip.Add(FindByArticyId(db.items, id));
        }
        return strip;
    }

    /// <summary>
    /// The number of dialogue entries, the start and end entries included.
    /// </summary>
    public static int CountNodes(this Conversation conversation)
    {
        return conversation.dialogueEntries.Count;
    }

    /// <summary>
    /// The entry that the conversation's start entry (its first entry) links to at this index.
    /// </summary>
    public static DialogueEntry GetLinkedDialogueEntryByIndex(this Conversation conversation, int index)
    {
        var link = conversation.dialogueEntries[0].outgoingLinks[index];
        return conversation.dialogueEntries.Find(entry => entry.id == link.destinationDialogueID);
    }

    /// <summary>
    /// Makes the conversation with this articy id the last conversation started. The id comes as an
    /// unsigned decimal number and is compared with the conversations' hexadecimal "Articy Id".
    /// </summary>
    public static void SetLastConversationByArticyID(this DialogueSystemController controller, string articyIdAsUint)
    {
        var articyId = ulong.Parse(articyIdAsUint);
        var conversation = DialogueManager.MasterDatabase.conversations.Find(
            c => ParseArticyId(c.LookupValue(ArticyIdField)) == articyId);
        controller.lastConversationStarted = conversation.Title;
    }

    /// <summary>
    /// Null for an empty id ("" or "0x0000000000000000").
    /// </summary>
    private static T FindByArticyId<T>(List<T> assets, string articyId) where T : Asset
    {
        if (ParseArticyId(articyId) == 0)
        {
            return null;
        }
        return assets.Find(asset => asset.LookupValue(ArticyIdField) == articyId);
    }

    /// <summary>
    /// "0x0100000000001234" as a number; an empty id is 0.
    /// </summary>
    private static ulong ParseArticyId(string articyId)
    {
        return string.IsNullOrEmpty(articyId) ? 0 : Convert.ToUInt64(articyId, 16);
    }
}
