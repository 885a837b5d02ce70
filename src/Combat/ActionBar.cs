/*
 * Runs one combatant's action bar, which fills with time and is split into equal stave measures.
 * Init must run once StaveRef is set, because it divides the maximum action time by the stave's
 * measure count. Each UpdateTime call advances ActionTime, moves the slider and works out which
 * measure the bar is in. On entering a new measure, it counts down a bomb there and restarts the
 * continuous-effect total. It then applies the current measure's damage or healing in proportion
 * to the time just added.
 */
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ArticyEnums;
using Consts;

namespace Combat
{
	public class ActionBar : MonoBehaviour
	{
		/// <summary>
		/// Seconds per measure, set by Init; with a maximum of 10 and 4 measures each spans 2.5.
		/// </summary>
		private float measureTime;
		/// <summary>
		/// Damage collected since the last hit, carrying a fractional remainder between calls;
		/// reset whenever the measure changes.
		/// </summary>
		private float continuousDamageBuilt;
		private int currentMeasureIndex;
		private Core.StatDamageCalculator damCalc;
		private CombatMain main;

		public float ActionTime { get; set; } // Unit is second
		public Slider SliderRef { get; set; }
		public Stave StaveRef { get; set; }

		public PixelCrushers.DialogueSystem.Item GetCurrentMeasure() => StaveRef.GetMeasure(currentMeasureIndex);

		private void Awake()
		{
			main = CommonObjects.GetCombatMain();
			damCalc = CommonObjects.GetDamageCalc();
			currentMeasureIndex = 0;
			continuousDamageBuilt = 0;
		}

		public void Init()
		{
			measureTime = damCalc.actionTimeMaximum / StaveRef.MeasureCount();
		}

		/// <summary>
		/// The added time is scaled by the combatant's current Speed through AddTime, and only the
		/// resulting delta feeds the bass quake and continuous effects.
		/// </summary>
		public void UpdateTime(float time, WorldCombatant wComb)
		{
			float prevTime = ActionTime;
			ActionTime = damCalc.AddTime(ActionTime, time, wComb.CombatantRef.Current.Speed);
			float timeDiff = ActionTime - prevTime;
			if (StaveRef.team == TeamLuke.Player)
			{
				main.special.UpdateBassQuake(timeDiff, main.party.ActiveChar());
			}
			SyncSliderPositionOnUI();

			// With 2.5-second measures, an ActionTime of 5.1 gives index 2.
			int measureIndex = (int)(ActionTime / measureTime);
			// A full bar skips measure-entry handling, so a bomb on the final measure is not
			// counted down once the bar is full.
			if (measureIndex != currentMeasureIndex && !IsFull())
			{
				var newMeasure = StaveRef.GetMeasure(measureIndex);
				var slotEffect = StaveRef.GetMeasureEffects()[measureIndex];

				// Bomb measure
				if (newMeasure.LookupValue("SpecialProperty") == "Bomb")
				{
					// The bomb's remaining count lives in the slot animator's integer parameter,
					// so the displayed countdown and the logic share one value.
					int bombCount = slotEffect.effectAnim.animator.GetInteger("BombCount");
					bombCount--;
					slotEffect.effectAnim.animator.SetInteger("BombCount", bombCount);
					
					if (bombCount == 0)
					{
						ActionInterruption interruption = new ActionInterruption();
						switch (StaveRef.team)
						{
							case TeamLuke.Player:
								interruption.performer = main.GetActiveCharCombatant();
								break;
							case TeamLuke.Enemy:
								interruption.performer = GetComponent<WorldCombatant>();
								break;
						}
						interruption.action = DialogueManager.MasterDatabase.GetSlot(newMeasure, "SpecialAction");
						main.interruptionQueue.QueueInterruption(interruption);

						if (slotEffect.modifierAnim != null)
						{
							slotEffect.modifierAnim.GetComponent<Animator>().Play("Clear");
						}
						if (slotEffect.modifier.GetModBehavior() == ModBehavior.Lock)
						{
							foreach (Enemy enemy in main.targeting.GetEnemies())
							{
								enemy.EnableKey(false);
							}
						}

						StaveRef.ClearMeasure(measureIndex);
					}
				}
				
				continuousDamageBuilt = 0;
				
				currentMeasureIndex = measureIndex;
			}

			// Runs on every update, even without a measure change, so damage builds continuously.
			ApplyContinuousEffects(GetCurrentMeasure(), timeDiff, wComb);
		}

		public void SyncSliderPositionOnUI()
		{
			SliderRef.value = (ActionTime / damCalc.actionTimeMaximum) * SliderRef.maxValue;
		}

		private void ApplyContinuousEffects(Item measure, float time, WorldCombatant wComb)
		{
			// Life or Hype effects use that maximum as the percent base; other applications keep
			// MaxLife.
			Core.Combatant comb = wComb.CombatantRef;
			if (measure == null) return;
			float percent = measure.LookupFloat("DamageHealingValuePercent");
			float staticVal = measure.LookupFloat("DamageHealingValueStatic");
			// Sometimes people add stave effects without any healing or damage involved
			// In that case we should just ignore these stave measures
			if (MathHelper.ApproximatelyZero(percent) && MathHelper.ApproximatelyZero(staticVal)) return;
			var application = measure.GetFormulaApplication();

			// Get the base value of healing.
			float baseVal = comb.Current.MaxLife;
			float downLimit = 0f;
			switch (application)
			{
				case FormulaApplication.Life:
					baseVal = comb.Current.MaxLife;
					downLimit = 0f;
					break;
				case FormulaApplication.Hype:
					baseVal = comb.Current.MaxHype;
					downLimit = 0f;
					break;
			}

			// Calculate the healing value per frame.
			float value = staticVal + percent / 100f * baseVal;
			// Over one full measure this adds exactly value; for example MaxLife 200 at 5 percent
			// adds 10.
			continuousDamageBuilt += value * time / measureTime;

			float slopeProportionalSec = value / 30f; // Full hit once every 30 lifeTick
			// Bigger effects land in larger, rarer hits: value 10 gives period 1, value 90 gives
			// 3, capped at 99.
			float period = Mathf.Clamp(Mathf.Ceil(slopeProportionalSec), 1f, 99);
			if (continuousDamageBuilt >= period && comb.CurrentLife > downLimit)
			{
				wComb.Damage((int)continuousDamageBuilt, measure, main.ui.staveDamageTemplate, downLimit, showDamageNumbers: true, damNumOffset: false);
				if (comb.IsDead())
				{
					main.QueueDeath(new List<WorldCombatant> {wComb}, interr: null);
				}

				// Keeps the leftover below the period so it carries into the next hit.
				continuousDamageBuilt %= period;
			}
		}
		
		public bool IsFull()
		{
			return ActionTime >= damCalc.actionTimeMaximum;
		}

		public void ResetTimer()
		{
			ActionTime = 0f;
		}
	}
}
