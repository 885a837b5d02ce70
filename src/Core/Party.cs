/*
 * Holds the player party's roster and shared progression: which characters are in the party, which
 * one is active, money, experience and band level, stock, and the combat helpers that read them.
 * Init must run before most other members, because it creates the roster list and text builders,
 * looks up three items in the dialogue database, precomputes the average toughness/resistance
 * bonus, and registers five methods with LuaHelper so dialogue scripts can call them; OnDestroy
 * unregisters the same five names. Swapping moves activeCharIndex through Chars, skipping members
 * who are down, then runs the post-swap callbacks. Experience changes recompute stats for every
 * character in allChars, not only those in Chars.
 */
using FMODUnity;
using Global;
using PixelCrushers.DialogueSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Localization;

namespace Core
{
    public class Party : MonoBehaviour
    {
        /// <summary>
        /// Current roster in swap order, drawn from allChars; it is null until Init runs.
        /// </summary>
        public List<PartyCharacter> Chars { get; private set; }
        [NonSerialized]
        public readonly List<AssetLoadedCallback<RuntimeAnimatorController>> fieldAnimatorListeners = new List<AssetLoadedCallback<RuntimeAnimatorController>>();
        [NonSerialized]
        public readonly List<AssetLoadedCallback<Sprite>> fullPortraitListeners = new List<AssetLoadedCallback<Sprite>>();
        [NonSerialized]
        public readonly List<AssetLoadedCallback<Sprite>> defaultPortraitListeners = new List<AssetLoadedCallback<Sprite>>();
        public int activePartyMax;
        public int moneyMaximum;
        public int experiencePerLevel;
        public int experienceMaximum;
        public List<float> enemyEXPLevelScaling;
        public int levelMaximum;
        public int restockBaseCost;
        /// <summary>
        /// CostPerStock indexes this list by the current band level, so it needs an entry for each
        /// level the party can reach.
        /// </summary>
        [Tooltip("Index = band level, 1-based so index 0 is a dummy / unused value")]
        public List<float> restockMultipliers;
        public int patchSlotAmountMax;
        [Tooltip("Hype spirit scale * hype regen stat = hype per second")]
        public float hypeSpiritScale;
        public float hypeActiveMultiplier;
        public float hypeEscapePercentDeduction;
        public float hypeEscapePercentRequirement;
        public List<PartyCharacter> allChars;
        public string startingChar;
        /// <summary>
        /// ComputeWeakGuard indexes this list by a combatant's Level.
        /// </summary>
        public List<StatsSerialized> levelBaseStats;
        /// <summary>
        /// ComputeWeakGuard reads the "Sampler" entry, so that key has to be present.
        /// </summary>
        public StringStatsDictionary classBonuses;
        public StatsCache statsCache;
        public LocalizedString levelAbbreviationString;
        [Tooltip("Total life percentage / this value = stock cost, 1.0 = 100%")]
        public float barrysTeaPartyStockCostDivisor;
        public int barrysTeaPartyStockCostMin;
        public int barrysTeaPartyStockCostMax;
        public string beatCounterEffectItemName;
        public string benchBonusPlayerItemName;
        public string benchBonusEnemyItemName;
        [Tooltip("If D >= Z * this value, show GUARD")]
        public float guardMultiplier;
        [Tooltip("If D <= Z * this value, show WEAK")]
        public float weakMultiplier;

        /// <summary>
        /// Index into Chars, not allChars; NextChar keeps it in range by wrapping modulo the roster
        /// size.
        /// </summary>
        int activeCharIndex = 0;

        public int money;
        public int experience = 0;
        public int level;
        public int stock;
        public int stockMaximum;
        public int patchSlotAmount;
        [NonSerialized]
        public double playTime = 0.0;
        public bool AllowEscapeOverride { get; set; } = false;
        public Item beatCounterEffectItem { get; private set; } = null;
        public Item benchBonusPlayerItem { get; private set; } = null;
        public Item benchBonusEnemyItem { get; private set; } = null;

        private StringBuilder stockBuilder, moneyBuilder;
        /// <summary>
        /// Reference multiplier for ComputeWeakGuard, set once in Init from allChars.
        /// </summary>
        private float toughResistCharAverage;

        public void Init()
        {
            Chars = new List<PartyCharacter>();
            stockBuilder = new StringBuilder();
            moneyBuilder = new StringBuilder();
            AllowEscapeOverride = false;
            beatCounterEffectItem = DialogueManager.MasterDatabase.GetItem(beatCounterEffectItemName);
            benchBonusPlayerItem = DialogueManager.MasterDatabase.GetItem(benchBonusPlayerItemName);
            benchBonusEnemyItem = DialogueManager.MasterDatabase.GetItem(benchBonusEnemyItemName);
            // One plus the mean, over allChars, of each character's average toughness and
            // resistance bonus; for example, bonuses (0.2, 0.0) and (0.1, 0.1) both average 0.1,
            // giving 1.1. Average throws if allChars is empty.
            toughResistCharAverage = 1f + allChars.Average(ch => (ch.inherentBonusStats.toughness + ch.inherentBonusStats.resistance) / 2f);
            // Each registered name matches a public method here, so dialogue Lua can call Money(),
            // StockMissing() and the others by the same names.
            LuaHelper.Register("Money", this);
            LuaHelper.Register("StockMissing", this);
            LuaHelper.Register("CostPerStock", this);
            LuaHelper.Register("RestockCost", this);
            LuaHelper.Register("ActiveClass", this);
        }

        void OnDestroy()
        {
            LuaHelper.Unregister("Money");
            LuaHelper.Unregister("StockMissing");
            LuaHelper.Unregister("CostPerStock");
            LuaHelper.Unregister("RestockCost");
            LuaHelper.Unregister("ActiveClass");
        }

        public void JoinStartingChar()
        {
            Join(startingChar);
        }

        public string ActiveClass()
        {
            // Reads the "CodeName" field of the active character's class.
            return ActiveChar().GetClass().LookupValue("CodeName");
        }

        public PartyCharacter ActiveChar()
        {
            // Throws if the roster is empty.
            return Chars[activeCharIndex];
        }

        public bool IsAllDeadOrParalyzed()
        {
            // Returns true for an empty roster, since no member breaks the rule.
            foreach (var c in Chars)
            {
                if (!c.IsDeadOrParalyzed())
                {
                    return false;
                }
            }
            return true;
        }

        public int CountLivingChars()
        {
            int result = 0;
            foreach (var c in Chars) {
                if (!c.IsDeadOrParalyzed()) {
                    result++;
                }
            }
            return result;
        }

        public bool IsAllFullLife()
        {
            foreach (var c in Chars)
            {
                if (!c.CombatantRef.IsFullLife())
                {
                    return false;
                }
            }
            return true;
        }

        public bool IsAllFullHype()
        {
            foreach (var c in Chars)
            {
                if (!c.CombatantRef.IsFullHype())
                {
                    return false;
                }
            }
            return true;
        }

        public int ActiveIndex()
        {
            return activeCharIndex;
        }

        /// <summary>
        /// Always makes one step in dir, then on each of up to Chars.Count passes steps again while
        /// the landed member is dead or paralyzed. The return value is the total number of steps.
        /// Example with three members, active 0, dir +1 and member 1 down: the first step lands on
        /// 1, the first pass moves to 2, later passes stay, and the result is 2.
        /// </summary>
        public int Swap(int dir)
        {
            int charactersTraversed = 1;
            activeCharIndex = NextChar(activeCharIndex, dir);

            for(int i = 0; i < Chars.Count; i++)
            {
                if (ActiveChar().IsDeadOrParalyzed()) {
                    activeCharIndex = NextChar(activeCharIndex, dir);
                    charactersTraversed++;
                }
            }

            FirePostSwapEvent();
            return charactersTraversed;
        }

        /// <summary>
        /// Returns 0 when the party is smaller than allChars, the target is down, or it is already
        /// active. Otherwise it gives the signed step count, wrapped toward the short way round.
        /// With three characters, active 0 and target 2 gives 2 - 3 = -1; active 2 and target 0
        /// gives -2 + 3 = +1.
        /// </summary>
        public int DirectSwapDirection(int swapChar)
        {
            if (Chars.Count < allChars.Count || Chars[swapChar].IsDeadOrParalyzed() || activeCharIndex == swapChar)
            {
                return 0;
            }
            int dist = swapChar - activeCharIndex;
            if (dist > 1)
            {
                dist -= allChars.Count;
            }
            else if (dist < -1)
            {
                dist += allChars.Count;
            }
            return dist;
        }

        /// <summary>
        /// Run in list order after Swap and after each roster preset; Join does not run them.
        /// </summary>
        [NonSerialized]
        public readonly List<Action> postSwapListeners = new List<Action>();

        private void FirePostSwapEvent()
        {
            foreach (var listener in postSwapListeners)
            {
                listener();
            }
        }

        /// <summary>
        /// Adding Chars.Count before the modulo keeps the result non-negative for a backward step:
        /// index 0, dir -1 and three members give (0 - 1 + 3) % 3 = 2. This holds while dir is no
        /// larger than the roster size in magnitude.
        /// </summary>
        public int NextChar(int charIndex, int dir = 1)
        {
            return (charIndex + dir + Chars.Count) % Chars.Count;
        }

        private PartyCharacter FindCharacter(string character)
        {
            // The character is found as a child object of this party whose name matches the given
            // string.
            return Logging.GetComponent<PartyCharacter>(transform.Find(character).gameObject);
        }

        /// <summary>
        /// Appends the character and resets the active index to 0 if it is the only member. It then
        /// grants the starting items from the database: mods and patches are each added and
        /// equipped if not already owned, and merch is added.
        /// </summary>
        public void Join(string character)
        {
            var newChar = FindCharacter(character);
            Chars.Add(newChar);
            if (Chars.Count <= 1)
            {
                activeCharIndex = 0;
            }

            Inventory playerInventory = CommonObjects.GetInventory();
            var defaultMods = DialogueManager.MasterDatabase.GetStrip(newChar.articyCharName, "StartingMods");
            var defaultPatches = DialogueManager.MasterDatabase.GetStrip(newChar.articyCharName, "StartingPatches");
            var defaultMerch = DialogueManager.MasterDatabase.GetStrip(newChar.articyCharName, "StartingMerch");

            for (int i = 0; i < defaultMods.Count; i++) {
                // The position in the StartingMods or StartingPatches list becomes the equip slot,
                // so list order decides slot order.
                playerInventory.AddAndEquipIfNotOwned(defaultMods[i].Name, newChar.characterIndex, i);
            }
            for (int i = 0; i < defaultPatches.Count; i++) {
                playerInventory.AddAndEquipIfNotOwned(defaultPatches[i].Name, newChar.characterIndex, i);
            }
            defaultMerch.ForEach(m => playerInventory.AddItem(m.Name, false));
        }

        /// <summary>
        /// Replaces the whole roster, unlike Join, and grants no starting items; the active index
        /// returns to the first slot and listeners are notified.
        /// </summary>
        public void DefaultParty()
        {
            Chars.Clear();
            Chars.Add(allChars[(int)CharacterIndices.Faye]);
            Chars.Add(allChars[(int)CharacterIndices.Irid]);
            Chars.Add(allChars[(int)CharacterIndices.Briff]);
            activeCharIndex = 0;
            FirePostSwapEvent();
        }

        public void BriffOnly()
        {
            Chars.Clear();
            Chars.Add(allChars[(int)CharacterIndices.Briff]);
            activeCharIndex = 0;
            FirePostSwapEvent();
        }

        public void FayeOnly()
        {
            Chars.Clear();
            Chars.Add(allChars[(int)CharacterIndices.Faye]);
            activeCharIndex = 0;
            FirePostSwapEvent();
        }

        public void ChangeMoney(int amount)
        {
            // Result is kept between 0 and moneyMaximum, so overspending floors at 0 rather than
            // going negative.
            money = Mathf.Clamp(money + amount, 0, moneyMaximum);
        }

        public void ChangeMoney(string amount)
        {
            // Convert.ToInt32 throws on non-numeric text and yields 0 for null, unlike
            // ChangeStock(string), which ignores text it cannot parse.
            int value = Convert.ToInt32(amount);
            this.ChangeMoney(value);
        }

        public bool EnoughMoney(int amount)
        {
            return money >= amount;
        }

        public StringBuilder GetMoneyText()
        {
            // One builder is reused, so the returned object is overwritten by the next call and
            // callers should copy it before calling again.
            moneyBuilder.Length = 0;
            moneyBuilder.Append("$");
            moneyBuilder.Append(money);
            return moneyBuilder;
        }

        public int Money()
        {
            return money;
        }

        public void GainEXP(int amount)
        {
            // Experience is clamped to 0..experienceMaximum, and the level is rederived from it,
            // so a negative amount can lower the level.
            experience = Mathf.Clamp(experience + amount, 0, experienceMaximum);
            level = GetLevel(experience);
            foreach (var ch in allChars) {
                ch.RecomputeStats(null, false);
            }
        }

        public void SetLevel(int newLevel)
        {
            level = newLevel;
            // Puts experience 10 short of the next level. With experiencePerLevel 100 and newLevel
            // 5, experience becomes 490, and GetLevel(490) = 4 + 1 = 5. The value is not clamped
            // to experienceMaximum.
            experience = experiencePerLevel * newLevel - 10;
            foreach (var ch in allChars)
            {
                ch.RecomputeStats(null, false);
            }
        }

        public int GetLevel(int experience)
        {
            // Levels start at 1 with zero experience; with 100 per level, 250 experience gives 250
            // / 100 + 1 = 3.
            return (experience / experiencePerLevel) + 1;
        }

        public int GetNextEXP(int experience)
        {
            int currentLevel = GetLevel(experience);
            if (currentLevel == levelMaximum)
            {
                return 0;
            }
            // Experience still needed for the next threshold; with 100 per level, 250 gives 3 *
            // 100 - 250 = 50.
            return ((currentLevel) * experiencePerLevel) - experience;
        }

        public float GetEXPPercentProgress(int experience)
        {
            int currentLevel = GetLevel(experience);
            int nextEXP = GetNextEXP(experience);
            if (currentLevel == levelMaximum)
            {
                return 1.0f;
            }

            // Fraction of the current level completed: 50 remaining out of 100 gives 1 - 0.5 =
            // 0.5.
            return 1.0f - ((float)nextEXP / experiencePerLevel);
        }

        public string GetBandLevelString()
        {
            return GetBandLevelStringFull(level);
        }

        public string GetBandLevelStringFull(int level)
        {
            // Level is zero-padded to two digits, so 5 shows as "05" after the localized
            // abbreviation.
            return levelAbbreviationString.GetLocalizedString() + " " + level.ToString("00");
        }

        public void RegenAllHype()
        {
            foreach (var partyChar in Chars)
            {
                if (partyChar.CombatantRef.IsDead())
                {
                    continue;
                }
                float hypeRegenMultiplier = 1.0f;
                // The active character gets hypeActiveMultiplier unless it has a patch with the
                // "ActiveHypeRegen" property; in that case it regenerates at the plain rate of
                // 1.0, the same as benched members.
                if (partyChar == ActiveChar() && partyChar.FindPatchByProperty("ActiveHypeRegen") == null)
                {
                    hypeRegenMultiplier = hypeActiveMultiplier;
                }
                partyChar.RegenHype(hypeSpiritScale * hypeRegenMultiplier);
            }
        }

        public void RegenAllLife()
        {
            foreach (var partyChar in Chars)
            {
                if (partyChar.CombatantRef.IsDead())
                {
                    continue;
                }
                // Life regeneration uses the same hypeSpiritScale factor as hype regeneration.
                partyChar.RegenLife(hypeSpiritScale);
            }
        }

        public void ReviveFallenCharacters()
        {
            foreach (var partyChar in Chars)
            {
                partyChar.CombatantRef.Revive();
            }
        }

        public void DeductEscapeHype()
        {
            var damageInputGen = CommonObjects.GetDamageCalc();
            foreach (var partyChar in Chars)
            {
                // Keeps the hypeEscapePercentDeduction fraction of current hype, so 0.75 leaves
                // 75%, and clamps the result to 0..MaxHype.
                partyChar.CombatantRef.CurrentHype = Mathf.Clamp(partyChar.CombatantRef.CurrentHype * hypeEscapePercentDeduction, 0.0f, partyChar.CombatantRef.Current.MaxHype);
            }
        }

        public void FullRestore()
        {
            foreach (var partyChar in Chars)
            {
                partyChar.CombatantRef.Restore();
            }
        }

        public void FullRestoreLife()
        {
            foreach (var partyChar in Chars)
            {
                partyChar.CombatantRef.RestoreLife();
            }
        }

        public bool IsGlamUnlocked()
        {
            // A state of 1 or more unlocks performance, and 2 or more also unlocks glam.
            var glamState = DialogueLua.GetVariable("Common.PerformanceUnlockedState").AsInt;
            return (glamState >= 2);
        }

        public bool IsPerformanceUnlocked()
        {
            var glamState = DialogueLua.GetVariable("Common.PerformanceUnlockedState").AsInt;
            return (glamState >= 1);
        }
        
        /// <summary>
        /// Physical damage tests the combatant's Toughness, magical damage tests Resistance, and
        /// any other type is Neutral. The reference value averages base toughness and resistance at
        /// the combatant's level, each with the Sampler bonus applied, then scales by
        /// toughResistCharAverage. Example: base 20 and 10 with no bonuses average 15, and times
        /// 1.1 gives 16.5. With guardMultiplier 1.5 the threshold rounds to 25, so a stat of 26 is
        /// Guard. With weakMultiplier 0.5 it rounds to 8, so 7 is Weak. Both comparisons are
        /// strict.
        /// </summary>
        public WeakGuard ComputeWeakGuard(Combatant comb, ArticyEnums.DamageType dType)
        {
            string statName = "Toughness";
            if (dType == ArticyEnums.DamageType.Physical)
            {
                statName = "Toughness";
            } else if (dType == ArticyEnums.DamageType.Magical)
            {
                statName = "Resistance";
            } else
            {
                return WeakGuard.Neutral;
            }
            float combCStat = comb.Current.GetStatByName(statName);

            var baseStats = levelBaseStats[comb.Level];
            var samplerBonuses = classBonuses["Sampler"];
            float partyCStat = (baseStats.toughness * (1 + samplerBonuses.toughness) + 
                                baseStats.resistance * (1 + samplerBonuses.resistance)) / 2.0f;
            partyCStat *= toughResistCharAverage;
            // Currently, we hard code the level Sampler for judging.
            if (combCStat > Mathf.Round(partyCStat * guardMultiplier))
            {
                return WeakGuard.Guard;
            }
            else if (combCStat < Mathf.Round(partyCStat * weakMultiplier))
            {
                return WeakGuard.Weak;
            }
            return WeakGuard.Neutral;
        }

        public int GetCurrentStock()
        {
            return stock;
        }

        public void RestoreStock()
        {
            stock = stockMaximum;
        }

        public void ChangeStock(int amount)
        {
            stock = Mathf.Clamp(stock + amount, 0, stockMaximum);
        }

        public void ChangeStock(string amount)
        {
            if(Int32.TryParse(amount, out int value))
            {
                this.ChangeStock(value);
            }
        }

        public void ChangeStockMax(int amount)
        {
            // Only the maximum is clamped to 0..999; current stock is not lowered when the maximum
            // shrinks.
            stockMaximum = Mathf.Clamp(stockMaximum + amount, 0, 999);
        }

        public StringBuilder GetStockText()
        {
            stockBuilder.Length = 0;
            stockBuilder.Concat(stock);
            stockBuilder.Append("/");
            stockBuilder.Concat(stockMaximum);
            return stockBuilder;
        }

        public int StockMissing()
        {
            // With a maximum of 10 and a stock of 7, this returns 3.
            return stockMaximum - stock;
        }

        public int CostPerStock()
        {
            // Example: level 3 with a multiplier of 1.5 and a base cost of 20 gives 30 per stock.
            return Mathf.RoundToInt(restockMultipliers[level] * restockBaseCost);
        }

        public int RestockCost()
        {
            return StockMissing() * CostPerStock();
        }

        public int BarrysTeaPartyStockCost()
        {
            // Sums each member's missing-health fraction, divides by the divisor, truncates and
            // clamps. Example: members at 50%, 100% and 0% give 0.5 + 0 + 1 = 1.5; with a divisor
            // of 0.25 that is 6, before clamping to min..max.
            return Mathf.Clamp((int)(Chars.Sum(ch => 1.0f - ch.CombatantRef.PercentHealth()) / barrysTeaPartyStockCostDivisor), barrysTeaPartyStockCostMin, barrysTeaPartyStockCostMax);
        }

        public bool IsPatchPropertyEquipped(string prop)
        {
            // True if any current member has a patch with the given property; benched characters
            // outside Chars are not checked.
            return Chars.Find(ch => ch.FindPatchByProperty(prop) != null) != null;
        }
    }
}
