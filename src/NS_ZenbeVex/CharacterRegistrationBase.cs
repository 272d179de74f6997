/*
 * Registers a custom survivor with Risk of Rain 2 through R2API and hooks game methods so that
 * this character's damage, death, respawn, jump and input handling differ from other bodies.
 * Constructing a subclass installs all hooks through SetupHooks. RegisterCharacter, when a
 * subclass invokes it, clones a Commando body into a new body prefab, derives a display prefab
 * from it, adds and checks components, builds skill families and skills, and adds a SurvivorDef
 * and optionally a doppelganger master. The hooks look up CharacterModData by
 * m_cachedCharacterName and recognise the character by its root GameObject name. Abstract members
 * let each character supply death handling, stats, passive text, outro text and the menu display.
 */
using BepInEx;
using EntityStates;
using HG;
using R2API;
using R2API.Utils;
using RoR2;
using RoR2.CharacterAI;
using RoR2.Skills;
using RoR2.UI;
using RoR2.UI.MainMenu;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Diagnostics;
using UnityEngine.Networking;

namespace NS_ZenbeVex
{
    /// <summary>
    /// Abstract base for one survivor. Each instance subscribes its own set of hooks in its
    /// constructor, so every constructed subclass instance adds another full layer of hooks on the
    /// same game methods.
    /// </summary>
    public abstract class CharacterRegistrationBase
    {
        /// <summary>
        /// Key passed to CharacterModDataManager by every hook and by RegisterSkillFamilies. A
        /// subclass must set it before those run, or the lookups will not find this character's
        /// data.
        /// </summary>
        protected string m_cachedCharacterName = "";

        /// <summary>
        /// Invoked by CharacterDeathBehavior_OnDeath_Hook after orig has run and after any Zenkai
        /// increment, with the GameObject that owns the CharacterDeathBehavior.
        /// </summary>
        protected abstract void OnCharacterDeath(GameObject characterGO);
        /// <summary>
        /// Invoked when the local client readies up while this character is the selected mod
        /// character. It receives the display instance at index 0, not the body.
        /// </summary>
        protected abstract void OnCharacterReadyUp(GameObject sourceGO);
        protected abstract void SetupValidTransformationIndexes(ref CharacterModData cmd);
        protected abstract void SetupProjectiles();
        /// <summary>
        /// Called from the main menu hook each time a main menu screen is entered, but only while
        /// Config_EnableMenuCharacterDisplay is on.
        /// </summary>
        protected abstract void CallSpawnCharacterMenuDisplay();
        /// <summary>
        /// Its result becomes the SurvivorDef outroFlavorToken, so it is evaluated once, during
        /// RegisterCharacter.
        /// </summary>
        protected abstract string CreateOutroText();
        /// <summary>
        /// Called by RegisterPassiveSkill right after the locator's passive skill has been enabled.
        /// </summary>
        protected abstract void RegisterPassiveSkillInfo(SkillLocator locator);
        /// <summary>
        /// Runs after CreatePrefab has set default stats, so any value assigned here overrides
        /// those defaults.
        /// </summary>
        protected abstract void RegisterStats(CharacterBody characterBody);

        /// <summary>
        /// Called from RegisterComponents. An override can attach a different Ki component, but it
        /// must still leave the body prefab with whatever the Ki-using states expect.
        /// </summary>
        protected virtual void RegisterKiHandler(GameObject mainBody)
        {
            mainBody.AddComponent<KiHandler>();
        }

        /// <summary>
        /// SetupHooks is virtual and runs here, before the derived constructor body executes. An
        /// override that reads values assigned in the derived constructor body sees them unset at
        /// this point.
        /// </summary>
        protected CharacterRegistrationBase()
        {
            MainPlugin.DebugLog("CharacterRegistrationBase Constructed!");

            SetupHooks();
        }

        // doing the normal binding hell
        protected virtual void SetupHooks()
        {
            On.RoR2.UI.CharacterSelectController.ClientSetReady += OnClientReady_Hook;
            On.RoR2.UI.CharacterSelectController.OnDisable += OnDisable_CharacterSelectController_Hook;
            On.RoR2.UI.MainMenu.BaseMainMenuScreen.OnEnter += BaseMainMenuScreen_OnEnter_Hook;

            On.RoR2.UI.PauseScreenController.OnDisable += PauseScreenController_OnDisable;
            On.RoR2.UI.PauseScreenController.OnEnable += PauseScreenController_OnEnable;

            // Subscribes a static handler. A second instance of this class subscribes it again, so
            // it would then run twice per run start.
            Run.onRunStartGlobal += TransformationBank.OnRunStartGlobal_Event;
            // All three damage entry points, plain damage and both force overloads, are gated by
            // the same TriggerOriginalTakeDamage check.
            On.RoR2.HealthComponent.TakeDamage += TakeDamage_Hook;
            On.RoR2.HealthComponent.TakeDamageForce_DamageInfo_bool_bool += TakeDamageForceDamageInfo_Hook;
            On.RoR2.HealthComponent.TakeDamageForce_Vector3_bool_bool += TakeDamageForceVector3_Hook;
            On.RoR2.CharacterBody.OnDeathStart += CharacterBody_OnDeathStart_Hook;
            On.EntityStates.GenericCharacterMain.ProcessJump += ProcessJump_Hook;
            On.RoR2.CharacterDeathBehavior.OnDeath += CharacterDeathBehavior_OnDeath_Hook;
            On.RoR2.CharacterMaster.Respawn_refRespawnArgs += CharacterMaster_Respawn_Hook;
            On.EntityStates.GenericCharacterMain.PerformInputs += GenericCharacterMain_PerformInputs;
            On.RoR2.CharacterBody.OnSkillActivated += CharacterBody_OnSkillActivated_Hook;
        }

        /// <summary>
        /// Passes straight through for null or foreign bodies. For this character it may skip orig
        /// entirely while the body is disabled, and after orig it plays the death animation and
        /// resets transformations once the body is actually dead.
        /// </summary>
        private void CharacterBody_OnDeathStart_Hook(On.RoR2.CharacterBody.orig_OnDeathStart orig, CharacterBody self)
        {
            if (self == null)
            {
                orig(self);
                return;
            }

            if (!IsMyModCharacter(self))
            {
                orig(self);
                return;
            }

            // When the body component is disabled and the ModelLocator's modelTransform is the
            // body's own transform, orig is not called at all. CreatePrefab sets modelTransform to
            // the prefab root, so this character's bodies meet that condition whenever they are
            // disabled.
            if (!self.enabled)
            {
                // JOTARO PONYDRIVE BROKE THE MOD
                // This is likely because we hide our main character
                // by disabling our models Animator

                // This code is required to allow our original GameObject model pieces
                // to properly remain hidden

                // The other problem here is we can't just perform a duplicate check on
                // this OnDeathStart call since the original call wont be called everytime
                ModelLocator ml = self.GetComponent<ModelLocator>();
                if (ml != null)
                {
                    if (ml.modelTransform == self.transform)
                    {
                        return;
                    }
                }

            }

            orig(self);
            // The following steps run only after the game's own death-start logic has completed.
            CharacterMaster myMaster = self.master;
            if (myMaster == null)
            {
                return;
            }

            CharacterModData cmd = CharacterModDataManager.GetCharacterNameData(m_cachedCharacterName);
            // Uses exact equality with the master's bodyPrefab name, unlike the Contains test in
            // IsMyModCharacter. This stops the death reset for bodies whose name merely contains
            // the prefab name but whose master spawns a different body.
            if (myMaster.bodyPrefab.name != cmd.CharacterPrefabName)
            {
                return;
            }

            // OnDeathStart can be reached while health is still above zero. The reset below is
            // applied only when the HealthComponent reports the body as dead.
            if (self.healthComponent.alive)
            {
                return;
            }


            // dead, sync server transformations
            self.transform.root.GetComponent<NetworkHandler>().PlayAnimationNetworked(self.gameObject, "Death", 0f, 0, true);
            self.transform.root.GetComponent<TransformationHandler>().ResetTransformations(true, true, true, true);
        }

        /// <summary>
        /// When skill is null, orig is skipped, so skill-activation handlers in the game never see
        /// a null skill.
        /// </summary>
        private void CharacterBody_OnSkillActivated_Hook(On.RoR2.CharacterBody.orig_OnSkillActivated orig, CharacterBody self, GenericSkill skill)
        {

            if (skill != null)
                orig(self, skill);
        }

        /// <summary>
        /// For any body whose root name contains this character's prefab name, the game's
        /// GenericCharacterMain input processing is skipped. The only exception is when its
        /// DoppelgangerHandler reports a server doppelganger. All other bodies run orig unchanged.
        /// </summary>
        private void GenericCharacterMain_PerformInputs(On.EntityStates.GenericCharacterMain.orig_PerformInputs orig, GenericCharacterMain self)
        {
            CharacterModData cmd = CharacterModDataManager.GetCharacterNameData(m_cachedCharacterName);

            bool performMyInputs = true;
            if (self.outer.transform.root.name.Contains(cmd.CharacterPrefabName))
            {
                performMyInputs = false;

                DoppelgangerHandler doppelgangerHandler = self.outer.GetComponent<DoppelgangerHandler>();
                if (doppelgangerHandler != null)
                {
                    if (doppelgangerHandler.IsServerDoppelganger())
                    {
                        performMyInputs = true;
                    }
                }
            }

            if (performMyInputs)
            {
                orig(self);
            }
        }

        private void CharacterDeathBehavior_OnDeath_Hook(On.RoR2.CharacterDeathBehavior.orig_OnDeath orig, CharacterDeathBehavior self)
        {
            // orig runs first, so the death state has already been set up before the Zenkai
            // counter and OnCharacterDeath run.
            orig(self);

            CharacterModData cmd = CharacterModDataManager.GetCharacterNameData(m_cachedCharacterName);
            if (self.transform.root.name.Contains(cmd.CharacterPrefabName))
            {
                // Zenkai is granted here on death only when Config_ZenkaiOnDeath is true. When it
                // is false, the respawn hook grants it on mid-stage revives instead, so a single
                // death never increments the counter through both paths.
                if (MainPlugin.Config_ZenkaiOnDeath.Value)
                {
                    ZenkaiHandler zenkaiHandler = self.deathStateMachine.commonComponents.characterBody.GetComponent<ZenkaiHandler>();
                    if (zenkaiHandler)
                    {
                        zenkaiHandler.IncrementZenkaiBoostCounter();
                    }
                }

                OnCharacterDeath(self.gameObject);
            }
        }

        /// <summary>
        /// orig always runs and its body is returned unchanged. The hook only adds a Zenkai
        /// increment when this character is revived mid-stage and Config_ZenkaiOnDeath is off.
        /// </summary>
        private CharacterBody CharacterMaster_Respawn_Hook(On.RoR2.CharacterMaster.orig_Respawn_refRespawnArgs orig, CharacterMaster self, ref CharacterMaster.RespawnArgs args)
        {
            CharacterBody result = orig(self, ref args);

            if (IsMyModCharacter(result))
            {
                if (args.wasRevivedMidStage)
                {

                    if (!MainPlugin.Config_ZenkaiOnDeath.Value)
                    {
                        ZenkaiHandler zenkaiHandler = result.GetComponent<ZenkaiHandler>();
                        if (zenkaiHandler)
                        {
                            zenkaiHandler.IncrementZenkaiBoostCounter();
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Matches by substring of the root object's name, so an instantiated copy such as a name
        /// with "(Clone)" appended still matches the prefab name. Null returns false instead of
        /// throwing.
        /// </summary>
        private bool IsMyModCharacter(CharacterBody body)
        {
            if(body == null)
            {
                return false;
            }

            CharacterModData cmd = CharacterModDataManager.GetCharacterNameData(m_cachedCharacterName);
            return body.transform.root.name.Contains(cmd.CharacterPrefabName);
        }

        /// <summary>
        /// Plays the jump sound and the air jump animation for my character
        /// </summary>
        /// <param name="orig"></param>
        /// <param name="self"></param>
        private void ProcessJump_Hook(On.EntityStates.GenericCharacterMain.orig_ProcessJump orig, GenericCharacterMain self)
        {
            // Stays 0 when the state, its machine or its motor is missing. In that case the
            // post-call check is skipped by the same null guard.
            int jumpCountBefore = 0;
            if (self != null && self.outer != null && self.outer.commonComponents.characterMotor != null)
            {
                jumpCountBefore = self.outer.commonComponents.characterMotor.jumpCount;
            }

            orig(self);

            if (self != null && self.outer != null && self.outer.commonComponents.characterMotor != null)
            {
                CharacterModData cmd = CharacterModDataManager.GetCharacterNameData(m_cachedCharacterName);
                CharacterMotor currentMotor = self.outer.commonComponents.characterMotor;
                bool isMyCharacter = self.outer.transform.root.name.Contains(cmd.CharacterPrefabName);
                bool didJump = currentMotor.jumpCount > jumpCountBefore;

                if (isMyCharacter && didJump)
                {
                    MainPlugin.PlaySoundEvent(self.outer.gameObject, BaseSounds.jump, 100);

                    if (jumpCountBefore > 0)
                    {
                        self.outer.gameObject.GetComponent<NetworkHandler>().PlayAnimationNetworked(
                            self.outer.commonComponents.characterDirection, "Jump", 0.1f, 0, false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns whether the game's damage method should run. It returns false only for this
        /// character's body when it has neither HiddenInvincibility nor Immune and the hit is
        /// either SuperFrostBite or is absorbed by TransformationHandler. Any null argument yields
        /// true.
        /// </summary>
        private bool TriggerOriginalTakeDamage(HealthComponent self, DamageInfo damageInfo)
        {
            CharacterModData cmd = CharacterModDataManager.GetCharacterNameData(m_cachedCharacterName);

            if (self != null && damageInfo != null && self.body != null)
            {
                var characterMaster = self.body.master;
                // Requires a master with an inventory whose bodyPrefab name equals the prefab name
                // exactly. The buff checks let invincible or immune bodies fall through to the
                // game's own handling.
                if (characterMaster != null && characterMaster.inventory != null && characterMaster.bodyPrefab != null && characterMaster.bodyPrefab.name == cmd.CharacterPrefabName &&
                    !self.body.HasBuff(RoR2Content.Buffs.HiddenInvincibility.buffIndex) && !self.body.HasBuff(RoR2Content.Buffs.Immune.buffIndex))
                {
                    if (damageInfo.damageType.damageType.HasFlag(RoR2.DamageType.SuperFrostBite))
                    {
                        // Block the ImpOverlord void zone that deplete our health
                        return false;
                    }

                    // Searches from the root down, so the handler is found even if it is not on
                    // the body object itself.
                    var transHandler = self.body.transform.root.GetComponentInChildren<TransformationHandler>();
                    if (transHandler != null)
                    {
                        // When the handler reports a dodge or transformation, the whole hit,
                        // including its force, is dropped.
                        if (transHandler.HandleTakeDamage_DodgeOrTransform(self, damageInfo))
                        {
                            return false;
                        }
                    }
                }
            }

            // default
            return true;
        }

        /// <summary>
        /// Passes null damageInfo, so TriggerOriginalTakeDamage always returns true here and plain
        /// vector knockback always reaches the game.
        /// </summary>
        private void TakeDamageForceVector3_Hook(On.RoR2.HealthComponent.orig_TakeDamageForce_Vector3_bool_bool orig, HealthComponent self, Vector3 force, bool alwaysApply, bool disableAirControlUntilCollision)
        {
            if (TriggerOriginalTakeDamage(self, null))
            {
                orig(self, force, alwaysApply, disableAirControlUntilCollision);
            }
        }

        private void TakeDamageForceDamageInfo_Hook(On.RoR2.HealthComponent.orig_TakeDamageForce_DamageInfo_bool_bool orig, HealthComponent self, DamageInfo damageInfo, bool alwaysApply, bool disableAirControlUntilCollision)
        {
            if (TriggerOriginalTakeDamage(self, damageInfo))
            {
                orig(self, damageInfo, alwaysApply, disableAirControlUntilCollision);
            }
        }

        private void TakeDamage_Hook(On.RoR2.HealthComponent.orig_TakeDamage orig, HealthComponent self, DamageInfo damageInfo)
        {
            if (TriggerOriginalTakeDamage(self, damageInfo))
            {
                orig(self, damageInfo);
            }
        }

        /// <summary>
        /// Currently a pure pass-through, kept subscribed in SetupHooks.
        /// </summary>
        private void OnDisable_CharacterSelectController_Hook(On.RoR2.UI.CharacterSelectController.orig_OnDisable orig, CharacterSelectController self)
        {
            orig(self);
        }

        private void BaseMainMenuScreen_OnEnter_Hook(On.RoR2.UI.MainMenu.BaseMainMenuScreen.orig_OnEnter orig, BaseMainMenuScreen self, MainMenuController mainMenuController)
        {
            orig(self, mainMenuController);

            if (MainPlugin.Config_EnableMenuCharacterDisplay.Value)
            {
                CallSpawnCharacterMenuDisplay();
            }
        }

        private void PauseScreenController_OnEnable(On.RoR2.UI.PauseScreenController.orig_OnEnable orig, PauseScreenController self)
        {
            orig(self);
            // Hides the mod's in-game UI while the pause screen is open; the OnDisable hook shows
            // it again when the pause screen closes.
            MainPlugin.ShowInGameUI = false;
        }

        private void PauseScreenController_OnDisable(On.RoR2.UI.PauseScreenController.orig_OnDisable orig, PauseScreenController self)
        {
            orig(self);            
            MainPlugin.ShowInGameUI = true;
        }

        /// <summary>
        /// Shared by every subclass because it is static. Each display adds its own offset to this
        /// base point.
        /// </summary>
        protected static Vector3 s_rootMenuCharacterDisplayPosition = new Vector3(6f, -6f, 30);

        /// <summary>
        /// Spawns a copy of the prefab at the base point plus the offset, turns it 180 degrees
        /// about Y and scales it fourfold. For example, an offset of (2,0,0) gives (8,-6,30), and a
        /// local scale of 1 becomes 4.
        /// </summary>
        public static GameObject SpawnCharacterMenuDisplay(GameObject characterPrefab, Vector3 positionOffset)
        {
            GameObject characterDisplay = MainPlugin.SpawnFX(characterPrefab, s_rootMenuCharacterDisplayPosition + positionOffset, Quaternion.identity, -1);
            characterDisplay.transform.rotation = Quaternion.Euler(0, 180, 0); ;
            characterDisplay.transform.localScale = characterDisplay.transform.localScale * 4;
            return characterDisplay;
        }

        /// <summary>
        /// Adds the same swap type to both prefabs and flags only the display copy. The type must
        /// derive from CharacterModelSwapBase, because the cast result is dereferenced straight
        /// away.
        /// </summary>
        private void RegisterModelSwap(GameObject characterPrefab, GameObject characterDisplayPrefab, Type characterModelSwapClassType)
        {
            characterPrefab.AddComponent(characterModelSwapClassType); // character select menu support

            var characterModelSwap = characterDisplayPrefab.AddComponent(characterModelSwapClassType) as CharacterModelSwapBase;
            characterModelSwap.m_isDisplayModel = true;
        }        

        /// <summary>
        /// Order matters: prefab creation, display clone, model swap, components, validation,
        /// skills, stats, state machine, SurvivorDef, body registration, then the optional
        /// doppelganger. Skills need the CharacterModSkillsHandler added by RegisterComponents, and
        /// ValidateComponents must see everything that components were meant to add.
        /// </summary>
        protected virtual void RegisterCharacter(string characterName, Type characterModelSwapClassType, Texture characterIcon, GameObject characterGO, int numPrimarySkills, int numSecondarySkills, int numUtilitySkills, int numSpecialSkills, int numUniqueSkills)
        {
            MainPlugin.DebugLog("CharacterMainPluginBase::RegisterCharacter() : " + characterName);

            // Looks up data by the characterName argument, while RegisterSkillFamilies uses
            // m_cachedCharacterName. Both should name the same character, or families and prefab
            // names will come from different entries.
            CharacterModData cmd = CharacterModDataManager.GetCharacterNameData(characterName);

            // Create Prefab
            GameObject characterPrefab = CreatePrefab(characterName, characterIcon, characterGO, cmd.CharacterPrefabName);

            // Display Prefab
            GameObject characterDisplayPrefab = PrefabAPI.InstantiateClone(characterPrefab.GetComponent<ModelLocator>().modelBaseTransform.gameObject, cmd.CharacterDisplayName, true);
            // The display prefab is cloned from the ModelBase that CreatePrefab built, so it
            // carries the model but none of the body components.
            characterDisplayPrefab.AddComponent<NetworkIdentity>();


            // hook the Character Model Swap - for whatever reason, without this, our Character Select Menu / custom UI will not display anything
            RegisterModelSwap(characterPrefab, characterDisplayPrefab, characterModelSwapClassType);

            // Components
            RegisterComponents(characterPrefab, characterDisplayPrefab, cmd);
            // Runs after RegisterComponents so that subclass overrides adding required components
            // are included. Any missing component ends the process.
            ValidateComponents(characterPrefab, characterDisplayPrefab, cmd);

            // Skills            
            RegisterSkillAndSkillFamilies(characterPrefab, characterPrefab.GetComponentInChildren<SkillLocator>());
            RegisterOtherStates();

            // Body
            var body = characterPrefab.GetComponentInChildren<RoR2.CharacterBody>();
            body.baseNameToken = characterName;
            RegisterStats(body);

            // Entity State Machine
            var entityStateMachine = body.GetComponent<RoR2.EntityStateMachine>();
            // CharacterMainState becomes the resting state and CharacterModSpawnState the first
            // state. Both are also registered in RegisterOtherStates.
            entityStateMachine.mainStateType =  new SerializableEntityStateType(typeof(CharacterMainState));
            entityStateMachine.initialStateType = new SerializableEntityStateType(typeof(CharacterModSpawnState));

            // Survivor Definitions
            //  associated with other stuff eleswhere
            body.portraitIcon = characterIcon;
            SurvivorDef survivorDef = ScriptableObject.CreateInstance(typeof(SurvivorDef)) as SurvivorDef;
            survivorDef.cachedName = characterName;
            survivorDef.bodyPrefab = characterPrefab;
            survivorDef.descriptionToken = Environment.NewLine;
            survivorDef.displayPrefab = characterDisplayPrefab;
            survivorDef.primaryColor = CustomColors.Blue;
            survivorDef.outroFlavorToken = CreateOutroText(); // outro text and endings (just outro text for now) are handled elsewhere which is good
            // Registers the SurvivorDef with R2API's content additions before the body prefab
            // itself is added below.
            ContentAddition.AddSurvivorDef(survivorDef);

            // We have different body and display prefabs - if we ever source gameobjects from displayprefab and request component from bodyprefab, it doesn't work. So we should do this part after displayprefab is made
            // We reshape body collider so displayprefabs bounds need to be correct
            R2API.ContentAddition.AddBody(characterPrefab);

            // ENABLE_DOPPELGANGER is read only here, so it decides once at registration whether a
            // monster master is built for this body.
            if (MainPlugin.ENABLE_DOPPELGANGER)
            {
                CreateDoppelganger(characterPrefab);
            }

            MainPlugin.DebugLog("Added SurvivorDef = " + ((int)survivorDef.survivorIndex).ToString());

        } // RegisterCharacter() END

        /// <summary>
        /// Logs every missing component first, so one run reports all of them, and then forces a
        /// fatal crash if any were missing. The base RegisterComponents adds none of these three
        /// components, so they must come from an override or already be on the prefabs.
        /// </summary>
        private void ValidateComponents(GameObject mainBody, GameObject displayBody, CharacterModData cmd)
        {
            bool autoCrash = false;

            if (mainBody.GetComponent<TransformationHandler>() == null)
            {
                MainPlugin.DebugLog("ERROR; " + cmd.CharacterName + " Has Missing TransformationHandler");
                autoCrash = true;
            }

            // CharacterTransformationData is required on both the body prefab and the display
            // prefab. Missing it on either one fails the check.
            if (mainBody.GetComponent<CharacterTransformationData>() == null || displayBody.GetComponent<CharacterTransformationData>() == null)
            {
                MainPlugin.DebugLog("ERROR; " + cmd.CharacterName + " Has Missing CharacterTransformationData");
                autoCrash = true;
            }

            if (mainBody.GetComponent<DuoSkillHandler>() == null)
            {
                MainPlugin.DebugLog("ERROR; " + cmd.CharacterName + " Has Missing DuoSkillHandler");
                autoCrash = true;
            }

            if (autoCrash)
            {
                Utils.ForceCrash(ForcedCrashCategory.FatalError);
            }
        }

        /// <summary>
        /// Overrides should call this base version, because it adds the NetworkHandler and
        /// CharacterModSkillsHandler that the death hook and skill setup read later.
        /// CachedCharacterName is written to both prefabs with the same name.
        /// </summary>
        protected virtual void RegisterComponents(GameObject mainBody, GameObject displayBody, CharacterModData cmd)
        {
            var networkHandler = mainBody.AddComponent<NetworkHandler>();
            // The NetworkHandler receives the asset prefab name and is marked as belonging to this
            // character at prefab time, so every spawned instance starts with those values.
            networkHandler.m_cachedCharacterAssetPrefabName = cmd.CharacterAssetPrefabName;
            networkHandler.m_isMyModCharacter = true;
            mainBody.AddComponent<PowerLevelHandler>();

            RegisterKiHandler(mainBody);
            mainBody.AddComponent<FlightHandler>();
            mainBody.AddComponent<ZenkaiHandler>();
            mainBody.AddComponent<TargetTracker>();
            mainBody.AddComponent<CharacterModSkillsHandler>();

            var ccn = mainBody.AddComponent<CachedCharacterName>();
            ccn.m_cachedValue = cmd.CharacterName;

            var ccn2 = displayBody.AddComponent<CachedCharacterName>();
            ccn2.m_cachedValue = cmd.CharacterName;

            mainBody.AddComponent<NetworkedStatsHandler>();
            mainBody.AddComponent<DoppelgangerHandler>();
            mainBody.AddComponent<CameraHandler>();
        }

        /// <summary>
        /// Families must exist before the passive is set up and before RegisterSkills fills them.
        /// The empty-unique-slot cleanup runs last, so it sees the final variant count.
        /// </summary>
        private void RegisterSkillAndSkillFamilies(GameObject characterPrefab, SkillLocator locator)
        {
            RegisterSkillFamilies(characterPrefab, locator);
            RegisterPassiveSkill(locator);
            // GetComponentInChildren also checks the locator's own GameObject, so this normally
            // hands back the same SkillLocator.
            RegisterSkills(characterPrefab, locator.GetComponentInChildren<SkillLocator>());
            RemoveEmptyUniqueSkillSlot(characterPrefab);
        }

        /// <summary>
        /// Destroys the unique GenericSkill created in RegisterSkillFamilies only if its family
        /// ended up with no variants. The base RegisterSkills adds KichargeSkill to that family, so
        /// with base behaviour the slot is kept.
        /// </summary>
        private void RemoveEmptyUniqueSkillSlot(GameObject characterPrefab)
        {
            var characterModSkillsHandler = characterPrefab.GetComponent<CharacterModSkillsHandler>();
            if (characterModSkillsHandler == null || characterModSkillsHandler.ultimate == null)
            {
                return;
            }

            SkillFamily ultimateFamily = characterModSkillsHandler.ultimate.skillFamily;
            if (ultimateFamily != null && ultimateFamily.variants != null && ultimateFamily.variants.Length > 0)
            {
                return;
            }

            // Character mods can leave the Unique stat slot around with an empty family.
            // If ROO registers that GenericSkill, SkillSlotLimits asserts on unloadout.
            MainPlugin.DebugLog("RemoveEmptyUniqueSkillSlot(); Removing empty unique GenericSkill from " + characterPrefab.name);
            UnityEngine.Object.DestroyImmediate(characterModSkillsHandler.ultimate);
            // Clears the reference so later readers of the handler see no unique slot instead of a
            // destroyed component.
            characterModSkillsHandler.ultimate = null;
        }

        private void OnClientReady_Hook(On.RoR2.UI.CharacterSelectController.orig_ClientSetReady orig, CharacterSelectController self)
        {
            orig(self);

            // Fires only when the mod reports one of its characters as selected and that
            // selection's name equals this instance's cached name, so each subclass reacts only to
            // its own character.
            if (MainPlugin.GetMainPlugin().IsModCharacterSelected && MainPlugin.GetMainPlugin().CurrentCharacterNameSelected == m_cachedCharacterName)
            {
                GameObject displayGO = MainPlugin.GetDisplayInstance(0);
                if (displayGO != null)
                {
                    OnCharacterReadyUp(displayGO);
                }                
            }
        }

        /// <summary>
        /// Stores family names built from the cached name (for example "Foo" gives
        /// "FooPrimarySkillFamily") and creates empty families for the four standard slots. It then
        /// adds a fifth GenericSkill for the unique slot.
        /// </summary>
        protected virtual void RegisterSkillFamilies(GameObject characterPrefab, SkillLocator locator)
        {
            CharacterModData cmd = CharacterModDataManager.GetCharacterNameData(m_cachedCharacterName);

            cmd.SetCharacterSkillFamilyName(GenericSkillType.Primary, m_cachedCharacterName + "PrimarySkillFamily");
            cmd.SetCharacterSkillFamilyName(GenericSkillType.Secondary, m_cachedCharacterName + "SecondarySkillFamily");
            cmd.SetCharacterSkillFamilyName(GenericSkillType.Utility, m_cachedCharacterName + "UtilitySkillFamily");
            cmd.SetCharacterSkillFamilyName(GenericSkillType.Special, m_cachedCharacterName + "SpecialSkillFamily");
            cmd.SetCharacterSkillFamilyName(GenericSkillType.UniqueStat, m_cachedCharacterName + "UniqueSkillFamily");

            CreateSkillFamily(locator.primary, cmd.GetCharacterSkillFamilyName(GenericSkillType.Primary));
            CreateSkillFamily(locator.secondary, cmd.GetCharacterSkillFamilyName(GenericSkillType.Secondary));
            CreateSkillFamily(locator.utility, cmd.GetCharacterSkillFamilyName(GenericSkillType.Utility));
            CreateSkillFamily(locator.special, cmd.GetCharacterSkillFamilyName(GenericSkillType.Special));

            // Custom Unique Skill is required otherwise the existing one will be permanently destroyed
            var characterModSkillsHandler = characterPrefab.GetComponent<CharacterModSkillsHandler>();
            // The unique slot is a new GenericSkill on the body prefab root, stored on
            // CharacterModSkillsHandler. It is hidden from both character select and loadout
            // select.
            characterModSkillsHandler.ultimate = characterPrefab.AddComponent<GenericSkill>();

            SkillFamily ultimateFamily = CreateSkillFamily(characterModSkillsHandler.ultimate, cmd.GetCharacterSkillFamilyName(GenericSkillType.UniqueStat));
            Reflection.SetFieldValue(characterModSkillsHandler.ultimate, "_skillFamily", ultimateFamily);
            characterModSkillsHandler.ultimate.skillName = "UniqueSkillName";
            characterModSkillsHandler.ultimate.hideInCharacterSelect = true;
            characterModSkillsHandler.ultimate.hideInLoadoutSelect = true;
        }

        /// <summary>
        /// Builds rich-text help with the current transform and power-down key bindings. The keys
        /// are read when this runs, so a string built during registration does not follow later
        /// rebinding.
        /// </summary>
        protected string CreateBasePassiveDescription()
        {
            string result = "Skills also require " + MainPlugin.ColorText("Ki", "#03bcff") + " to be used!\n" +
                            "Perform a " + MainPlugin.ColorText("Main Transformation", "#FF5400") + " by tapping " +
                            MainPlugin.ColorText(MainPlugin.Config_TransformKey.Value.ToString(), "#03f4fc") +
                            " (View Transformations Tab for more info).\n" +
                            MainPlugin.ColorText("Power down", "#FF5400") + " by tapping " + MainPlugin.ColorText(MainPlugin.Config_PowerDownKey.Value.ToString(), "#03f4fc") + ".\n" +
                            MainPlugin.ColorText("Fly", "#FF5400") + " by holding " + MainPlugin.ColorText("Jump", "#03f4fc") + ".";

            return result;
        }

        private void RegisterPassiveSkill(SkillLocator locator)
        {
            locator.passiveSkill.enabled = true;
            RegisterPassiveSkillInfo(locator);
        }

        /// <summary>
        /// The base version only fills the unique family with a zero-cost, zero-cooldown
        /// KichargeSkill. If an override does not call it and adds nothing there,
        /// RemoveEmptyUniqueSkillSlot deletes the unique slot.
        /// </summary>
        protected virtual void RegisterSkills(GameObject characterPrefab, SkillLocator locator)
        {
            // UNIQUE SKILL
            var characterModSkillsHandler = characterPrefab.GetComponent<CharacterModSkillsHandler>();

            Register_Skill<KichargeSkill>(characterModSkillsHandler.ultimate.skillFamily, typeof(KichargeSkill), "None", "", null, false, 0, 0, 0, 0);
        }

        /// <summary>
        /// Registers the states this class references directly, including the main and spawn states
        /// set on the entity state machine in RegisterCharacter.
        /// </summary>
        protected virtual void RegisterOtherStates()
        {
            MainPlugin.RegisterEntityStateUnique<CharacterMainState>();
            MainPlugin.RegisterEntityStateUnique<CharacterModSpawnState>();
            MainPlugin.RegisterEntityStateUnique<BaseBeamFireSkillState>();
            MainPlugin.RegisterEntityStateUnique<TransformationCutsceneState>();
            MainPlugin.RegisterEntityStateUnique<FlightState>();
            MainPlugin.RegisterEntityStateUnique<BetterStunState>();
            MainPlugin.RegisterEntityStateUnique<DuoRequestSkill>();            
        }

        /// <summary>
        /// Creates an empty family with default variant 0 and registers it with R2API. When a
        /// GenericSkill is given, it writes the family into that skill's private _skillFamily field
        /// through reflection. Variants are appended later by AddSkillToSkillFamily.
        /// </summary>
        protected SkillFamily CreateSkillFamily(GenericSkill skillFamilyGS, string familyName)
        {
            SkillFamily skillFamily = ScriptableObject.CreateInstance<SkillFamily>();
            skillFamily.defaultVariantIndex = 0u;
            skillFamily.variants = new SkillFamily.Variant[0];
            skillFamily.name = familyName;
            ContentAddition.AddSkillFamily(skillFamily);

            if (skillFamilyGS != null)
                Reflection.SetFieldValue(skillFamilyGS, "_skillFamily", skillFamily);

            MainPlugin.DebugLog("CreateSkillFamily(); Created new family : " + skillFamily.name);

            return skillFamily;
        }

        /// <summary>
        /// Builds and registers one CharacterModSkillDef. skillType becomes the activation state,
        /// while T is the state type registered with the mod. Callers pass the same type for both.
        /// </summary>
        private CharacterModSkillDef CreateNewModdedSkillDef<T>(Type skillType, string skillName, string skillDesc, Sprite skillSprite, bool mustKeyPress, float BaseKiCostToExecute, float PercentKiCostToExecute, int stockToConsume, float skillCooldown) where T : EntityState
        {
            // skillDef creation and registration
            // base settings
            CharacterModSkillDef skillDef = ScriptableObject.CreateInstance<CharacterModSkillDef>();
            skillDef.activationState = new SerializableEntityStateType(skillType);

            // Also writes the assembly-qualified name into the private _typeName field when that
            // field exists, so the serializable state records its type by name as well as by
            // value.
            FieldInfo typeNameField = typeof(SerializableEntityStateType).GetField("_typeName", BindingFlags.NonPublic | BindingFlags.Instance);
            if (typeNameField != null)
            {
                typeNameField.SetValue(skillDef.activationState, skillType?.AssemblyQualifiedName);
            }

            skillDef.baseRechargeInterval = skillCooldown;
            skillDef.baseMaxStock = 1;
            // With max stock 1 and one stock restored per recharge, the skill always refills to
            // full after each cooldown.
            skillDef.rechargeStock = 1; // normally 0
            skillDef.skillName = skillName;
            skillDef.skillNameToken = skillName;
            skillDef.skillDescriptionToken = skillDesc;
            // Skills run on the "Body" state machine and, with InterruptPriority.Any, can be
            // interrupted by any other state.
            skillDef.activationStateMachineName = "Body";
            skillDef.beginSkillCooldownOnSkillEnd = true;
            skillDef.interruptPriority = InterruptPriority.Any;
            skillDef.isCombatSkill = true;
            skillDef.canceledFromSprinting = false;
            skillDef.mustKeyPress = mustKeyPress;

            // When cooldowns are disabled, the skill needs and consumes no stock, so it can fire
            // again immediately. Otherwise it needs one stock and spends stockToConsume per use.
            if (MainPlugin.Config_DisableCooldowns.Value)
            {
                skillDef.requiredStock = 0; // skills without stocks (not counting ones you need to charge up)
                skillDef.stockToConsume = 0; // again same thing once charged up
            }
            else
            {
                skillDef.requiredStock = 1;
                skillDef.stockToConsume = stockToConsume;
            }
            
            skillDef.icon = skillSprite;
            skillDef.BaseKiCostToExecute = BaseKiCostToExecute;
            skillDef.PercentKiCostToExecute = PercentKiCostToExecute;


            // registers the skill entity
            MainPlugin.RegisterEntityStateUnique<T>();

            // add our new skill to the game.
            ContentAddition.AddSkillDef(skillDef);

            return skillDef;
        }

        /// <summary>
        /// Grows the variants array by exactly one and stores the new variant in the last slot. For
        /// example, an empty family is resized to length 1 and the skill goes to index 0. The order
        /// of calls therefore fixes the order of variants, and variant 0 is the family default.
        /// </summary>
        private void AddSkillToSkillFamily(SkillFamily skillFamily, CharacterModSkillDef newSkillDef)
        {
            int skillNewIndex = skillFamily.variants.Length;
            Array.Resize(ref skillFamily.variants, skillFamily.variants.Length + 1);
            SkillFamily.Variant newVariantSkill = new SkillFamily.Variant
            {
                skillDef = newSkillDef,
                viewableNode = new ViewablesCatalog.Node("ViewablesCatalogNode", false, null) // not sure what this does
            };
            skillFamily.variants[skillNewIndex] = newVariantSkill;
        }

        /// <summary>
        /// Creates, registers and appends one skill in a single call. Calling it twice for the same
        /// family adds two variants.
        /// </summary>
        protected void Register_Skill<T>(SkillFamily skillFamily, Type skillClassType, string skillName, string skillDesc, Sprite skillIcon, bool mustKeyPress, float baseKiCostToExecute, float PercentKiCostToExecute, int stockToConsume, float skillCooldown) where T : EntityState
        {
            var newSkillDef = CreateNewModdedSkillDef<T>(skillClassType, skillName, skillDesc, skillIcon, mustKeyPress, baseKiCostToExecute, PercentKiCostToExecute, stockToConsume, skillCooldown);
            AddSkillToSkillFamily(skillFamily, newSkillDef);
        }

        private static T CopyComponent<T>(T original, GameObject destination) where T : Component
        {
            System.Type type = original.GetType();
            Component copy = destination.AddComponent(type);
            // Copied fields can be restricted with BindingFlags
            System.Reflection.FieldInfo[] fields = type.GetFields();
            foreach (System.Reflection.FieldInfo field in fields)
            {
                field.SetValue(copy, field.GetValue(original));
            }
            return copy as T;
        }

        /// <summary>
        /// Creates a body prefab. Pulled from ROR2's Skully_BodySetup()
        /// </summary>
        /// <param name="characterName"></param>
        /// <param name="characterIcon"></param>
        /// <param name="characterGO"></param>
        /// <returns></returns>
        #region Named characterPrefabName only
#pragma warning disable Publicizer001 // Accessing a member that was not originally public. Here to remind us to replace accessed member when publicizer is fixed.
        internal GameObject CreatePrefab(string characterName, Texture characterIcon, GameObject characterGO, string characterPrefabName)
        {
            var characterPrefab = PrefabAPI.InstantiateClone(LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody"), characterPrefabName, true);
            characterPrefab.GetComponent<NetworkIdentity>().localPlayerAuthority = true;

            UnityEngine.Object.Destroy(characterPrefab.transform.Find("ModelBase").gameObject);
            UnityEngine.Object.Destroy(characterPrefab.transform.Find("CameraPivot").gameObject);
            UnityEngine.Object.Destroy(characterPrefab.transform.Find("AimOrigin").gameObject);

            GameObject characterModelGameObject = PrefabAPI.InstantiateClone(characterGO, characterPrefabName, false);

            // we need a ModelBase which matches Commandos dimentions for the VFX to look right
            GameObject newModelBase = new GameObject("ModelBase");
            newModelBase.transform.parent = characterPrefab.transform;
            // ModelBase sits 0.81 below the body root. CameraPivot at 1.6 and AimOrigin at 1.4
            // above ModelBase therefore end up 0.79 and 0.59 above the root.
            newModelBase.transform.localPosition = new Vector3(0, -0.81f, 0);
            newModelBase.transform.localRotation = Quaternion.identity;
            newModelBase.transform.localScale = new Vector3(1, 1, 1);

            GameObject newCameraPivot = new GameObject("CameraPivot");
            newCameraPivot.transform.parent = newModelBase.transform;
            newCameraPivot.transform.localPosition = new Vector3(0, 1.6f, 0);
            newCameraPivot.transform.localRotation = Quaternion.identity;
            newCameraPivot.transform.localScale = new Vector3(1, 1, 1);

            GameObject newAimOrigin = new GameObject("AimOrigin");
            newAimOrigin.transform.parent = newModelBase.transform;
            newAimOrigin.transform.localPosition = new Vector3(0, 1.4f, 0);
            newAimOrigin.transform.localRotation = Quaternion.identity;
            newAimOrigin.transform.localScale = new Vector3(1, 1, 1);

            // The cloned model is placed at ModelBase's origin with unit scale and no rotation, so
            // its own pivot defines where the mesh stands.
            characterModelGameObject.transform.parent = newModelBase.transform;
            characterModelGameObject.transform.localPosition = Vector3.zero;
            characterModelGameObject.transform.localScale = new Vector3(1, 1, 1);
            characterModelGameObject.transform.localRotation = Quaternion.identity;

            // CharacterDirection turns the new ModelBase rather than the body root. Its animator
            // comes from the virtual GetStartingModelAnimator and may be null, which the
            // AimAnimator setup later allows for.
            CharacterDirection characterDirection = characterPrefab.GetComponent<CharacterDirection>();
            characterDirection.moveVector = Vector3.zero;
            characterDirection.targetTransform = newModelBase.transform;
            characterDirection.overrideAnimatorForwardTransform = null;
            characterDirection.rootMotionAccumulator = null;
            characterDirection.modelAnimator = GetStartingModelAnimator(ref characterModelGameObject);
            MainPlugin.DebugLog($"Assigning Model Animator '{characterDirection.modelAnimator?.name}'");
            characterDirection.driveFromRootRotation = false;
            characterDirection.turnSpeed = 720f;

            CharacterBody bodyComponent = characterPrefab.GetComponent<CharacterBody>();
            bodyComponent.baseNameToken = characterName;
            bodyComponent.subtitleNameToken = "An Evil Clone";
            bodyComponent.bodyFlags = CharacterBody.BodyFlags.ResistantToAOE;
            bodyComponent.rootMotionInMainState = false;
            bodyComponent.mainRootSpeed = 0;
            // Default stats, which RegisterStats may replace. With the game's per-level rule, max
            // health at level 3 is 90 + 24 × 2 = 138.
            bodyComponent.baseMaxHealth = 90;
            bodyComponent.levelMaxHealth = 24;
            bodyComponent.baseRegen = 0.5f;
            bodyComponent.levelRegen = 0.25f;
            bodyComponent.baseMaxShield = 0;
            bodyComponent.levelMaxShield = 0;
            bodyComponent.baseMoveSpeed = 7;
            bodyComponent.levelMoveSpeed = 0;
            bodyComponent.baseAcceleration = 80;
            bodyComponent.baseJumpPower = 15;
            bodyComponent.levelJumpPower = 0;
            bodyComponent.baseDamage = 15;
            bodyComponent.levelDamage = 3;
            bodyComponent.baseAttackSpeed = 1;
            bodyComponent.levelAttackSpeed = 0;
            bodyComponent.baseCrit = 1;
            bodyComponent.levelCrit = 0;
            bodyComponent.baseArmor = 0;
            bodyComponent.levelArmor = 0;
            bodyComponent.baseJumpCount = 1;
            bodyComponent.sprintingSpeedMultiplier = 1.45f;
            bodyComponent.wasLucky = false;
            bodyComponent.hideCrosshair = false;
            bodyComponent.aimOriginTransform = newAimOrigin.transform;
            bodyComponent.hullClassification = HullClassification.Human;
            bodyComponent.portraitIcon = characterIcon;
            bodyComponent.isChampion = false;
            bodyComponent.currentVehicle = null;
            bodyComponent.skinIndex = 0U;
            //NOTE:
            // EXPLANATION:
            // body prefabs dictate this through enums so we cant just pass something in
            bodyComponent.preferredPodPrefab = RoR2.LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterBodies/CrocoBody").GetComponent<CharacterBody>().preferredPodPrefab;
            bodyComponent.preferredInitialStateType = RoR2.LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterBodies/MercBody").GetComponent<CharacterBody>().preferredInitialStateType;

            // The motor is tied to the same CharacterDirection. Air control of 0.25 limits
            // steering while airborne.
            CharacterMotor characterMotor = characterPrefab.GetComponent<CharacterMotor>();
            characterMotor.walkSpeedPenaltyCoefficient = 1f;
            characterMotor.characterDirection = characterDirection;
            characterMotor.muteWalkMotion = false;
            characterMotor.mass = 100;
            characterMotor.airControl = 0.25f;
            characterMotor.disableAirControlUntilCollision = false;
            characterMotor.generateParametersOnAwake = true;

            InputBankTest inputBank = characterPrefab.GetComponent<InputBankTest>();
            inputBank.moveVector = Vector3.zero;

            var cameraTargetParams = characterPrefab.GetComponent<CameraTargetParams>();
            // Reuses Commando's camera parameters, so the camera framing matches Commando until
            // something else changes it.
            cameraTargetParams.cameraParams = LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponent<CameraTargetParams>().cameraParams;
            cameraTargetParams.cameraPivotTransform = null;
            cameraTargetParams.recoil = Vector2.zero;
            cameraTargetParams.currentCameraParamsData.idealLocalCameraPos = Vector3.zero;
            cameraTargetParams.dontRaycastToPivot = false;

            ModelLocator modelLocator = characterPrefab.GetComponent<ModelLocator>();
            // The model transform is the body root itself, not the cloned model. The OnDeathStart
            // hook relies on this equality to recognise a disabled body of this character.
            modelLocator.modelTransform = characterPrefab.transform;
            MainPlugin.DebugLog($"Assigning Model Transform '{modelLocator.modelTransform.name}'");
            // RegisterCharacter clones this ModelBase to make the display prefab, so everything
            // under it also appears in character select.
            modelLocator.modelBaseTransform = newModelBase.transform;
            modelLocator.dontReleaseModelOnDeath = false;
            modelLocator.autoUpdateModelTransform = true;
            modelLocator.dontDetatchFromParent = false;
            modelLocator.noCorpse = false;
            modelLocator.normalizeToFloor = false;
            modelLocator.preserveModel = false;

            if (characterModelGameObject.GetComponent<ChildLocator>() != null)
            {
                MainPlugin.DebugLog("childLocator VALID!");
            }
            else
            {
                MainPlugin.DebugLog("childLocator NULL!");
            }

            // Starts with no renderer infos and links back to the body. Renderers are not
            // registered here.
            CharacterModel bodyCharacterModel = characterModelGameObject.AddComponent<CharacterModel>();
            bodyCharacterModel.body = bodyComponent;
            bodyCharacterModel.baseRendererInfos = new CharacterModel.RendererInfo[] {};
            bodyCharacterModel.autoPopulateLightInfos = true;
            bodyCharacterModel.invisibilityCount = 0;
            bodyCharacterModel.temporaryOverlays = new List<TemporaryOverlayInstance>();

            MainPlugin.DebugLog("PART 5");

            TeamComponent teamComponent = characterPrefab.GetComponent<TeamComponent>();
            if (teamComponent != null)
            {
                teamComponent.hideAllyCardDisplay = false;
                // The prefab carries no team; the team is assigned to each instance later.
                teamComponent.teamIndex = TeamIndex.None;
            }

            HealthComponent healthComponent = characterPrefab.GetComponent<HealthComponent>();
            // Starting health equals baseMaxHealth so a fresh instance begins full.
            healthComponent.health = 90f;
            healthComponent.shield = 0f;
            healthComponent.barrier = 0f;
            healthComponent.magnetiCharge = 0f;
            healthComponent.body = null;
            healthComponent.dontShowHealthbar = false;
            healthComponent.globalDeathEventChanceCoefficient = 1f;

            characterPrefab.GetComponent<Interactor>().maxInteractionDistance = 3f;
            characterPrefab.GetComponent<InteractionDriver>().highlightInteractor = true;

            CharacterDeathBehavior characterDeathBehavior = characterPrefab.GetComponent<CharacterDeathBehavior>();
            // Takes the first EntityStateMachine on the root, which is the same one
            // RegisterCharacter later gives its main and spawn states. Deaths then enter
            // GenericCharacterDeath on that machine.
            characterDeathBehavior.deathStateMachine = characterPrefab.GetComponent<EntityStateMachine>();
            characterDeathBehavior.deathState = new SerializableEntityStateType(typeof(GenericCharacterDeath));


            MainPlugin.DebugLog("PART 6");
            SfxLocator sfxLocator = characterPrefab.GetComponent<SfxLocator>();
            sfxLocator.deathSound = "Play_ui_player_death";
            sfxLocator.barkSound = "";
            sfxLocator.openSound = "";
            sfxLocator.landingSound = "Play_char_land";
            sfxLocator.fallDamageSound = "Play_char_land_fall_damage";
            sfxLocator.aliveLoopStart = "";
            sfxLocator.aliveLoopStop = "";


            // The Rigidbody is kinematic with gravity off, so movement comes from the kinematic
            // motor below and not from physics forces.
            Rigidbody characterRigidbody = characterPrefab.GetComponent<Rigidbody>();
            characterRigidbody.mass = 100f;
            characterRigidbody.drag = 0f;
            characterRigidbody.angularDrag = 0f;
            characterRigidbody.useGravity = false;
            characterRigidbody.isKinematic = true;
            characterRigidbody.interpolation = RigidbodyInterpolation.None;
            characterRigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
            characterRigidbody.constraints = RigidbodyConstraints.None;

            // The capsule spans 0.91 above and below the root. ModelBase, 0.81 below the root,
            // therefore sits 0.1 above the capsule's bottom.
            CapsuleCollider capsuleCollider = characterPrefab.GetComponent<CapsuleCollider>();
            capsuleCollider.isTrigger = false;
            capsuleCollider.material = null;
            capsuleCollider.center = new Vector3(0f, 0, 0f);
            capsuleCollider.radius = 0.5f;
            capsuleCollider.height = 1.82f;
            capsuleCollider.direction = 1;

            // Wires the kinematic controller to the CharacterMotor, the capsule and the Rigidbody
            // configured above. It allows steps up to 0.2 and stable slopes up to 55 degrees.
            KinematicCharacterController.KinematicCharacterMotor kinematicCharacterMotor = characterPrefab.GetComponent<KinematicCharacterController.KinematicCharacterMotor>();
            kinematicCharacterMotor.CharacterController = characterMotor;
            kinematicCharacterMotor.Capsule = capsuleCollider;
            kinematicCharacterMotor.AttachedRigidbodyOverride = characterRigidbody;
            capsuleCollider.radius = 0.5f;
            capsuleCollider.height = 1.82f;
            capsuleCollider.center = new Vector3(0, 0f, 0f);
            capsuleCollider.material = null;
            kinematicCharacterMotor.DiscreteCollisionEvents = false;
            kinematicCharacterMotor.GroundDetectionExtraDistance = 0f;
            kinematicCharacterMotor.MaxStepHeight = 0.2f;
            kinematicCharacterMotor.MinRequiredStepDepth = 0.1f;
            kinematicCharacterMotor.MaxStableSlopeAngle = 55f;
            kinematicCharacterMotor.MaxStableDistanceFromLedge = 0.5f;
            kinematicCharacterMotor.MaxStableDenivelationAngle = 55f;
            kinematicCharacterMotor.RigidbodyInteractionType = KinematicCharacterController.RigidbodyInteractionType.None;
            kinematicCharacterMotor.PreserveAttachedRigidbodyMomentum = true;
            kinematicCharacterMotor.HasPlanarConstraint = false;
            kinematicCharacterMotor.PlanarConstraintAxis = Vector3.up;
            kinematicCharacterMotor.StepHandling = KinematicCharacterController.StepHandlingMethod.None;
            kinematicCharacterMotor.LedgeAndDenivelationHandling = true;
            kinematicCharacterMotor.InteractiveRigidbodyHandling = true;


            MainPlugin.DebugLog("PART 7");
            // Hurtboxes must exist before PinItemEffectCore, because the core is parented to the
            // main hurtbox.
            SetupHurtboxes(characterPrefab.transform, characterModelGameObject.transform, healthComponent);
            PinItemEffectCore(bodyComponent);

            FootstepHandler footstepHandler = characterModelGameObject.AddComponent<FootstepHandler>();
            footstepHandler.baseFootstepString = "Play_player_footstep";
            footstepHandler.sprintFootstepOverrideString = "";
            footstepHandler.enableFootstepDust = true;
            footstepHandler.footstepDustPrefab = LegacyResourcesAPI.Load<GameObject>("Prefabs/GenericFootstepDust");

            // Bones and components to disable are left null, so this ragdoll has nothing
            // configured to act on.
            RagdollController ragdollController = characterModelGameObject.AddComponent<RagdollController>();
            ragdollController.bones = null;
            ragdollController.componentsToDisableOnRagdoll = null;

            Animator modelAnimator = characterDirection.modelAnimator;
            // The AimAnimator goes on the animator's object when one was found, otherwise on the
            // model root. It allows pitch from -50 to 55 and yaw within ±44 degrees.
            AimAnimator aimAnimator = (modelAnimator != null ? modelAnimator.gameObject : characterModelGameObject).AddComponent<AimAnimator>();
            aimAnimator.inputBank = inputBank;
            aimAnimator.directionComponent = characterDirection;
            aimAnimator.pitchRangeMax = 55f;
            aimAnimator.pitchRangeMin = -50f;
            aimAnimator.yawRangeMin = -44f;
            aimAnimator.yawRangeMax = 44f;
            aimAnimator.pitchGiveupRange = 30f;
            aimAnimator.yawGiveupRange = 10f;
            aimAnimator.giveupDuration = 8f;
            MainPlugin.DebugLog("PART 8");

            Transform primarySkinHost = FindPrimarySkinHost(characterModelGameObject.transform);
            // The skin host comes from the virtual FindPrimarySkinHost and the definitions from
            // GetSkinDefinitions, which is empty unless overridden.
            CharacterSkinCatalog.Install(characterPrefab, characterModelGameObject, primarySkinHost, characterName, GetSkinDefinitions());

            return characterPrefab;
        }

        /// <summary>
        /// Empty by default, so CharacterSkinCatalog.Install receives no definitions unless a
        /// subclass overrides this.
        /// </summary>
        protected virtual CharacterSkinCatalog.CharacterSkinDefinition[] GetSkinDefinitions()
        {
            return new CharacterSkinCatalog.CharacterSkinDefinition[0];
        }

        /// <summary>
        /// Prefers a first child that contains "Skin_0", then the root if it contains "Skin_0",
        /// then falls back to the first child or the root. For example, Model/Armature/Skin_0
        /// returns Armature, while a childless root returns the root itself.
        /// </summary>
        protected virtual Transform FindPrimarySkinHost(Transform modelRoot)
        {
            if (modelRoot == null)
            {
                return null;
            }

            if (modelRoot.childCount > 0)
            {
                Transform firstChild = modelRoot.GetChild(0);
                if (firstChild.Find("Skin_0") != null)
                {
                    return firstChild;
                }
            }

            if (modelRoot.Find("Skin_0") != null)
            {
                return modelRoot;
            }

            return modelRoot.childCount > 0 ? modelRoot.GetChild(0) : modelRoot;
        }

        /// <summary>
        /// Without a main hurtbox, the core falls back to the body transform. Otherwise it reuses
        /// an existing override only if it is named "Core" and is not the body itself, or creates a
        /// new "Core". It then parents the core to the main hurtbox at the capsule's center, or at
        /// zero without a capsule.
        /// </summary>
        public static void PinItemEffectCore(CharacterBody bodyComponent)
        {
            if (bodyComponent == null)
            {
                return;
            }

            HurtBoxGroup hurtBoxGroup = bodyComponent.GetComponent<HurtBoxGroup>();
            HurtBox mainHurtBox = hurtBoxGroup != null ? hurtBoxGroup.mainHurtBox : null;
            if (mainHurtBox == null)
            {
                bodyComponent.overrideCoreTransform = bodyComponent.transform;
                return;
            }

            Transform coreTransform = bodyComponent.overrideCoreTransform;
            if (coreTransform == null || coreTransform == bodyComponent.transform || coreTransform.name != "Core")
            {
                coreTransform = new GameObject("Core").transform;
                bodyComponent.overrideCoreTransform = coreTransform;
            }

            CapsuleCollider mainCollider = mainHurtBox.GetComponent<CapsuleCollider>();
            // SetParent with false keeps local values, so the local rotation, scale and position
            // set next are exact relative to the hurtbox.
            coreTransform.SetParent(mainHurtBox.transform, false);
            coreTransform.localRotation = Quaternion.identity;
            coreTransform.localScale = Vector3.one;
            coreTransform.localPosition = mainCollider != null ? mainCollider.center : Vector3.zero;
        }

        /// <summary>
        /// The default passes only the visual root as a candidate. Overrides can pass several roots
        /// to BindHurtBoxes to get several hurtboxes.
        /// </summary>
        protected virtual void SetupHurtboxes(Transform bodyRoot, Transform visualRoot, HealthComponent healthComponent)
        {
            MainPlugin.DebugLog($"SetupHurtboxes() for Default : {(visualRoot != null ? visualRoot.name : "null")}");
            // obtain that main hurtbox
            BindHurtBoxes(bodyRoot, healthComponent, visualRoot);
        }

        /// <summary>
        /// Adds a HurtBoxGroup if the root lacks one and builds one hurtbox per candidate that has
        /// a "TempHurtbox". Indices are assigned from the running count of successes, so they stay
        /// contiguous. For example, candidates A (none), B and C give B index 0 and C index 1, B
        /// becomes main, and bullseyeCount is 2.
        /// </summary>
        protected void BindHurtBoxes(Transform bodyRoot, HealthComponent healthComponent, params Transform[] hurtboxTransformCandidates)
        {
            if (bodyRoot == null)
            {
                MainPlugin.DebugError("BindHurtBoxes() Failed: body root missing");
                return;
            }

            HurtBoxGroup hurtBoxGroup = bodyRoot.GetComponent<HurtBoxGroup>();
            if (hurtBoxGroup == null)
            {
                hurtBoxGroup = bodyRoot.gameObject.AddComponent<HurtBoxGroup>();
            }

            List<HurtBox> createdHurtboxes = new List<HurtBox>();
            if (hurtboxTransformCandidates != null)
            {
                for (int i = 0; i < hurtboxTransformCandidates.Length; i++)
                {
                    HurtBox createdHurtbox = CreateHurtBox(hurtboxTransformCandidates[i], healthComponent, hurtBoxGroup, createdHurtboxes.Count);
                    if (createdHurtbox != null)
                    {
                        createdHurtboxes.Add(createdHurtbox);
                    }
                }
            }

            // With no hurtbox created, the group's arrays are left unchanged and only an error is
            // logged.
            if (createdHurtboxes.Count == 0)
            {
                MainPlugin.DebugError($"BindHurtBoxes() Failed: no TempHurtbox under body {bodyRoot.name}");
                return;
            }

            hurtBoxGroup.hurtBoxes = createdHurtboxes.ToArray();
            hurtBoxGroup.mainHurtBox = createdHurtboxes[0];
            hurtBoxGroup.bullseyeCount = createdHurtboxes.Count;

        }

        /// <summary>
        /// Searches recursively for "TempHurtbox", requires a CapsuleCollider on it, and reuses an
        /// existing HurtBox there or adds one. Any missing piece logs an error and returns null so
        /// the caller skips this candidate.
        /// </summary>
        private HurtBox CreateHurtBox(Transform hurtSearchRoot, HealthComponent healthComponent, HurtBoxGroup hurtBoxGroup, int indexInGroup)
        {
            if (hurtSearchRoot == null)
            {
                return null;
            }

            Transform tempHurtboxTransform = MainPlugin.FindTransformRecursive(hurtSearchRoot, "TempHurtbox");
            if (!tempHurtboxTransform)
            {
                MainPlugin.DebugError($"CreateHurtBox() Failed: {hurtSearchRoot.name} has no TempHurtbox in children");
                return null;
            }

            CapsuleCollider mainCapsuleCollider = tempHurtboxTransform.GetComponent<CapsuleCollider>();
            if (!mainCapsuleCollider)
            {
                MainPlugin.DebugError($"CreateHurtBox() Failed: tempHurtbox '{tempHurtboxTransform.name}' has no CapsuleCollider");
                return null;
            }

            var newMainHurtbox = mainCapsuleCollider.GetComponent<HurtBox>();
            if (!newMainHurtbox)
            {
                newMainHurtbox = mainCapsuleCollider.gameObject.AddComponent<HurtBox>();
            }
            // Moves the hurtbox object to the entityPrecise layer and marks it as a bullseye. The
            // index is narrowed to short, matching the field's type.
            newMainHurtbox.gameObject.layer = LayerIndex.entityPrecise.intVal;
            newMainHurtbox.healthComponent = healthComponent;
            newMainHurtbox.isBullseye = true;
            newMainHurtbox.damageModifier = HurtBox.DamageModifier.Normal;
            newMainHurtbox.hurtBoxGroup = hurtBoxGroup;
            newMainHurtbox.indexInGroup = (short)indexInGroup;
            return newMainHurtbox;
        }

        /// <summary>
        /// Default picks the first Animator found under the model, including the model object
        /// itself. It returns null when there is none.
        /// </summary>
        protected virtual Animator GetStartingModelAnimator(ref GameObject characterModelGameObject)
        {
            return characterModelGameObject.GetComponentInChildren<Animator>();
        }

        /// <summary>
        /// Adds the melee primary driver first, then a fallback on no skill slot that presses
        /// nothing but sprints toward the target. The fallback needs neither aim target nor line of
        /// sight, ignores readiness and re-evaluates every 0.1 seconds.
        /// </summary>
        protected virtual void SetupAIDrivers(ref GameObject characterMasterGO)
        {
            CreateMeleeAISkillDriver(ref characterMasterGO, RoR2.SkillSlot.Primary, null);

            var driver = CreateNewAISkillDriver(ref characterMasterGO, RoR2.SkillSlot.None, "");
            // Kifire Damage
            driver.requireSkillReady = false;            
            driver.buttonPressType = AISkillDriver.ButtonPressType.Abstain;
            driver.shouldSprint = true;
            driver.selectionRequiresAimTarget = false;
            driver.selectionRequiresTargetLoS = false;
            driver.driverUpdateTimerOverride = 0.1f;
            driver.maxUserKiFraction = 0.1f;
        }

        /// <summary>
        /// Builds a driver that chases and aims at the current enemy with no health or distance
        /// limits, ±infinity and 0 to infinity. When requiredSkillName is null or empty, no
        /// SkillDef is required; otherwise it is looked up by name in SkillCatalog.
        /// </summary>
        protected ModAISkillDriver CreateNewAISkillDriver(ref GameObject characterMasterGO, RoR2.SkillSlot skillSlot, string requiredSkillName = "")
        {
            ModAISkillDriver newDriver = characterMasterGO.AddComponent<ModAISkillDriver>();

            SkillDef skillDef = null;

            if (!string.IsNullOrEmpty(requiredSkillName))
            {
                skillDef = SkillCatalog.GetSkillDef(SkillCatalog.FindSkillIndexByName(requiredSkillName));
            }

            newDriver.customName = "";
            newDriver.skillSlot = skillSlot;
            newDriver.selectionRequiresAimTarget = true; // is the enemy within our line of sight
            newDriver.requiredSkill = skillDef;
            newDriver.requireSkillReady = true;
            newDriver.requireEquipmentReady = false;
            // Infinite bounds mean the user's and target's health fractions never block selection
            // of this driver.
            newDriver.minUserHealthFraction = float.NegativeInfinity;
            newDriver.maxUserHealthFraction = float.PositiveInfinity;
            newDriver.minTargetHealthFraction = float.NegativeInfinity;
            newDriver.maxTargetHealthFraction = float.PositiveInfinity;
            newDriver.minDistance = 0f;
            newDriver.maxDistance = float.PositiveInfinity;
            newDriver.selectionRequiresTargetLoS = true;
            newDriver.selectionRequiresOnGround = false;
            newDriver.moveTargetType = AISkillDriver.TargetType.CurrentEnemy;
            newDriver.activationRequiresTargetLoS = false;
            newDriver.activationRequiresAimConfirmation = false;
            newDriver.movementType = AISkillDriver.MovementType.ChaseMoveTarget;
            newDriver.moveInputScale = 1f;
            newDriver.aimType = AISkillDriver.AimType.AtCurrentEnemy;
            newDriver.ignoreNodeGraph = false;
            newDriver.shouldSprint = false;
            newDriver.shouldFireEquipment = false;
            newDriver.buttonPressType = AISkillDriver.ButtonPressType.TapContinuous;
            newDriver.driverUpdateTimerOverride = .5f;
            newDriver.resetCurrentEnemyOnNextDriverSelection = false;
            newDriver.noRepeat = false;
            newDriver.nextHighPriorityOverride = null;

            return newDriver;
        }

        protected ModAISkillDriver CreateMeleeAISkillDriver(ref GameObject characterMasterGO, RoR2.SkillSlot skillSlot, string requiredSkillName)
        {
            var driver = CreateNewAISkillDriver(ref characterMasterGO, skillSlot, requiredSkillName);
            // Same as the default driver but selected only within 10 units of the target.
            driver.maxDistance = 10f;
            return driver;
        }

        protected ModAISkillDriver CreateRangedAISkillDriver(ref GameObject characterMasterGO, RoR2.SkillSlot skillSlot, string requiredSkillName)
        {
            var driver = CreateNewAISkillDriver(ref characterMasterGO, skillSlot, requiredSkillName);
            // Same as the default driver but selected only within 30 units of the target.
            driver.maxDistance = 30f;
            return driver;
        }

        protected ModAISkillDriver CreateKiChargeAISkillDriver(ref GameObject characterMasterGO, RoR2.SkillSlot skillSlot, string requiredSkillName)
        {
            var driver = CreateNewAISkillDriver(ref characterMasterGO, skillSlot, requiredSkillName);
            // Holds the button instead of tapping it, requires at least 5 units of distance, uses
            // a maxUserKiFraction of 0.3, and re-evaluates only every 2 seconds.
            driver.buttonPressType = AISkillDriver.ButtonPressType.Hold;
            driver.maxUserKiFraction = 0.3f;
            driver.minDistance = 5f;
            driver.driverUpdateTimerOverride = 2f;
            return driver;
        }

        private void CreateDoppelganger(GameObject characterPrefab)
        {
            // Clones Commando's monster master under a name built from the body prefab name plus
            // "SurvivorMonsterMaster". All of its existing AISkillDrivers are removed before the
            // virtual SetupAIDrivers adds this character's drivers.
            GameObject characterMasterGO = PrefabAPI.InstantiateClone(LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterMasters/CommandoMonsterMaster"), characterPrefab.name + "SurvivorMonsterMaster", true);
            AISkillDriver[] toDestroy = characterMasterGO.GetComponents<AISkillDriver>();
            for (int i = 0; i < toDestroy.Length; i++)
            {
                MainPlugin.DebugLog($"Destroying: aiSkills[{i}].skillSlot = {toDestroy[i].skillSlot}");
                UnityEngine.Object.Destroy(toDestroy[i]);

            }
            SetupAIDrivers(ref characterMasterGO);

            // Adds the two data components only if the cloned master lacks them, so it never
            // carries duplicates.
            if (characterMasterGO.GetComponent<CustomDataHandler>() == null)
            {
                characterMasterGO.AddComponent<CustomDataHandler>();
            }

            if (characterMasterGO.GetComponent<BonusStatHandler>() == null)
            {
                characterMasterGO.AddComponent<BonusStatHandler>();
            }

            ContentAddition.AddMaster(characterMasterGO);
            // Points the registered master at this character's body prefab, so monsters spawned
            // from it use this survivor's body.
            characterMasterGO.GetComponent<CharacterMaster>().bodyPrefab = characterPrefab;
        }
#pragma warning restore Publicizer001
        #endregion

    }//Main Script End
}//namespace end
