/*
 * Persists the Inventory on the same GameObject as a serialized list of strings: RecordData
 * serializes what Inventory.RecordData returns, and ApplyData deserializes that text back into
 * Data and hands it to the Inventory.
 */
using System.Collections.Generic;
using Core;
using PixelCrushers;
using UnityEngine;

namespace Saving
{
  [RequireComponent(typeof(Inventory))]
  public class InventorySaver : Saver
  {
    [System.Serializable]
    public class Data
    {
      public List<string> inventory;
    }

    public override void ApplyData(string s)
    {
      var inventory = GetComponent<Inventory>();

      var savedData = SaveSystem.Deserialize<Data>(s);
      inventory.ApplyData(savedData);
    }

    public override string RecordData()
    {
      var inventory = GetComponent<Inventory>();
      return SaveSystem.Serialize(inventory.RecordData());
    }
  }
}
