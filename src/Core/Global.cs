namespace Core {
	using System.Collections.Generic;
	
	using PixelCrushers.DialogueSystem;
	
	using UnityEngine;

	/// <summary>
	/// Wrapper object for stats of Saveable data.	
	/// This isn't accessible to Articy.
	/// </summary>
	[System.Serializable]
	public class StatsSerialized
	{
		/// <summary>
		/// Status property to track the maximum amount of health.
		/// </summary>
		public float maxLife;

		/// <summary>
		/// Status property to track the maximum number of Hype Points.
		/// </summary>
		public float maxHype;

		/// <summary>
		/// Status property to track offensive noise damage.
		/// </summary>
		public float noise;

		/// <summary>
		/// Status property to track damage reduction.
		/// </summary>
		public float toughness;

		/// <summary>
		/// Status property to track offensive melody damage.
		/// </summary>
		public float melody;

		/// <summary>
		/// Status property to track debuff application resistance.
		/// </summary>
		public float resistance;

		/// <summary>
		/// Status property to track first-strike initiative.
		/// </summary>
		public float speed;

		/// <summary>
		/// Status property to track Special Hype Points gained after 'turn.'
		/// </summary>
		public float hypeRegen;
	}

	/// <summary>
	/// Managed backend data access class that ties the database to
	/// this specific game.
	/// </summary>
	public class Stats
	{		
		/// <summary>
		/// Status property to track the maximum amount of health.
		/// </summary>
		public float MaxLife { get => statValues["MaxLife"]; }

		/// <summary>
		/// Status property to track the maximum number of Hype Points.
		/// </summary>
		public float MaxHype { get => statValues["MaxHype"]; }

		/// <summary>
		/// Status property to track offensive melody damage.
		/// </summary>
		public float Focus { get => statValues["Focus"]; }

		/// <summary>
		/// Status property to track Special Hype Points gained after 'turn.'
		/// </summary>
		public float Spirit { get => statValues["Spirit"]; }

		/// <summary>
		/// Status property to track debuff application resistance.
		/// </summary>
		public float Resistance { get => statValues["Resistance"]; }

		/// <summary>
		/// Status property to track offensive noise damage.
		/// </summary>
		public float Strength { get => statValues["Strength"]; }

		/// <summary>
		/// Status property to track damage reduction.
		/// </summary>
		public float Toughness { get => statValues["Toughness"]; }

		/// <summary>
		/// Status property to track first-strike initiative.
		/// </summary>
		public float Speed { get => statValues["Speed"]; }

		/// <summary>
		/// Status property to track Special Hype Points gained after 'turn.'
		/// </summary>
		public float SpecialHypeRegen { get => statValues["SpecialHypeRegen"]; }

		/// <summary>
		/// Every key written by LoadFromItem lives here. The named properties and GetStatByName
		/// throw KeyNotFoundException for any key not loaded yet.
		/// </summary>
		private Dictionary<string, float> statValues;

		/// <summary>
		/// Set by LoadFromItem and LoadFromStats only. LoadFromSerialized leaves it as it was.
		/// </summary>
		public ArticyEnums.StatUsageList StatUsage;

		public Stats()
		{
			statValues = new Dictionary<string, float>();

			// Every new Stats starts from the "ZeroStat" item, so all keys exist before any other
			// load. This needs DialogueManager.MasterDatabase to be ready, and the item to exist,
			// at construction time.
			this.LoadFromItem(DialogueManager.MasterDatabase.GetItem("ZeroStat"));
		}

		/// <summary>
		/// Load stats into this object from an Item.
		/// </summary>
		/// <param name="i"></param>
		public void LoadFromItem(Item i)
		{
			// Each property name must match the item's field name exactly. The keys also match the
			// constants in Consts.Articy.
			statValues["MaxLife"] = i.LookupFloat("MaxLife");
			statValues["MaxHype"] = i.LookupFloat("MaxHype");
			statValues["Focus"] = i.LookupFloat("Focus");
			statValues["Spirit"] = i.LookupFloat("Spirit");
			statValues["Resistance"] = i.LookupFloat("Resistance");
			statValues["Strength"] = i.LookupFloat("Strength");
			statValues["Toughness"] = i.LookupFloat("Toughness");
			statValues["Speed"] = i.LookupFloat("Speed");
			statValues["IncomingDamage"] = i.LookupFloat("IncomingDamage");
			statValues["IncomingNoiseDamage"] = i.LookupFloat("IncomingNoiseDamage");
			statValues["IncomingMelodyDamage"] = i.LookupFloat("IncomingMelodyDamage");
			statValues["IncomingHealing"] = i.LookupFloat("IncomingHealing");
			statValues["OutgoingDamage"] = i.LookupFloat("OutgoingDamage");
			statValues["OutgoingNoiseDamage"] = i.LookupFloat("OutgoingNoiseDamage");
			statValues["OutgoingMelodyDamage"] = i.LookupFloat("OutgoingMelodyDamage");
			statValues["OutgoingBeatDamage"] = i.LookupFloat("OutgoingBeatDamage");
			statValues["OutgoingModDamage"] = i.LookupFloat("OutgoingModDamage");
			statValues["OutgoingMerchDamage"] = i.LookupFloat("OutgoingMerchDamage");
			statValues["OutgoingHealing"] = i.LookupFloat("OutgoingHealing");
			statValues["OutgoingBeatHealing"] = i.LookupFloat("OutgoingBeatHealing");
			statValues["OutgoingModHealing"] = i.LookupFloat("OutgoingModHealing");
			statValues["OutgoingMerchHealing"] = i.LookupFloat("OutgoingMerchHealing");
			statValues["LifeRegen"] = i.LookupFloat("LifeRegen");
			statValues["SpecialHypeRegen"] = i.LookupFloat("SpecialHypeRegen");

			// Deserialize the StatUsageList.
			this.StatUsage = ArticyEnums.EnumAccessors.GetStatUsageList(i);
		}

		/// <summary>
		/// Load stats into this object from serialized data.
		/// </summary>
		/// <param name="ss"></param>
		public void LoadFromSerialized(StatsSerialized ss)
		{
			// Subset directly.
			statValues["MaxLife"] = ss.maxLife;
			statValues["MaxHype"] = ss.maxHype;
			// Field names do not match keys: melody goes to Focus, hypeRegen to Spirit and noise
			// to Strength. Keep this mapping in step with StatsSerialized.
			statValues["Focus"] = ss.melody;
			statValues["Spirit"] = ss.hypeRegen;
			statValues["Resistance"] = ss.resistance;
			statValues["Strength"] = ss.noise;
			statValues["Toughness"] = ss.toughness;
			statValues["Speed"] = ss.speed;
		}

		/// <summary>
		/// Copy stats into this object from another Stats object.
		/// </summary>
		/// <param name="other"></param>
		public void LoadFromStats(Stats other)
		{
			// Debug.Assert is only compiled in development builds. In a release build a null other
			// throws NullReferenceException on the next line.
			Debug.Assert(other != null, "Tried to copy non-existent stats.");

			// Full dictionary copy.
			this.statValues = new Dictionary<string, float>(other.statValues);

			// Copy the StatUsageList.
			this.StatUsage = other.StatUsage;
		}

		/// <summary>
		/// Get a property by its name.
		/// </summary>
		/// <param name="name">Name of property</param>
		/// <returns></returns>
		public float GetStatByName(string name)
		{
			// Throws KeyNotFoundException for a name that was never loaded or set.
			return statValues[name];
		}

		/// <summary>
		/// Set a property by its name.
		/// </summary>
		/// <param name="name">Name of property</param>
		/// <returns></returns>
		public void SetStat(string name, float value)
		{
			// Adds the key if it is missing, so a misspelled name creates a new entry without any
			// error.
			statValues[name] = value;
		}

		/// <summary>
		/// Compares only the eight base stats. Gear percentages and StatUsage are ignored.
		/// </summary>
		public override bool Equals(object obj)
		{
			Stats other = obj as Stats;

			if (other == null)
			{
				return false;
			}

			return MaxLife == other.MaxLife &&
				   MaxHype == other.MaxHype &&
				   Focus == other.Focus &&
				   Spirit == other.Spirit &&
				   Resistance == other.Resistance &&
				   Strength == other.Strength &&
				   Toughness == other.Toughness &&
				   Speed == other.Speed;
		}

		/// <summary>
		/// Returns the reference hash, so two Stats that are Equals can still hash differently. Do
		/// not use Stats as a dictionary or set key by value.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	/// <summary>
	/// Component that caches Stats loaded from Items, keyed by Item id.
	/// </summary>
	public class StatsCache : MonoBehaviour
	{
		/// <summary>
		/// Keyed by Item.id. Each entry is loaded once and never refreshed or evicted.
		/// </summary>
		private Dictionary<int, Stats> cache;

		private void Awake()
		{
			this.cache = new Dictionary<int, Stats>();
		}

		/// <summary>
		/// Get the cached stats of an Item, loading and caching them on first use.
		/// </summary>
		/// <param name="i"></param>
		public Stats LoadFromItem(Item i)
		{
			// Callers share and receive the same Stats instance. Mutating it through SetStat
			// changes the result for every later caller. Copy it with LoadFromStats first if it
			// needs to change.
			if (this.cache.ContainsKey(i.id))
			{
				return this.cache[i.id];
			}
			else
			{
				// The constructor reads "ZeroStat" first, and then the item overwrites every key.
				Stats s = new Stats();
				s.LoadFromItem(i);
				this.cache.Add(i.id, s);
				return s;
			}
		}
	}
}
