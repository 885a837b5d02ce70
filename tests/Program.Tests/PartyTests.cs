// Party, inventory, gear, stats and damage: each job from its public entry on the start's Global scene.
using System.Collections.Generic;
using ArticyEnums;
using Core;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test boots only to the title and calls the party, inventory and damage calculator
/// directly, with no menus in between.
/// </summary>
public class PartyTests : GameTest
{
	static Party Party { get { return CommonObjects.GetParty(); } }
	static Inventory Inventory { get { return CommonObjects.GetInventory(); } }
	static StatDamageCalculator Calc { get { return CommonObjects.GetDamageCalc(); } }

	static PartyCharacter Char(string name)
	{
		// Searches allChars, which includes characters not in the party, and returns null for a
		// name that matches none.
		return Party.allChars.Find(c => c.name == name);
	}

	static Item ItemNamed(string name)
	{
		return DialogueManager.MasterDatabase.GetItem(name);
	}

	static float Stat(PartyCharacter ch, string stat)
	{
		return ch.CombatantRef.Current.GetStatByName(stat);
	}

	static double Lua(string code)
	{
		// "return " is put in front, so a Lua expression can be evaluated. The result is read as a
		// float, and callers cast it to int.
		return PixelCrushers.DialogueSystem.Lua.Run("return " + code).AsFloat;
	}

	[Fact]
	public void PartyJoinsSwapsAndKeepsMoneyStockLevelAndHype()
	{
		BootToTitle();
		Assert.Equal(new[] { "Faye" }, Party.Chars.ConvertAll(c => c.name));
		Party.Join("Ian");
		Party.Join("Briff");
		Assert.Equal(0, Party.ActiveIndex());
		Assert.Equal("Patch Toughen", Char("Briff").EquippedPatches[0].Name);
		Assert.True(Inventory.HasItem("Merch Tee"));
		// The swap from index 0 makes the second character, Ian, active.
		Assert.Equal(1, Party.Swap(1));
		Assert.Equal("Ian", Party.ActiveChar().name);
		Char("Briff").CombatantRef.CurrentLife = 0;
		// Briff, at zero life, is passed over, so the next swap lands on Faye.
		Assert.Equal(2, Party.Swap(1));
		Assert.Equal("Faye", Party.ActiveChar().name);
		// NextChar stepping backward from index 0 wraps around to the last index, 2.
		Assert.Equal(2, Party.NextChar(0, -1));
		Assert.Equal("Well-toned", PixelCrushers.DialogueSystem.Lua.Run("return ActiveClass()").AsString);

		Party.ChangeMoney(500);
		// Money is clamped: 500 - 800 stops at 0, and a gain above moneyMaximum stops at the
		// maximum.
		Party.ChangeMoney(-800);
		Assert.Equal(0, Party.money);
		Party.ChangeMoney(Party.moneyMaximum + 5);
		Assert.Equal(Party.moneyMaximum, (int)Lua("Money()"));

		// The maximum is now 5 and the stock is 1, so 4 are missing. At 11 per stock, a restock
		// costs 4 × 11 = 44, and RestoreStock refills to 5.
		Party.ChangeStockMax(2);
		Party.ChangeStock(-2);
		Assert.Equal(1, Party.stock);
		Assert.Equal(4, (int)Lua("StockMissing()"));
		Assert.Equal(11, (int)Lua("CostPerStock()"));
		Assert.Equal(44, (int)Lua("RestockCost()"));
		Party.RestoreStock();
		Assert.Equal(5, Party.stock);

		// 250 experience reaches level 3 with 50 still needed for the next level. SetLevel(5) sets
		// the experience to 490 and raises MaxLife.
		Party.GainEXP(250);
		Assert.Equal(3, Party.level);
		Assert.Equal(50, Party.GetNextEXP(Party.experience));
		Assert.Equal(80, Stat(Char("Faye"), "MaxLife"));
		Party.SetLevel(5);
		Assert.Equal(490, Party.experience);
		Assert.Equal(100, Stat(Char("Ian"), "MaxLife"));

		// One frame is run so Time.deltaTime is set, because each regen step scales by it.
		Engine.RunFrames(1);
		Char("Faye").CombatantRef.CurrentHype = 0;
		Party.RegenAllHype();
		// Hype regen is deltaTime × hypeSpiritScale × (Spirit + SpecialHypeRegen). Life regen uses
		// the same scale with LifeRegen, and a character at zero life gets none.
		Assert.Equal(Time.deltaTime * Party.hypeSpiritScale * (Stat(Char("Faye"), "Spirit") + Stat(Char("Faye"), "SpecialHypeRegen")),
			Char("Faye").CombatantRef.CurrentHype, 5);
		Char("Faye").CombatantRef.CurrentLife = 10;
		Party.RegenAllLife();
		Assert.Equal(10 + Time.deltaTime * Party.hypeSpiritScale * Stat(Char("Faye"), "LifeRegen"), Char("Faye").CombatantRef.CurrentLife, 5);
		Assert.Equal(0, Char("Briff").CombatantRef.CurrentLife);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void InventoryAddsRemovesReplacesAndLists()
	{
		BootToTitle();
		PartyCharacter faye = Char("Faye");
		Inventory.AddItem("Stock Jar");
		Inventory.AddItem("Stock Jar");
		// After two Stock Jars, both the maximum and the current stock are 8.
		Assert.Equal(8, Party.stockMaximum);
		Assert.Equal(8, Party.stock);
		Inventory.AddItem("Patch Slot Kit");
		Assert.Equal(2, Party.patchSlotAmount);
		Inventory.AddItem("Merch Tee");
		Inventory.RemoveItem("Merch Tee");
		Assert.False(Inventory.HasItem("Merch Tee"));

		Inventory.AddItem("Beat Snare");
		faye.Equip(0, ItemNamed("Beat Snare"));
		// ReplaceItem swaps the item in the inventory and in the slot where it is equipped.
		Inventory.ReplaceItem("Beat Snare", "Beat Snare II");
		Assert.False(Inventory.HasItem("Beat Snare"));
		Assert.Equal("Beat Snare II", faye.EquippedMods[0].Name);

		Inventory.AddItem("Patch Toughen");
		Inventory.AddItem("Patch Amp");
		faye.Equip(0, ItemNamed("Patch Amp"));
		// Every owned patch is listed in name order, each paired with the character wearing it, or
		// null if no one wears it.
		List<OutputItem> patches = Inventory.Get(ItemType.Patch, i => true, Inventory.SortItemName());
		// Faye's starting patch, taken off for the Amp.
		Assert.Equal(new[] { "[Patch] Lucky Sock", "Patch Amp", "Patch Toughen" }, patches.ConvertAll(o => o.item.Name));
		Assert.Null(patches[0].character);
		Assert.Same(faye, patches[1].character);
		Assert.Null(patches[2].character);

		Assert.True(PixelCrushers.DialogueSystem.Lua.IsTrue("HasItem('Stock Jar')"));
		Assert.Equal(3, (int)Lua("ItemCount(" + (int)ItemType.Patch + ")"));
		Assert.False(PixelCrushers.DialogueSystem.Lua.IsTrue("AllBeatsOwnedAndUpgraded()"));
		// Only after every beat in the BeatOrdering strip is added does AllBeatsOwnedAndUpgraded
		// report true.
		DialogueManager.MasterDatabase.GetStrip("Orderings", "BeatOrdering").ForEach(b => Inventory.AddItem(b.Name));
		Assert.True(PixelCrushers.DialogueSystem.Lua.IsTrue("AllBeatsOwnedAndUpgraded()"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EquippingOwnedGearRecomputesStatsAndClass()
	{
		BootToTitle();
		PartyCharacter faye = Char("Faye");
		// The patch is not in the inventory, so equipping it changes nothing: the Lucky Sock stays
		// and MaxLife stays 60.
		faye.Equip(0, ItemNamed("Patch Toughen"));
		Assert.Equal("[Patch] Lucky Sock", faye.EquippedPatches[0].Name);
		Assert.Equal(60, Stat(faye, "MaxLife"));

		Inventory.AddItem("Patch Toughen");
		Inventory.AddItem("Patch Amp");
		// Once the patch is owned, equipping it gives 70 MaxLife and 15 Toughness. The Amp in slot
		// 1 then brings MaxLife to 82.
		faye.Equip(0, ItemNamed("Patch Toughen"));
		Assert.Equal(70, Stat(faye, "MaxLife"));
		Assert.Equal(15, Stat(faye, "Toughness"));
		faye.Equip(1, ItemNamed("Patch Amp"));
		Assert.Equal(82, Stat(faye, "MaxLife"));

		// With the second argument true, Speed is 16; without it, Speed is 11.
		faye.RecomputeStats(null, true);
		Assert.Equal(16, Stat(faye, "Speed"));
		faye.RecomputeStats(null);
		Assert.Equal(11, Stat(faye, "Speed"));

		Inventory.AddItem("Beat Snare");
		// A beat in mod slot 0 keeps the class "Well-toned", while the same beat in slot 1 makes
		// it "Tuner". The class change leaves current life at 41.
		faye.Equip(0, ItemNamed("Beat Snare"));
		Assert.Equal("Well-toned", faye.GetClassName());
		faye.Equip(0, Inventory.EmptySlotItem);
		Assert.True(Inventory.IsEmpty(faye.EquippedMods[0]));
		faye.CombatantRef.CurrentLife = 41;
		faye.Equip(1, ItemNamed("Beat Snare"));
		Assert.Equal("Tuner", faye.GetClassName());
		Assert.Equal(41, faye.CombatantRef.CurrentLife);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void DamageIsComputedByTheActionsFormulaAndApplied()
	{
		BootToTitle();
		PartyCharacter faye = Char("Faye"), ian = Char("Ian");
		FormulaArgs args = new FormulaArgs { performer = faye.CombatantRef, target = ian.CombatantRef, action = ItemNamed("Beat Snare"),
			typeName = ItemType.Beat, applyDamageCap = true };
		// The Beat Snare's formula gives 13 damage from Faye to Ian, and the Amp patch doubles it
		// to 26.
		Assert.Equal(13, Calc.ComputeDamage(args), 3);
		Inventory.AddItem("Patch Amp");
		faye.Equip(0, ItemNamed("Patch Amp"));
		Assert.Equal(26, Calc.ComputeDamage(args), 3);

		// A negative amount lowers life, from 60 to 34. With the fourth argument 1, a hit of -1000
		// leaves life at 1, and a gain of 1000 hype stops at 22.
		Calc.ApplyDamage(-26, ian.CombatantRef, FormulaApplication.Life);
		Assert.Equal(34, ian.CombatantRef.CurrentLife);
		Calc.ApplyDamage(-1000, ian.CombatantRef, FormulaApplication.Life, 1);
		Assert.Equal(1, ian.CombatantRef.CurrentLife);
		Calc.ApplyDamage(1000, ian.CombatantRef, FormulaApplication.Hype);
		Assert.Equal(22, ian.CombatantRef.CurrentHype);

		// AddTime(2, 0.5, 4) gives 4. A sum past the limit gives actionTimeMaximum.
		Assert.Equal(4, Calc.AddTime(2, 0.5f, 4));
		Assert.Equal(Calc.actionTimeMaximum, Calc.AddTime(9, 1, 5));
		// Without the Glam patch the value passes through as 10; with it the value is halved to 5.
		Assert.Equal(10, Calc.ApplyMoreGlam(10, faye));
		Inventory.AddItem("Patch Glam");
		faye.Equip(1, ItemNamed("Patch Glam"));
		Assert.Equal(5, Calc.ApplyMoreGlam(10, faye));
		Assert.Empty(Engine.Errors);
	}

	// Rules: a formula name that the table lacks; stat layering (percent layers add up, then additive, then the caps).
	[Fact]
	public void UnknownFormulaThrowsAndStatLayersAddUp()
	{
		BootToTitle();
		FormulaArgs args = new FormulaArgs { performer = Char("Faye").CombatantRef, target = Char("Ian").CombatantRef,
			action = ItemNamed("Beat Bad Formula"), typeName = ItemType.Beat };
		Assert.Throws<KeyNotFoundException>(() => Calc.ComputeDamage(args));

		// Strength 50 with two 20 percent layers becomes 50 × 1.4 = 70, and the additive 5 makes
		// 75. Speed 90 + 20 = 110 is held at 100 by the default cap, and a cap of 150 lets 110
		// through.
		Combatant comb = new Combatant(100);
		comb.Base.SetStat("Strength", 50);
		comb.Base.SetStat("Speed", 90);
		foreach (var (usage, strength, speed) in new[] { (StatUsageList.Percent, 20f, 0f), (StatUsageList.Percent, 20f, 0f), (StatUsageList.Additive, 5f, 20f) })
		{
			Stats layer = new Stats();
			layer.StatUsage = usage;
			layer.SetStat("Strength", strength);
			layer.SetStat("Speed", speed);
			comb.AddStatsLayer(layer);
		}
		Calc.RecomputeCurrent(comb);
		Assert.Equal(75, comb.Current.Strength);
		Assert.Equal(100, comb.Current.Speed);
		Calc.RecomputeCurrent(comb, 150);
		Assert.Equal(110, comb.Current.Speed);
	}
}
