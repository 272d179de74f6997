/*
 * Drives a character's transformation system: it tracks the active main form and kaioken form,
 * turns key input into transformation changes, unlocks new forms as mastery levels rise, and
 * applies the visual, sound, stat, skill and networking effects of each change. Every change goes
 * through TransformInto, which updates the current-state arrays and then calls
 * TransformInto_Visual, the bonus-stat rebuild, the unique-skill swap and the networked copy.
 * Forms live in one runtime bank list: main forms take indices 0 up to the kaioken "none" index,
 * with the base form at 0, and kaioken forms follow. Only the authority runs input, experience
 * gain and ki drain each frame; network calls with fromNetwork set skip the local checks and side
 * effects.
 */
using BepInEx.Configuration;
using System.Collections.Generic;
using System.Linq;
using RoR2;
using RoR2.Skills;
using UnityEngine;
using static NS_ZenbeVex.NetworkHandler;
using BepInEx;
using System;
using R2API.Utils;
using UnityEngine.Networking;

namespace NS_ZenbeVex
{
	public class TransformationHandler : CharacterModComponent
	{
		/// <summary>
		/// Base experience multiplier; subscribers to s_onTransformationExpGain_Delegate can change
		/// it per inventory before it is applied.
		/// </summary>
		public const float DEFAULT_TRANSFORMATION_EXP_MULTIPLIER = 1.5f;

		/// <summary>
		/// Both arrays are indexed by the int value of ETransformationType, so each holds one slot
		/// per type and only enum values 0 and 1 fit.
		/// </summary>
		private int[] m_currentTransformationStateIdx = new int[2];
		private TransformationState[] m_currentTransformationState = new TransformationState[2];
		/// <summary>
		/// Handle of the looping aura sound playing for each transformation type; 0 means nothing
		/// is playing.
		/// </summary>
		private uint[] m_currentAuraSoundEventID = new uint[2];

		private KiHandler m_kiHandler;
		private CameraHandler m_cameraHandler;
		/// <summary>
		/// Kept between calls so a later main-form visual change can reapply the current kaioken
		/// red tint.
		/// </summary>
		private float m_currentSkinColourRedIntensity;

		public bool m_kaiokenEnabled;

		//Uses delay timer to avoid accidental mainTransformations when attempting kaioken
		private const float m_transformationDelayMax = 0.25f;
		/// <summary>
		/// Restarted by each non-forced TransformInto; while it runs, further non-forced
		/// transformations are rejected.
		/// </summary>
		private Timer m_transformationDelayTimer = new Timer(m_transformationDelayMax);
		/// <summary>
		/// Seconds the transform key has been held in the current press, clamped to 0..10 and reset
		/// to 0 on release.
		/// </summary>
		private float m_transformationButtonTimeHeld = 0f;
		/// <summary>
		/// A release before 0.3 s counts as a tap (main transformation); holding past 0.3 s starts
		/// kaioken instead.
		/// </summary>
		private const float m_maxTimeHeldToMainTransform = 0.3f;
		private const float m_minTimeHeldToKaiokenTransform = (m_maxTimeHeldToMainTransform + 0.5f);
		/// <summary>
		/// Set after the hold triggers kaioken, so one hold starts kaioken only once; cleared when
		/// the key is released.
		/// </summary>
		private bool m_startingKaioken = false;

		/// <summary>
		/// Set to -1 here and not read anywhere in the code shown.
		/// </summary>
		protected int m_delayedTransformationStateIdx = -1;
		/// <summary>
		/// Remaining cooldowns of unique skills, keyed by skill name token, so a skill swapped back
		/// in resumes its old cooldown.
		/// </summary>
		private Dictionary<string, float> m_previousUniqueSkillCooldowns = new Dictionary<string, float>();

		//These should maybe be const floats in any transformation that allows certain transformations to override the defaults
		protected const float m_genericTransformationCutsceneTime = 1.75f;
		protected const float m_genericTransformationCutsceneTransformationTime = 1.05f;

		/// <summary>
		/// Experience per point of damage dealt, used by OnEnemyDamaged_Hook.
		/// </summary>
		private const float m_healthMultExpGain = 0.05f;
		private const float m_damageMultExpGain = 0.05f;

		//Delegate Definitions
		public delegate void OnTransformationExpGain_DelegateDeclaration(Inventory inventory, ref float gainMult);
		public delegate void OnTransformationMasteryLevelUp_DelegateDeclaration();

		//Delegate Variables
		public OnTransformationMasteryLevelUp_DelegateDeclaration OnTransformationMasteryLevelUp_Delegate;
		/// <summary>
		/// Static and shared by every handler; each subscriber gets the inventory and may scale the
		/// multiplier by ref.
		/// </summary>
		public static OnTransformationExpGain_DelegateDeclaration s_onTransformationExpGain_Delegate;

		public KiHandler GetKiHandler()
		{
			return m_kiHandler;
		}

		//Virtual Functions
		protected virtual void OnTransformedFirstTime(MainTransformationState mTState) { }

		public virtual void OnStartTransforming(TransformationState tState) { }

		//Main transformation logic
		public MainTransformationState GetNextUnavailableMainTransformation()
		{
			// Scans main forms from index 0 upward and returns the first non-base form not yet
			// unlocked, or null when all are unlocked.
			MainTransformationState ret = null;

			int numAvailable = GetRuntimeMainTransformationCount();
			for (int i = 0; i < numAvailable; i++)
			{
				MainTransformationState tState = TransformationBank.GetRuntimeTransformationState(i) as MainTransformationState;
				if (tState != null && !tState.RuntimeValues.IsAvailable && !tState.IsBaseForm())
				{
					ret = tState;
					break;
				}
			}

			return ret;
		}

		public int GetNextAvailableMainTransformationIndex(bool beenUsedOnly = false)
		{
			// Scans main forms from the highest index down and stops before index 0, so the base
			// form is never returned; -1 means none qualifies.
			int ret = -1;
			//Don't return the base form index.
			for (int i = GetRuntimeMainTransformationCount() - 1; i > 0; i--)
			{
				MainTransformationState tState = TransformationBank.GetRuntimeTransformationState(i) as MainTransformationState;
				if (tState != null && !tState.IsBaseForm() && tState.RuntimeValues.IsAvailable)
				{
					// With beenUsedOnly set, only forms the player has already transformed into
					// count; otherwise any unlocked form does.
					if (!beenUsedOnly || beenUsedOnly && tState.RuntimeValues.HasBeenUsed)
					{
						ret = i;
						break;
					}
				}
			}
			return ret;
		}

		//Kaioken transformation logic
		public KaiokenTransformationState GetNextUnavailableKaiokenTransformation()
		{
			// Kaioken forms occupy indices numMain through numMain + numKaioken - 1; the base-form
			// check skips the kaioken "none" entry at index numMain.
			KaiokenTransformationState ret = null;

			int numMain = GetRuntimeMainTransformationCount();
			int numKaioken = GetRuntimeKaiokenTransformationCount();
			for (int i = numMain; i < numMain + numKaioken; i++)
			{
				KaiokenTransformationState tState = TransformationBank.GetRuntimeTransformationState(i) as KaiokenTransformationState;
				if (tState != null && !tState.RuntimeValues.IsAvailable && !tState.IsBaseForm())
				{
					ret = tState;
					break;
				}
			}

			return ret;
		}

		//General Functions
		public MainTransformationState GetFirstMainTransformation()
		{
			// Index 1 is the first main form above the base form.
			return TransformationBank.GetRuntimeTransformationState(1) as MainTransformationState;
		}

		public KaiokenTransformationState GetFirstKaiokenTransformation()
		{
			// The first real kaioken form sits right after the kaioken "none" entry.
			TransformationState tState = TransformationBank.GetRuntimeTransformationState(TransformationBank.GetRuntimeKaiokenNoneTransformationIdx() + 1);
			if (tState != null)
			{
				return tState as KaiokenTransformationState;
			}

			return null;
		}

		public MainTransformationState GetRuntimeUltraInstinctTransformation()
		{
			MainTransformationState ret = null;
			int ultraInstinctIdx = GetRuntimeUltraInstinctTransformationIndex();
			if (ultraInstinctIdx != -1)
			{
				ret = TransformationBank.GetRuntimeTransformationState(ultraInstinctIdx) as MainTransformationState;
			}

			return ret;
		}

		public int GetRuntimeUltraInstinctTransformationIndex()
		{
			// Returns the first main index whose form is Ultra Instinct, or -1 if none exists.
			int ret = -1;

			int numMain = GetRuntimeMainTransformationCount();
			for (int i = 0; i < numMain; i++)
			{
				MainTransformationState tState = TransformationBank.GetRuntimeTransformationState(i) as MainTransformationState;
				if (tState != null && tState.IsUltraInstinct())
				{
					ret = i;
					break;
				}
			}

			return ret;
		}

		public MainTransformationState GetCurrentNextMainTransformation()
		{
			MainTransformationState ret = null;
			if (GetCurrentTransformationState(ETransformationType.MAIN) is MainTransformationState tState)
			{
				// The next form is the one right after the current main index, and null is
				// returned when the current form is already the last main form.
				int nextIdx = GetCurrentTransformationStateIdx(ETransformationType.MAIN) + 1;
				int numNextMain = GetRuntimeMainTransformationCount();
				if (nextIdx < numNextMain)
				{
					MainTransformationState nextTState = TransformationBank.GetRuntimeTransformationState(nextIdx) as MainTransformationState;
					if (nextTState != null)
					{
						ret = nextTState;
					}
				}
			}

			return ret;
		}

		public bool CanUltraInstinctTransformation(MainTransformationState mTState)
		{
			bool ret = false;
			if (mTState != null)
			{
				// Non-Ultra-Instinct forms always pass; Ultra Instinct passes only after it has
				// been used once, since its first use is meant to come from a cutscene.
				ret = !mTState.IsUltraInstinct() || mTState.IsUltraInstinct() && mTState.RuntimeValues.HasBeenUsed;
			}

			return ret;
		}

		public int GetTotalMasteryLevels()
		{
			// Sums the current levels of the base form and of every main form already used;
			// unlocked but never used forms add nothing.
			int ret = 0;
			int numMains = GetRuntimeMainTransformationCount();

			for (int i = 0; i < numMains; i++)
			{
				MainTransformationState tState = TransformationBank.GetRuntimeTransformationState(i) as MainTransformationState;
				if (tState != null)
				{
					if (tState.RuntimeValues.HasBeenUsed || tState.IsBaseForm())
					{
						ret += tState.RuntimeValues.GetCurrentLevel();
					}
				}
			}

			return ret;
		}

		//Used to determine if Kaioken transformations can unlock yet
		private int GetBaseFormMasteryLevels()
		{
			int ret = 0;
			// Only index 0 is read, and only when it really is the base form; otherwise the result
			// is 0.
			MainTransformationState tState = TransformationBank.GetRuntimeTransformationState(0) as MainTransformationState;
			if (tState != null && tState.IsBaseForm())
			{
				ret += tState.RuntimeValues.GetCurrentLevel();
			}

			return ret;
		}

		//Transform availability logic
		public virtual bool IsMainTransformationAvailable(MainTransformationState mTState, bool includeHidden = true)
		{
			//Doesn't unlock if we don't have the level for it
			if (mTState == null)
			{
				return false;
			}

			// Unlocking compares the total from GetTotalMasteryLevels with the form's threshold,
			// e.g. a total of 12 meets a threshold of 10.
			if (GetTotalMasteryLevels() < mTState.GetTotalMasteryLevelsToUnlock())
			{
				return false;
			}

			// With includeHidden false, Ultra Instinct counts as unavailable until it has been
			// used once.
			if (!includeHidden && !CanUltraInstinctTransformation(mTState))
			{
				return false;
			}

			return true;
		}

		public bool IsKaiokenTransformationUnlockable(KaiokenTransformationState kTState)
		{
			bool ret = false;

			//Doesn't unlock if we don't have the level for it
			if (kTState != null && GetBaseFormMasteryLevels() >= kTState.GetBaseMasteryLevelsToUnlock())
			{
				return true;
			}

			return ret;
		}

		public bool IsCurrentNextMainTransformationAvailable()
		{
			bool ret = false;
			if (GetCurrentTransformationState(ETransformationType.MAIN) is MainTransformationState tState)
			{
				int nextIdx = GetCurrentTransformationStateIdx(ETransformationType.MAIN) + 1;
				int numNextMain = GetRuntimeMainTransformationCount();
				if (nextIdx < numNextMain)
				{
					MainTransformationState nextTState = TransformationBank.GetRuntimeTransformationState(nextIdx) as MainTransformationState;
					// Passes includeHidden false, so an unused Ultra Instinct is not reported as
					// the next available form.
					return IsMainTransformationAvailable(nextTState, false);
				}
			}

			return ret;
		}

		public int GetMasteryLevelsUntilNextUnlock()
		{
			int ret = 0;

			MainTransformationState mTState = GetNextUnavailableMainTransformation();
			if (mTState != null)
			{
				// Threshold minus current total, e.g. 15 - 11 = 4; returns 0 when every main form
				// is already unlocked.
				ret = mTState.GetTotalMasteryLevelsToUnlock();
				ret -= GetTotalMasteryLevels();
			}

			return ret;
		}

		public int GetMasteryLevelsUntilNextKaiokenUnlock()
		{
			int ret = 0;

			KaiokenTransformationState kTState = GetNextUnavailableKaiokenTransformation();
			if (kTState != null)
			{
				ret = kTState.GetBaseMasteryLevelsToUnlock();

				//Need to subtract this later as it can go over the cap
				ret -= TransformationBank.GetRuntimeTransformationState(0).RuntimeValues.GetCurrentLevel();
			}

			return ret;
		}

		/// <summary>
		/// Index overload; it uses the default includeHidden true, so unused Ultra Instinct counts
		/// as available here.
		/// </summary>
		public bool IsMainTransformationAvailable(int mTStateIdx)
		{
			MainTransformationState tState = TransformationBank.GetRuntimeTransformationState(mTStateIdx) as MainTransformationState;
			return IsMainTransformationAvailable(tState);
		}

		public void CheckTransformationsAvailable()
		{
			// Unlocks forms one at a time until the next locked form's threshold is not met; a
			// single level-up can unlock several forms in turn, each with its own pop-up. The loop
			// ends when GetNextUnavailableMainTransformation returns null, because
			// IsMainTransformationAvailable(null) is false.
			bool breakLoop = false;
			while (!breakLoop)
			{
				MainTransformationState nextMainTransformationState = GetNextUnavailableMainTransformation();
				if (IsMainTransformationAvailable(nextMainTransformationState))
				{
					if (!nextMainTransformationState.RuntimeValues.IsAvailable && !nextMainTransformationState.IsBaseForm())
					{
						nextMainTransformationState.RuntimeValues.IsAvailable = true;
						if (!nextMainTransformationState.IsUltraInstinct())
						{
							MainPlugin.GetPopUpTextHandler().AddNewPopUpText(nextMainTransformationState.GetDisplayName() + " Unlocked!", false);
							// The extra hint is shown only when the form just unlocked is the
							// first main form above base.
							if (nextMainTransformationState.GetName() == GetFirstMainTransformation().GetName())
							{
								MainPlugin.GetPopUpTextHandler().AddNewPopUpText("Tap " + MainPlugin.Config_TransformKey.Value.ToString() + " To Transform!", false);
							}
						}
						else
						{
							// Ultra Instinct gets a generic message instead of its name.
							MainPlugin.GetPopUpTextHandler().AddNewPopUpText("A Hidden Power Is Unlocked...", false);
						}
					}
					else
					{
						breakLoop = true;
					}
				}
				else
				{
					breakLoop = true;
				}
			}
		}

		/// <summary>
		/// Works like CheckTransformationsAvailable, but gates each kaioken form on the base-form
		/// level and tells the player to hold the key instead of tapping it.
		/// </summary>
		public void CheckKaiokenTransformationsAvailable()
		{
			bool breakLoop = false;
			while (!breakLoop)
			{
				KaiokenTransformationState nextKaiokenTransformationState = GetNextUnavailableKaiokenTransformation();
				if (IsKaiokenTransformationUnlockable(nextKaiokenTransformationState))
				{
					if (!nextKaiokenTransformationState.RuntimeValues.IsAvailable && !nextKaiokenTransformationState.IsBaseForm())
					{
						nextKaiokenTransformationState.RuntimeValues.IsAvailable = true;
						MainPlugin.GetPopUpTextHandler().AddNewPopUpText(nextKaiokenTransformationState.GetName() + " Unlocked!", false);
						if (GetFirstKaiokenTransformation() != null && nextKaiokenTransformationState.GetName() == GetFirstKaiokenTransformation().GetName())
						{
							MainPlugin.GetPopUpTextHandler().AddNewPopUpText("Hold " + MainPlugin.Config_TransformKey.Value.ToString() + " To Transform!", false);
						}
					}
					else
					{
						breakLoop = true;
					}
				}
				else
				{
					breakLoop = true;
				}
			}
		}

		public float GetChargeMultModBasedOnCurrentTransformations()
		{
			float ret = 0f;

			// The result is the kaioken form's charge modifier times the main form's scaled charge
			// multiplier, and 0 unless both types have a current state.
			MainTransformationState mState = GetCurrentTransformationState(ETransformationType.MAIN) as MainTransformationState;
			KaiokenTransformationState kState = GetCurrentTransformationState(ETransformationType.KAIOKEN) as KaiokenTransformationState;
			if (mState != null && kState != null)
			{
				ret = kState.GetChargeMultMod() * mState.GetChargeMultScaled();
			}

			return ret;
		}

		//Getting current transformation state functions
		public int GetRuntimeMainTransformationCount()
		{
			// The kaioken "none" index is also the number of main forms, because main forms fill
			// the indices below it.
			return TransformationBank.GetRuntimeKaiokenNoneTransformationIdx();
		}

		public int GetRuntimeKaiokenTransformationCount()
		{
			return TransformationBank.GetRuntimeTransformationsCount() - GetRuntimeMainTransformationCount();
		}

		public int GetCurrentTransformationStateIdx(ETransformationType tType)
		{
			return m_currentTransformationStateIdx[(int)tType];
		}

		public TransformationState GetCurrentTransformationState(ETransformationType tType)
		{
			return m_currentTransformationState[(int)tType];
		}

		//Setting current transformation state
		public void SetCurrentTransformationStateIdx(int newStateIdx, ETransformationType eTransformationType)
		{
			m_currentTransformationStateIdx[(int)eTransformationType] = newStateIdx;
		}

		/// <summary>
		/// The slot is chosen by the state's own type, so a kaioken state can never overwrite the
		/// main slot.
		/// </summary>
		public void SetCurrentTransformationState(TransformationState newState)
		{
			m_currentTransformationState[(int)newState.GetTransformationType()] = newState;
		}

		//Handyle button inputs for transformations
		private void HandleTransformationInputs()
		{
			//Need to always update delay timer, otherwise it gets locked.
			m_transformationDelayTimer.Update(Time.deltaTime);

			// The delay timer update above runs before these early returns so the timer keeps
			// running while stunned or in a cutscene.
			if (IsStunned())
			{
				return;
			}

			if (IsInTransformingCutscene())
			{
				return;
			}

			//Main Transformation button
			if (Input.GetKeyUp(MainPlugin.Config_TransformKey.Value) && m_transformationButtonTimeHeld < m_maxTimeHeldToMainTransform)
			{
				//MainTransformation increase
				CycleMainTransformation(false, false);
			}

			//INDIVIDUAL BUTTONS FOR EACH ETRANSFORMATION
			if (MainPlugin.Config_IndividualTransformationKeys.Value)
			{
				//Because there's 9 for it, and i want to start from index 1
				for (int i = 0; i < 9; i++)
				{
					// Keys Alpha1 to Alpha9 map to main indices 1 to 9, so index 0 (base form) has
					// no key.
					if (Input.GetKeyDown((KeyCode)((int)KeyCode.Alpha1 + i)))
					{
						int newTransformationStateIdx = i + 1;
						if (IsMainTransformationAvailable(newTransformationStateIdx))
						{
							MainTransformationState tState = TransformationBank.GetRuntimeTransformationState(newTransformationStateIdx) as MainTransformationState;
							if (tState != null)
							{
								//can't transform into ultra instinct without using it already
								if (CanUltraInstinctTransformation(tState) && tState.RuntimeValues.HasBeenUsed)
								{
									TransformInto(newTransformationStateIdx);
								}
							}
						}
					}
				}
			}

			//Kaioken
			if (m_kaiokenEnabled)
			{
				//For starting Kaioken (Double-Tap check)
				if (m_transformationButtonTimeHeld > m_maxTimeHeldToMainTransform && !m_startingKaioken)
				{
					TryKaioken();
					m_startingKaioken = true;
				}
			}
			//For powering down
			if (Input.GetKeyDown(MainPlugin.Config_PowerDownKey.Value))
			{
				// Not forced: the power-down key removes kaioken first if it is active, and the
				// main form on a later press.
				ResetTransformations(false, true);
			}

			//For starting Kaioken (Hold check)
			if (Input.GetKey(MainPlugin.Config_TransformKey.Value))
			{
				// Hold time grows only while the key is down and is capped at 10 s so it stays
				// bounded during long holds.
				m_transformationButtonTimeHeld += Time.deltaTime;
				m_transformationButtonTimeHeld = Mathf.Clamp(m_transformationButtonTimeHeld, 0f, 10f);
			}
			else
			{
				m_transformationButtonTimeHeld = 0f;
				m_startingKaioken = false;
			}
		}

		//Initialization logic
		public override void Init()
		{
			m_kiHandler = GetComponent<KiHandler>();
			m_cameraHandler = GetComponent<CameraHandler>();

			// Only the owning client or a server-side doppelganger sets the initial forms; other
			// copies get them over the network.
			if (IsAuthority() || IsServerDoppelganger())
			{
				//Need this to be set before calling the ResetTransformation
				SetCurrentTransformationStateIdx(TransformationBank.GetRuntimeKaiokenNoneTransformationIdx(), ETransformationType.KAIOKEN);
				// Forced, so the character starts in the base form with kaioken "none" even though
				// neither is active yet.
				ResetTransformations(true);
			}

			base.Init();
		}

		protected override bool InitUI()
		{
			CharacterModData charModData = CharacterModDataManager.GetCharacterNameData(GetComponent<CachedCharacterName>().m_cachedValue);
			// Succeeds only if the HUD element exists and its Init accepts this handler, the
			// power-level handler and the transform skill family name.
			if (UIManager.Get().FindHUDUIElement("UI_TransformationDisplay") is UI_TransformationDisplay transformationDisplay && transformationDisplay.Init(this, GetComponent<PowerLevelHandler>(), charModData.GetCharacterSkillFamilyName((int)ETransformableSkillSlots.TRANSFORM)))
			{
				return true;
			}

			return false;
		}

		protected virtual void Start()
		{

		}

		protected override void OnFirstUpdate()
		{
			base.OnFirstUpdate();

			if (IsAuthority())
			{
				// Only the authority gains experience from damage, and the matching removal in
				// OnDestroy is also done only for the authority.
				NetworkHandler.s_onEnemyDamaged_Delegate += OnEnemyDamaged_Hook;
			}
		}

		protected override void Awake()
		{
			base.Awake();
		}

		private void OnDestroy()
		{
			// Passing sound ID 0 stops any looping aura sound for the type without starting a new
			// one.
			PlayLoopingAuraSound(0, ETransformationType.MAIN);
			PlayLoopingAuraSound(0, ETransformationType.KAIOKEN);

			if (IsAuthority())
			{
				NetworkHandler.s_onEnemyDamaged_Delegate -= OnEnemyDamaged_Hook;
			}
		}

		private void OnDisable()
		{
			if (!IsAuthority())
			{
				return;
			}

			// Forced reset without a stat recalculation, so a disabled character is left in base
			// and kaioken "none".
			ResetTransformations(true, false);
		}

		protected override void InternalUpdate()
		{
			if (!IsAuthority())
			{
				return;
			}

			// Experience, level-ups and ki drain run before input, so a reset caused by ki running
			// out takes effect before any new transform input in the same frame.
			UpdateTransformationsActive();

			HandleTransformationInputs();
		}

		/// <summary>
		/// Per-second experience rate while transformed; subclasses can override it.
		/// </summary>
		protected virtual float GetMasteryTimeExperienceMult()
		{
			return 3f;
		}

		private float GetTransformationExperienceGainMult()
		{
			// E.g. with no subscriber the result is 1.5; a subscriber that adds 0.5 by ref makes
			// it 2.0.
			float mult = DEFAULT_TRANSFORMATION_EXP_MULTIPLIER;
			if (s_onTransformationExpGain_Delegate != null && GetCharacterBody() != null && GetCharacterBody().inventory != null)
			{
				s_onTransformationExpGain_Delegate(GetCharacterBody().inventory, ref mult);
			}
			return mult;
		}

		//Levels up Mastery for current mTState
		private void OnUpdateMainTransformations()
		{
			MainTransformationState currentMainTState = GetCurrentTransformationState(ETransformationType.MAIN) as MainTransformationState;
			if (currentMainTState != null)
			{
				// Time-based experience builds only while in danger and in combat, unless the old
				// passive-gain setting is on.
				if (MainPlugin.Config_EnableOldPassiveTransformationExpGain.Value || (!GetCharacterBody().outOfDanger && !GetCharacterBody().outOfCombat))
				{
					// E.g. a 0.02 s frame gives 0.02 × 3 × 1.5 = 0.09 experience, about 4.5 per
					// second.
					currentMainTState.AddExpToRuntimeValues(Time.deltaTime * GetMasteryTimeExperienceMult() * GetTransformationExperienceGainMult());
				}

				//For testing first ultra instinct transformation
				if (MainPlugin.DEBUG_MODE && Input.GetKeyDown(KeyCode.F9))
				{
					if (Input.GetKey(KeyCode.LeftShift))
					{
						currentMainTState.RuntimeValues.DEBUG_LevelUp();
						currentMainTState.RuntimeValues.SetCurrentLevel(100);
					}
					else
					{
						currentMainTState.RuntimeValues.DEBUG_LevelUp();
					}
				}

				if (currentMainTState.RuntimeValues.CheckLevelUp())
				{
					if (!currentMainTState.IsBaseForm())
					{
						// Reaching the Ultra Instinct mastery level resends and redraws the form
						// so the mastered hair material is applied.
						if (currentMainTState.IsUltraInstinct() && currentMainTState.RuntimeValues.GetCurrentLevel() == currentMainTState.RuntimeValues.GetLevelForUltraInstinctMastery())
						{
							GetNetworkHandler().TransformIntoNetworked(currentMainTState, currentMainTState.RuntimeValues.GetCurrentLevel());
							TransformInto_Visual(currentMainTState);
						}
						// Bonus stats are rebuilt on level-up because the bundle comes from the
						// form's current level; the base form is skipped.
						RecalculateTransformationBonusStats(currentMainTState);
					}

					// Each level-up of any main form, base included, adds permanent ki regen from
					// config.
					KiHandler.AddBonusKiRegen(MainPlugin.Config_KiRegenGainPerMasteryLevel.Value);

					MainPlugin.PlaySoundEvent(gameObject, BaseSounds.levelup);

					if (UIManager.Get().FindHUDUIElement("UI_TransformationDisplay") is UI_TransformationDisplay tDisplayUIElement)
					{
						tDisplayUIElement.StartLevelUpFX();
					}

					// Unlock checks follow the level-up because new levels can meet the thresholds
					// of locked forms.
					CheckTransformationsAvailable();
					if (m_kaiokenEnabled)
					{
						CheckKaiokenTransformationsAvailable();
					}

					//Recalculate max ki because of level up
					GetKiHandler().RecalculateKiMax();

					if (OnTransformationMasteryLevelUp_Delegate != null)
					{
						OnTransformationMasteryLevelUp_Delegate();
					}
				}

				if (!currentMainTState.IsBaseForm())
				{
					// Non-base forms drain ki every frame, scaled by frame time.
					GetKiHandler().AddCurrentKi(-currentMainTState.GetKiDrainWithMastery() * Time.deltaTime);
					//Failsafe needed to prevent wrong Transformation Idx
					if (GetCharacterBody() && GetKiHandler().GetCurrentKi() == 0f && !currentMainTState.IsUltraInstinct())
					{
						ResetTransformations();
					}
				}
			}
		}

		//I don't want to update the Kaioken Charge Level anymore by time, that wont work with my new Transformation Charges
		public void UpdateTransformationsActive()
		{
			//The game just doesnt like having both mainTransformation Mastery AND kaioken Mastery increase properly so it's one or the other now
			if (IsTransformationActive(ETransformationType.MAIN, true))
			{
				OnUpdateMainTransformations();
			}
		}

		public void OnGUI()
		{
			if (!IsAuthority())
			{
				return;
			}

			if (MainPlugin.DEBUG_MODE && MainPlugin.DEBUG_DISPLAY && GetEntityStateMachine() != null)
			{
				GUI.Box(new Rect(Screen.width / 3, Screen.height - 30, 400, 30), "GetEntityStateMachine().state: " + GetEntityStateMachine().state);
			}
		}

		//Aura
		public void PlayLoopingAuraSound(uint auraSoundID, ETransformationType eType)
		{
			// Stops any previous looping sound for this type first, so at most one aura sound per
			// type plays.
			if (m_currentAuraSoundEventID[(int)eType] != 0)
			{
				MainPlugin.StopSoundEvent(ref m_currentAuraSoundEventID[(int)eType]);
			}

			if (auraSoundID != 0)
			{
				//Hardcoded to player for now
				m_currentAuraSoundEventID[(int)eType] = MainPlugin.PlaySoundEvent(gameObject, auraSoundID);
			}
		}

		public bool IsTransformationActive(ETransformationType tType, bool includeBase = false)
		{
			TransformationState tState = GetCurrentTransformationState(tType);
			if (tState != null)
			{
				// With includeBase true any current state counts as active; with false only a
				// non-base state does.
				return ((!includeBase && !tState.IsBaseForm()) || (includeBase));
			}

			return false;
		}

		public void CreateStartAura(GameObject newStartAura, float duration = 10f)
		{
			if (newStartAura != null)
			{
				GameObject startAuraInstance = MainPlugin.SpawnFX(newStartAura, base.transform.position, Quaternion.identity, duration);
				if (startAuraInstance)
				{
					// Parented to the root so the spawned aura follows the character.
					startAuraInstance.transform.SetParent(base.transform.root);
				}
			}
		}

		public bool IsTransformationActive<TTransformationType>(ETransformationType tType) where TTransformationType : TransformationState
		{
			TransformationState tState = GetCurrentTransformationState(tType);
			if (tState == null)
			{
				return false;
			}
			// True only when the current state of that type is of class TTransformationType or a
			// subclass of it.
			if (tState as TTransformationType == null)
			{
				return false;
			}

			return true;
		}

		//What it say's it do
		public void TransformInto(int newRuntimeStateIdx, bool forceChange = false, bool recalculateStats = true)
		{
			// Index overload; it looks up the state in the bank and passes the index on so the
			// stored index stays in step with the state.
			TransformInto(TransformationBank.GetRuntimeTransformationState(newRuntimeStateIdx), newRuntimeStateIdx, forceChange, recalculateStats);
		}

		public void RecalculateTransformationBonusStats(TransformationState tState)
		{
			BonusStatHandler bsHandler = GetBonusStatHandler();
			if (bsHandler != null)
			{
				// Removes the old bundle by name before adding the new one, so repeated calls do
				// not stack bonuses.
				bsHandler.RemoveBonusStatBundle(tState.GetTransformationBonusStatBundleName());
				bsHandler.AddBonusStatBundle(tState.GenerateBonusStateBundle(), ELifetimeType.Body);
			}
		}

		public void TransformInto(TransformationState tState, int newRuntimeStateIdx, bool forceChange = false, bool recalculateStats = true, bool fromNetwork = false)
		{
			if (tState == null)
			{
				MainPlugin.DebugLog("TransformInto(); Cant Transform, tState is null");
				return;
			}
			if (!fromNetwork)
			{
				// Local calls are refused when already in that exact state or while the delay
				// timer runs, unless forceChange is set; network calls skip these checks.
				if (GetCurrentTransformationState(tState.GetTransformationType()) == tState && !forceChange)
				{
					MainPlugin.DebugLog("TransformInto(); Cant Transform, transformation state is already in " + tState.GetName());
					return;
				}

				if (m_transformationDelayTimer.IsRunning() && !forceChange)
				{
					return;
				}

				if (tState.GetTransformationType() == ETransformationType.MAIN)
				{
					KaiokenTransformationState kTState = GetCurrentTransformationState(ETransformationType.KAIOKEN) as KaiokenTransformationState;
					if (kTState != null)
					{
						//I was using HasEnoughLevelsForKaioken() before but it only checks for the 1st kaioken unlock level. so this will work better
						if (!CanTransformIntoKaiokenWithMain(kTState, tState as MainTransformationState))
						{
							ResetTransformations(true, true, false);
						}
					}
				}
			}

			// An index of -1 leaves the stored index unchanged and updates only the state.
			if (newRuntimeStateIdx != -1)
			{
				//Moved here so the Client sets the Runtime value, otherwise it does it later.
				SetCurrentTransformationStateIdx(newRuntimeStateIdx, tState.GetTransformationType());
			}
			SetCurrentTransformationState(tState);

			TransformInto_Visual(tState);
			if (!fromNetwork)
			{
				RecalculateTransformationBonusStats(tState);
			}

			if (!fromNetwork)
			{
				if (recalculateStats && GetCharacterBody() != null)
				{
					GetCharacterBody().RecalculateStats();
				}

				// Forced changes such as resets do not restart the delay timer, so a reset never
				// blocks the next normal transformation.
				if (!forceChange)
				{
					m_transformationDelayTimer.Restart();
				}

				if (!tState.IsBaseForm())
				{
					if (tState.GetTransformationType() == ETransformationType.MAIN)
					{
						if (tState is MainTransformationState mainTState && !mainTState.RuntimeValues.HasBeenUsed)
						{
							// OnTransformedFirstTime runs before HasBeenUsed is set, so a form's
							// first use can be detected here only once.
							OnTransformedFirstTime(mainTState);
						}
					}
					tState.RuntimeValues.HasBeenUsed = true;
				}

				//HasBeenUsed needs to be set to true before the Animator check.
				if (!IsServerDoppelganger() && tState.GetTransformationType() == ETransformationType.MAIN)
				{
					MainTransformationState mTState = tState as MainTransformationState;
					SwapUniqueSkill(mTState);
				}
			}

			if (!fromNetwork)
			{
				//Networking will recalculate this anyway when the RPC call is done
				if (GetNetworkHandler() != null)
				{
					// Sends the state and current level so other copies can apply it with
					// fromNetwork set.
					GetNetworkHandler().TransformIntoNetworked(tState, tState.RuntimeValues.GetCurrentLevel());
				}

				m_cameraHandler.TryAddBaseCameraOverride();
			}
		}

		private void SwapUniqueSkill(MainTransformationState mTState)
		{
			if (mTState == null)
			{
				return;
			}

			// The character name is the key to look up the skill family name of the transform
			// slot.
			string characterName = GetComponent<CachedCharacterName>().m_cachedValue;
			if (string.IsNullOrEmpty(characterName))
			{
				MainPlugin.DebugError("TransformationHandler::TransformInto(); CharacterModSkillsHandler Is NULL!?!?");
				return;
			}
			else
			{
				var charModData = CharacterModDataManager.GetCharacterNameData(characterName);
				string targetUniqueSkillName = GetComponent<CharacterTransformationData>().GetTransformationSkillName(mTState.GetUniqueSkillNameID());
				string familyName = charModData.GetCharacterSkillFamilyName((int)ETransformableSkillSlots.TRANSFORM);
				GenericSkill playerUniqueSkill = GetComponent<SkillLocator>().FindSkillByFamilyName(familyName);
				if (playerUniqueSkill == null)
				{
					return;
				}

				// Saves the cooldown of the skill being replaced under its name token, overwriting
				// any older entry.
				if (!m_previousUniqueSkillCooldowns.TryAdd(playerUniqueSkill.skillNameToken, playerUniqueSkill.cooldownRemaining))
				{
					m_previousUniqueSkillCooldowns[playerUniqueSkill.skillNameToken] = playerUniqueSkill.cooldownRemaining;
				}

				SkillFamily.Variant variantToSet = playerUniqueSkill.skillFamily.variants.FirstOrDefault(x => x.skillDef.skillNameToken == targetUniqueSkillName);
				// Only swaps when the target variant differs; SetSkillInternal is called by
				// reflection.
				if (playerUniqueSkill.skillDef != variantToSet.skillDef)
				{
					playerUniqueSkill.InvokeMethod("SetSkillInternal", variantToSet.skillDef);
					if (m_previousUniqueSkillCooldowns.TryGetValue(variantToSet.skillDef.skillNameToken, out var previousUniqueSkillCooldown))
					{
						// Restores the saved cooldown: e.g. recharge interval 8 s and 3 s saved
						// gives stock 0 and a stopwatch of 8 - 3 = 5, so 3 s remain. A saved value
						// above the interval is capped so the stopwatch never goes below 0.
						if (previousUniqueSkillCooldown > 0)
						{
							var finalRechargeInterval = playerUniqueSkill.CalculateFinalRechargeInterval();
							var recharged = Mathf.Min(previousUniqueSkillCooldown, finalRechargeInterval);
							playerUniqueSkill.stock = 0;
							playerUniqueSkill.rechargeStopwatch = Mathf.Max(0, finalRechargeInterval - recharged);
						}
					}
				}
			}
		}

		public void TransformInto_Visual(TransformationState tState)
		{
			//Visual Transformation time
			if (tState.GetTransformationType() == ETransformationType.MAIN)
			{
				MainTransformationState mTState = tState as MainTransformationState;
				if (mTState != null && GetCharacterModelSwap() != null)
				{
					Material hairMat = mTState.GetSSJHairMaterialOverride();
					// At or above the Ultra Instinct mastery level, the mastered hair material
					// replaces the normal override when one is set.
					if (mTState.RuntimeValues.GetCurrentLevel() >= mTState.RuntimeValues.GetLevelForUltraInstinctMastery() && mTState.GetMasteredHairMaterialOverride() != null)
					{
						hairMat = mTState.GetMasteredHairMaterialOverride();
					}

					GetCharacterModelSwap().ChangeBodyMain(mTState.GetHairIndex(), mTState.GetEyeMaterial(), hairMat, tState.GetAbbreviation(), mTState.GetChestScale(), mTState.GetArmScale(), mTState.GetLegScale(), mTState.GetCharacterModelOverrideName());
				}
			}
			else if (tState.GetTransformationType() == ETransformationType.KAIOKEN)
			{
				KaiokenTransformationState kTState = tState as KaiokenTransformationState;
				if (kTState != null)
				{
					// Stored rather than applied at once, so the tint below is reapplied on every
					// visual change, main changes included.
					m_currentSkinColourRedIntensity = kTState.GetSkinColourRedIntensity();
				}
			}
			if (GetCharacterModelSwap() != null)
			{
				GetCharacterModelSwap().ChangeBodyKaioken(m_currentSkinColourRedIntensity);
				//If it's a transformation type, new transformation aura. Else skip.
				GetCharacterModelSwap().ChangeLoopingAura(tState.GetLoopingAura(), tState.GetTransformationType(), Vector3.zero);
			}

			if (!tState.IsBaseForm())
			{
				bool dontPlayCutsceneTransformation = true;
				if (tState.GetTransformationType() == ETransformationType.MAIN)
				{
					MainTransformationState mTState = tState as MainTransformationState;
					if (mTState != null)
					{
						//If  HasCutscene and IsInTransformingCutscene then we can play it later
						if (mTState.HasCutscene() && IsInTransformingCutscene())
						{
							dontPlayCutsceneTransformation = false;
						}
					}
				}

				if (dontPlayCutsceneTransformation)
				{
					CreateStartAura(tState.GetStartAura());
					MainPlugin.PlaySoundEvent(gameObject, tState.GetStartSoundID());
				}
			}

			// Base forms usually pass their own aura sound ID; 0 just stops the previous loop.
			PlayLoopingAuraSound(tState.GetAuraSoundID(), tState.GetTransformationType());
		}

		public bool CanUseUniqueTransformationSkill()
		{
			// "None" is the skill name that means no unique skill.
			string skillName = "None";
			if (GetComponent<CharacterTransformationData>() != null && GetCurrentTransformationState(ETransformationType.MAIN) != null)
			{
				skillName = GetComponent<CharacterTransformationData>().GetTransformationSkillName((GetCurrentTransformationState(ETransformationType.MAIN) as MainTransformationState).GetUniqueSkillNameID());
			}

			// Uses & rather than &&, so AdditionalCheckForUniqueTransformationSkill is called even
			// when the first part is false.
			return (IsTransformationActive(ETransformationType.MAIN) && skillName != "None") & AdditionalCheckForUniqueTransformationSkill(skillName);
		}

		public virtual bool AdditionalCheckForUniqueTransformationSkill(string skillName)
		{
			return true;
		}

		//Used when dying/respawning and the mod isn't disabled so Mastery levels still stuck
		public void ResetTransformations(bool force = false, bool recalculateStats = true, bool resetMain = true, bool resetKaioken = true)
		{
			//Don't want to spam the transformation removing process everytime we hit something.
			bool mainTransformationActive = IsTransformationActive(ETransformationType.MAIN);
			bool kaiokenTransformationActive = IsTransformationActive(ETransformationType.KAIOKEN);
			if (mainTransformationActive || kaiokenTransformationActive || force)
			{
				//Both need to be checked in case i have them separated
				if (resetMain && ((mainTransformationActive && !kaiokenTransformationActive) || force))
				{
					TransformInto(0, true, recalculateStats);
				}
				if (resetKaioken && ((force || kaiokenTransformationActive)))
				{
					TransformInto(TransformationBank.GetRuntimeKaiokenNoneTransformationIdx(), true, recalculateStats);
				}

				if (!force)
				{
					// Only non-forced resets, such as the power-down key or running out of ki,
					// play the power-down sound.
					GetNetworkHandler().PlaySoundNetworked(gameObject, BaseSounds.power_down);
				}
			}
		}

		public bool CanDoGenericTransformationCutscene()
		{
			bool ret = false;
			// Exact type comparisons: subclasses of these states do not allow the cutscene, and
			// flight allows it only while not boosting.
			if (GetEntityStateMachine().state.GetType() == typeof(CharacterMainState))
			{
				ret = true;
			}
			if (GetEntityStateMachine().state.GetType() == typeof(FlightState))
			{
				FlightState fState = GetEntityStateMachine().state as FlightState;
				if (fState != null && !fState.IsBoosting())
				{
					ret = true;
				}
			}
			return ret;
		}

		//Increasing the MainTransformation function
		public void CycleMainTransformation(bool goToHighestAvailable = false, bool goToHighestAvailable_beenUsedOnly = false)
		{
			// Tapping steps up one form; goToHighestAvailable jumps to the highest unlocked form
			// (optionally used forms only).
			int nextETransformationStateIdx = GetCurrentTransformationStateIdx(ETransformationType.MAIN) + 1;
			if (goToHighestAvailable)
			{
				nextETransformationStateIdx = GetNextAvailableMainTransformationIndex(goToHighestAvailable_beenUsedOnly);
			}
			if (nextETransformationStateIdx < GetRuntimeMainTransformationCount())
			{
				if (IsMainTransformationAvailable(nextETransformationStateIdx))
				{
					MainTransformationState mTState = TransformationBank.GetRuntimeTransformationState(nextETransformationStateIdx) as MainTransformationState;
					if (mTState != null)
					{
						if (CanUltraInstinctTransformation(mTState))
						{
							// A form used before switches at once; a first use plays the generic
							// cutscene, and nothing happens if the current state does not allow
							// one.
							if (CanPerformInstantTransformation(mTState))
							{
								TransformInto(nextETransformationStateIdx);
							}
							else if (CanDoGenericTransformationCutscene())
							{
								TriggerCutsceneTransformation(mTState, nextETransformationStateIdx);
							}
						}
					}
				}
				else
				{
					MainPlugin.DebugLog("Cant transform, next transformation not available!");
				}
			}
		}

		protected virtual bool CanPerformInstantTransformation(MainTransformationState mTState)
		{
			// Default rule: a form can be entered instantly only after it has been used once;
			// subclasses can change this.
			return mTState.RuntimeValues.HasBeenUsed;
		}

		protected virtual void TriggerCutsceneTransformation(MainTransformationState mTState, int nextETransformationStateIdx)
		{
			DoCutsceneGenericTransformation(nextETransformationStateIdx, m_genericTransformationCutsceneTime, m_genericTransformationCutsceneTransformationTime);
		}

		public void UltraInstinctDodge_Visual()
		{
			GetCharacterModelSwap().AddHideBodyCounter();
			// Hides the body for 0.15 s through a counter, so overlapping dodges each add and
			// remove their own count.
			GetCharacterModelSwap().Invoke("RemoveHideBodyCounter", 0.15f);

			GetNetworkHandler().PlaySoundNetworked(gameObject, BaseSounds.dodges);
		}

		public bool HandleTakeDamage_DodgeOrTransform(HealthComponent self, DamageInfo damageInfo)
		{
			MainTransformationState mTState = GetCurrentTransformationState(ETransformationType.MAIN) as MainTransformationState;
			if (mTState != null && mTState.IsUltraInstinct())
			{
				// Ultra Instinct dodges 65% of hits at a cost of 5% of max ki; once mastered it is
				// 85% at 3%.
				float defaultDodgeChance = KingUtil.PercentToMult(65);
				float defaultPercentKiDrain = KingUtil.PercentToMult(5);
				if (mTState.RuntimeValues.GetCurrentLevel() >= mTState.RuntimeValues.GetLevelForUltraInstinctMastery())
				{
					defaultDodgeChance += KingUtil.PercentToMult(20);
					defaultPercentKiDrain -= KingUtil.PercentToMult(2);
				}

				// The dodge also needs the current ki ratio above the cost, e.g. 4% ki left blocks
				// a 5% dodge.
				if (UnityEngine.Random.Range(0f, 1f) <= defaultDodgeChance && GetKiHandler() != null && GetKiHandler().GetCurrentKiRatio() > defaultPercentKiDrain)
				{
					float kiLoss = GetKiHandler().GetMaxKi() * defaultPercentKiDrain;
					// The authority takes the ki directly; any other copy asks for it over the
					// network.
					if (IsAuthority())
					{
						GetKiHandler().AddCurrentKi(-kiLoss);
					}
					else
					{
						GetNetworkHandler().RpcUltrainstinctDodge(kiLoss);
					}

					UltraInstinctDodge_Visual();
					return true;
				}
			}

			// A hit that would bring combined health to 0 or below lets the authority try an Ultra
			// Instinct cutscene; a true result stops the hit the same way a dodge does.
			if (damageInfo != null && (self.combinedHealth - damageInfo.damage) <= 0 && IsAuthority())
			{
				if (TryDoCutsceneUltraInstinctTransformation())
				{
					return true;
				}
			}

			return false;
		}

		protected virtual bool TryDoCutsceneUltraInstinctTransformation()
		{
			// Default is no cutscene; subclasses that support it override this.
			return false;
		}

		protected void DoCutsceneGenericTransformation(int tStateIdx, float cutsceneTime, float transformationTime, string animationStateName = "Generic_Transform", bool cameraZoom = true)
		{
			TransformationCutsceneState cutsceneState = new TransformationCutsceneState();

			cutsceneState.m_transformationTime = transformationTime;
			cutsceneState.m_transformationStateIndex = tStateIdx;
			cutsceneState.cutsceneTime = cutsceneTime;
			cutsceneState.forceToGround = false;
			cutsceneState.lerpingZoomCam = cameraZoom;
			cutsceneState.AnimationStateToPlay = animationStateName;
			// Animation layer 1 when airborne and 0 when grounded.
			cutsceneState.AnimationStateToPlayLayer = !GetCharacterMotor().isGrounded ? 1 : 0;

			GetEntityStateMachine().SetState(cutsceneState);
		}

		//Kaioken transformation logic
		public bool IsKaiokenTransformationAvailable()
		{
			bool ret = false;
			if (m_kaiokenEnabled)
			{
				// The next kaioken form is the one right after the current kaioken index, e.g.
				// from the "none" entry to the first kaioken form.
				int nextETransformationStateIdx = GetCurrentTransformationStateIdx(ETransformationType.KAIOKEN) + 1;
				//Might prevent a bug where if next index is one after the last index
				if (nextETransformationStateIdx < TransformationBank.GetRuntimeTransformationsCount())
				{
					KaiokenTransformationState kTState = TransformationBank.GetRuntimeTransformationState(nextETransformationStateIdx) as KaiokenTransformationState;
					if (kTState != null && kTState.RuntimeValues.IsAvailable && CanTransformIntoKaiokenWithMain(kTState, GetCurrentTransformationState(ETransformationType.MAIN) as MainTransformationState))
					{
						ret = true;
					}
				}
			}
			return ret;
		}

		private bool CanTransformIntoKaiokenWithMain(KaiokenTransformationState kTState, MainTransformationState mtState)
		{
			bool ret = false;
			// Compares the current main form's own level, not the base form's, with the kaioken
			// requirement; fails when either state is null.
			if (kTState != null && mtState != null && mtState.RuntimeValues.GetCurrentLevel() >= kTState.GetBaseMasteryLevelsToUnlock())
			{
				ret = true;
			}
			return ret;
		}

		public void CycleKaiokenTransformation(bool goToHighest = false)
		{
			int nextETransformationStateIdx = GetCurrentTransformationStateIdx(ETransformationType.KAIOKEN) + 1;
			if (goToHighest)
			{
				// goToHighest jumps to the last index in the bank, which is the last kaioken form.
				nextETransformationStateIdx = TransformationBank.GetRuntimeTransformationsCount() - 1;
			}
			if (nextETransformationStateIdx < TransformationBank.GetRuntimeTransformationsCount())
			{
				if (CanDoGenericTransformationCutscene())
				{
					// Kaioken uses a shorter cutscene with a faster animation and no camera zoom.
					DoCutsceneGenericTransformation(nextETransformationStateIdx, 1.35f, 0.65f, "Generic_Transform_Fast", false);
				}
				else
				{
					TransformInto(nextETransformationStateIdx);
				}
			}

			// The screen shake is created on every call, even when the index check above skipped
			// the transformation.
			Wave wave = new Wave();
			{
				wave.amplitude = 0.2f;
				wave.frequency = 180f;
				wave.cycleOffset = 0f;
			}
			ShakeEmitter.CreateSimpleShakeEmitter(transform.position, wave, 0.5f, 200f, true);
		}

		private void TryKaioken()
		{
			if (!m_kaiokenEnabled)
			{
				return;
			}

			if (IsKaiokenTransformationAvailable())
			{
				// CycleKaiokenTransformation is called only when the next kaioken form is unlocked
				// and allowed with the current main form.
				CycleKaiokenTransformation();
			}
		}

		private void OnEnemyDamaged_Hook(GameObject attackerGO, float damageDealt, float victimMaxHealth)
		{
			if (attackerGO != null && GetCharacterBody() != null)
			{
				// Only damage dealt by this character's own body counts.
				if (attackerGO == GetCharacterBody().gameObject)
				{
					MainTransformationState currentTransformation = GetCurrentTransformationState(ETransformationType.MAIN) as MainTransformationState;
					if (currentTransformation != null)
					{
						// Damage is capped at the victim's max health: e.g. 400 damage to a
						// 300-health enemy gives 300 × 0.05 = 15, times 1.5 = 22.5 experience.
						float expGain = Mathf.Clamp(damageDealt, 0f, victimMaxHealth) * m_healthMultExpGain;
						currentTransformation.AddExpToRuntimeValues(expGain * GetTransformationExperienceGainMult());
					}
				}
			}
		}
	}
}
