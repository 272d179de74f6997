/*
 * Swaps and dresses a character's visible model. It registers each model variant with its Skin_N
 * children and per-skin renderers, keeps one model and one skin active, and applies transformation
 * looks such as hair, eye material, body tint and bone scales. InitCharacterModel registers the
 * models, activates the first one, binds the game's ModelSkinController so its onSkinApplied event
 * drives SetCurrentSkinID, then picks the first skin. Each LateUpdate re-resolves the wanted skin
 * from the character body, or from the local user's loadout for the claimed menu display, and for
 * live bodies overrides chest and hip bones after animation. ChangeBodyMain switches model, hair,
 * eye material, the T_ transformation child and bone scales, and RefreshBodyParts then toggles
 * base parts against the transformation's matching parts; m_modelDatas, keyed by model transform,
 * is the shared state that m_currentCharacterModel and m_currentSkinID index into.
 */
using BepInEx;
using HG;
using R2API;
using R2API.Utils;
using Rewired;
using RoR2;
using RoR2.Projectile;
using RoR2.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace NS_ZenbeVex
{
    /// <summary>
    /// Additional Character Plugin that deals with skin indexes and adjusting models to better and pleasing version
    /// Requires a Proper CharacterMod 
    /// </summary>
    /// <remarks>
    /// This class mainly handles the character's model manipulations, and skin index based functions.
    /// </remarks>
    public abstract class CharacterModelSwapBase : CharacterModComponent
    {
        /// <summary>
        /// Body part slots; each value below MAX indexes BodyPartStrings, and MAX is the slot count
        /// that RefreshBodyParts sizes its array by and loops to.
        /// </summary>
        public enum EBodyPart
        {
            EYES,
            FACE,
            BUST,
            HANDS,
            LEGS,
            FEET,
            MAX,
        };

        /// <summary>
        /// LIST OF FIELDS DEFINITIONS BELOW: -------------------------------------------------------
        /// </summary>

        public bool m_isDisplayModel = false; // Debug keyword to check if this model is mainly for a menu display!

        /// <summary>
        /// TryClaimMyDisplay sets this by matching against display instance 0; while it is false
        /// LateUpdate keeps retrying, and ResolveDesiredSkinIndex reads the local loadout only when
        /// it is true.
        /// </summary>
        public bool m_isMyDisplayModel = false; // Debug keyword to check if this model is the FIRST display and also for a menu display! Meaning it's the display we can swap skins in live!

        /// <summary>
        /// Overwritten by RegisterModelData from the first registered model; InitCharacterModel
        /// passes it as the fallback count used when a model has no Skin_N children.
        /// </summary>
        protected int m_skinCount = 1; // How many skin do we have for this model?

        /// <summary>
        /// Dictioanry that stores all the LOCAL references of the current character model.
        /// </summary>
        private Dictionary<Transform, ModelData> m_modelDatas = new Dictionary<Transform, ModelData>();

        protected GameObject m_currentCharacterModel; // Current Active Model

        /// <summary>
        /// Index into the current model's m_skinData; SetCurrentSkinID resets values below zero or
        /// past the end to 0 before storing them.
        /// </summary>
        private int m_currentSkinID = 0;
        /// <summary>
        /// False until the first SetCurrentSkinID pass, so the first CheckAutoSwapSkin applies a
        /// skin even when the wanted index equals the default 0.
        /// </summary>
        private bool m_hasAppliedSkin = false;

        /// <summary>
        /// The game's skin controller whose onSkinApplied event is subscribed; kept so the handler
        /// can be removed on rebind and in OnDestroy.
        /// </summary>
        private ModelSkinController m_rorSkinController;

        /// <summary>
        /// Set by ChangeBodyMain to the T_ child of the current model, and read by RefreshBodyParts
        /// to decide which base parts to switch.
        /// </summary>
        private Transform m_currentTransformationTransform = null; // Current Active Model's Transformation Model
                                                                // Transformation Models are mostly for transition effects but can also have aura functionality. 

        protected Vector3 m_chestTargetLookAt = Vector3.zero; // Target to look at, when you wanna have the character look at something in specific!
        /// <summary>
        /// Filled lazily in LateUpdate from the animator's humanoid Chest bone, and stays null
        /// until an animator is bound.
        /// </summary>
        protected Transform m_chestBone; // Object with the skeletal chest bone! This is used for giving the player a look-at functionality
        /// <summary>
        /// Found together with m_chestBone; the bone overrides in LateUpdate run only when both are
        /// non-null.
        /// </summary>
        private Transform m_hipBone; // Object with the skeletal hip bone! This is used for giving the player a look-at functionality

        /// <summary>
        /// Zero means no override; any other value makes LateUpdate aim the hip bone along it.
        /// </summary>
        private Vector3 m_hipRotationVector = Vector3.zero; // Target to look at, when you wanna have the character move in a specific dir! This is for hips only.
        /// <summary>
        /// When true, LateUpdate passes Vector3.down instead of Vector3.up as the up hint for the
        /// hip rotation.
        /// </summary>
        private bool m_hipRotationFlipped = false;

        /// <summary>
        /// Goal for the hip bone's local position while the lock is on.
        /// </summary>
        private Vector3 m_targetLockedHipPosition = Vector3.zero; // This is the position when we don't want hips to move
        /// <summary>
        /// Value actually written to the hip each frame; it eases toward the target when the lock
        /// is not instant and keeps its last value after unlocking.
        /// </summary>
        private Vector3 m_currentLockedHipPosition = Vector3.zero; // This is the position when we don't want hips to move
        private bool m_lockHipPosition = false;
        private bool m_lockHipPositionInstant = true;

        /// <summary>
        /// Reference count of hide requests; InternalUpdate shows the current model only while it
        /// is zero, so each AddHideBodyCounter needs a matching RemoveHideBodyCounter.
        /// </summary>
        private int m_hideBodyCounter = 0;




        /// <summary>
        /// Name suffixes in EBodyPart order; RefreshBodyParts joins them to a Skin_N or
        /// transformation name, so Skin_1 and BP_HANDS give Skin_1_BP_HANDS.
        /// </summary>
        public string[] BodyPartStrings = new string[]
        {
            "BP_EYES",
            "BP_FACE",
            "BP_BUST",
            "BP_HANDS",
            "BP_LEGS",
            "BP_FEET",
        };

        /// <summary>
        /// One looping aura per ETransformationType slot; ChangeLoopingAura casts the type to int
        /// as the index, so only values 0 and 1 fit this two-slot array.
        /// </summary>
        GameObject[] m_currentLoopingAurasFX = new GameObject[2];


        /// <summary>
        /// FUNCTIONS BELOW: -------------------------------------------------------
        /// </summary>

        // -------------------------------------------------------
        // Getters
        // -------------------------------------------------------

        #region GETTERS

        public int GetSkinCount()
        {
            return m_skinCount;
        }
        #endregion
        // -------------------------------------------------------
        // Core Overidables
        // -------------------------------------------------------

        #region CORE OVERRIDABLES

        protected abstract GameObject GetCharacterAssetPrefab();
        
        #endregion
        // -------------------------------------------------------
        // Model Management
        // -------------------------------------------------------

        #region MODEL MANAGEMENT

        protected void RegisterModelData(Transform modelTransform, int skinCount)
        {
            // Builds the ModelData for one model transform: SSJ hair lookups come first through
            // InitModelData, then one SkinData per skin. Registering the same transform twice
            // makes Dictionary.Add throw.
            MainPlugin.DebugLog($"RegisterModelData() : modelTransform = {modelTransform.name} | skinCount = {skinCount}");
            ModelData newModelData;
            InitModelData(out newModelData, modelTransform);

            // Taken before the Add below, so it is true only for the first model registered on
            // this instance.
            bool isFirstModel = m_modelDatas.Count == 0;

            // Auto-detect skins by scanning Skin_0, Skin_1, Skin_2... on this model
            int detectedSkins = CountDirectSkins(modelTransform);
            // Example: a model with Skin_0, Skin_1 and Skin_2 yields 3 and overrides the passed
            // count; a model without Skin_0 yields 0 and the caller's count stands.
            if (detectedSkins > 0)
            {
                skinCount = detectedSkins;
            }

            if (isFirstModel)
            {
                // Every subsequent RegisterModelData on this instance — including post-transform
                // replacement models added by the Transform() overrides — uses m_skinCount as its
                // loop count. Set it from the very first model so it's always the character's
                // true base skin count. Without this, the transform path would collapse m_skinCount
                // down to 1 whenever the transform model happened to have fewer Skin_N children.
                m_skinCount = skinCount;
            }

            // Every slot gets a SkinData even when its Skin_N child is absent, in which case
            // InitModelSkinData leaves its transform null.
            newModelData.m_skinData = new ModelData.SkinData[skinCount];

            for (int i = 0; i < skinCount; i++)
            {
                ModelData.SkinData newSkinData = new ModelData.SkinData();
                InitModelSkinData(ref newSkinData, modelTransform, i);

                newModelData.m_skinData[i] = newSkinData;
            }

            m_modelDatas.Add(modelTransform, newModelData);
        }

        protected ModelData GetCurrentModelData()
        {
            // Throws if the current model is null or was never registered; SetCurrentSkinID checks
            // ContainsKey before calling this.
            return m_modelDatas[m_currentCharacterModel.transform];
        }

        protected ModelData.SkinData GetCurrentModelSkinData()
        {
            // Indexes with m_currentSkinID, which SetCurrentSkinID keeps within the model's skin
            // array whenever it runs.
            return GetCurrentModelData().m_skinData[m_currentSkinID];
        }

        protected Transform GetCurrentSkinTransform()
        {
            return GetCurrentModelSkinData().m_skinTransform;
        }
        #endregion
        // -------------------------------------------------------
        // Head / Chest Bone Management
        // -------------------------------------------------------

        #region HEAD / CHEST BONE MANAGEMENT
        public Vector3 GetChestTargetLookAt()
        {
            return m_chestTargetLookAt;
        }

        public void SetChestTargetLookAt(Vector3 newPos)
        {
            m_chestTargetLookAt = newPos;
        }

        protected virtual void ApplyChestBoneLookAt()
        {
            // A zero target doubles as no target, so the world origin itself cannot be looked at;
            // LateUpdate calls this after animation so the LookAt replaces the animated chest
            // rotation.
            if (m_chestBone != null &&
                 m_chestTargetLookAt != Vector3.zero)
            {
                // look at target pos
                m_chestBone.LookAt(m_chestTargetLookAt);
            }
        }
        #endregion
        // -------------------------------------------------------
        // Hip Management
        // -------------------------------------------------------

        #region HIP MANAGEMENT
        public void SetHipRotationVector(Vector3 val, bool flipped = false)
        {
            // Consumed by LateUpdate each frame; passing Vector3.zero hands the hip rotation back
            // to the animator.
            m_hipRotationVector = val;
            m_hipRotationFlipped = flipped;
        }

        /// <summary>
        /// Calculates a rotation vector for the character's hips by pitching the movement direction by 90 degrees.
        /// </summary>
        /// <param name="moveDir">Current movement direction</param>
        /// <returns>Rotation vector for hips</returns>
        public virtual Vector3 GetFlightHipRotationVector(Vector3 moveDir)
        {
            // Example: moving along world forward (0,0,1) gives pitch axis (1,0,0), and a 90
            // degree turn about it yields (0,-1,0); moving straight up gives a zero cross product,
            // so the axis falls back to right and the result is (0,0,1). A zero moveDir stays
            // zero, which LateUpdate treats as no override.
            var direction = moveDir.normalized;

            // Axis perpendicular to world up and the movement direction, falls back to right when moving straight up or down
            Vector3 pitchAxis = Vector3.Cross(Vector3.up, direction);
            if (pitchAxis.sqrMagnitude < 0.0001f)
            {
                pitchAxis = Vector3.right;
            }
            else
            {
                pitchAxis.Normalize();
            }

            Vector3 rotationVector = Quaternion.AngleAxis(90f, pitchAxis) * direction;
            return rotationVector;
        }

        public virtual bool GetFlightHipFlipped(Vector3 moveDir)
        {
            // True for any downward component, which LateUpdate turns into a down-facing up hint
            // for the hip.
            return moveDir.normalized.y < 0;
        }

        public void SetLockHipPosition(bool val, Vector3 newLockedHipPos = new Vector3(), bool matchInstant = true)
        {
            // Unlocking stores the passed position too, zero by default; LateUpdate then simply
            // stops writing the hip position.
            m_lockHipPosition = val;
            m_targetLockedHipPosition = newLockedHipPos;

            if (m_lockHipPosition)
            {
                // Locking cancels any pending delayed ResetLockHipPosition on the component
                // GetCharacterModelSwap returns, so an earlier timed unlock cannot release this
                // new lock.
                GetCharacterModelSwap().CancelInvoke(nameof(ResetLockHipPosition));
            }

            if (matchInstant)
            {
                // With matchInstant false the instant flag keeps its previous setting; with true
                // it copies val, so locking makes the lock instant and unlocking clears the flag.
                SetLockedHipPositionAsInstant(val);
            }
        }

        public void SetLockedHipPositionAsInstant(bool val)
        {
            this.m_lockHipPositionInstant = val;
        }

        public void ResetLockHipPosition()
        {
            // Uses the defaults of SetLockHipPosition, so it unlocks, zeroes the target and clears
            // the instant flag.
            SetLockHipPosition(false);
        }
        #endregion
        // -------------------------------------------------------
        // Skins and Hair Handling
        // -------------------------------------------------------

        #region SKINS & HAIR HANDLING
        public void AddHideBodyCounter() { m_hideBodyCounter++; }

        /// <summary>
        /// Stops at zero, so unmatched removes cannot leave the counter negative, which would keep
        /// the body hidden.
        /// </summary>
        public void RemoveHideBodyCounter() { if (m_hideBodyCounter > 0) { m_hideBodyCounter--; } }

        protected virtual Material GetDefaultHairMaterial()
        {
            // Fallback used by ChangeBodyMain when no hair material is passed; subclasses can
            // override it.
            return BaseAssets.Base_Black;
        }
        #endregion
        // -------------------------------------------------------
        // Character Model Handling
        // -------------------------------------------------------

        #region CHARACTER MODEL HANDLING

        // LOCAL START FUNCTION
        protected void InitCharacterModel(CharacterModData cmd)
        {
            // Order matters: models are registered before the first one is activated so
            // SetCurrentCharacterModel finds its skin data, and the skin controller is bound only
            // after m_currentCharacterModel is set because the search starts from that model.
            MainPlugin.DebugLog("CharacterModelSwap::Start(); Part 1");
            // The character asset is found by prefab name anywhere under this object, and its
            // first child is taken as the base model.
            Transform characterAsset = MainPlugin.FindTransformRecursive(this.transform, cmd.CharacterPrefabName);

            MainPlugin.DebugLog($"CharacterModelSwap::Start(); Part 1.5 : transform = {this.transform.name} , characterAsset = {characterAsset.name}");

            RegisterModelDatas(characterAsset, m_skinCount);
            SetCurrentCharacterModel(characterAsset.GetChild(0).gameObject);
            BindRoRSkinController();

            // For menu displays, claiming display instance 0 must happen before CheckAutoSwapSkin
            // so ResolveDesiredSkinIndex knows whether to read the local loadout.
            if (m_isDisplayModel)
            {
                MainPlugin.DebugLog($"CharacterModelSwap::Start(); Returned Early, Is Display Model! : {gameObject.name}");
                TryClaimMyDisplay();
                CheckAutoSwapSkin();
                OnDisplayModelEnter();
                return;
            }

            CheckAutoSwapSkin();
        }

        protected virtual void RegisterModelDatas(Transform rootAssetModel, int skinCount)
        {
            RegisterModelData(rootAssetModel.GetChild(0), skinCount);
        }

        void SetCurrentCharacterModel(GameObject ModelGo)
        {
            // Null or already active models are ignored, so calling this again with the current
            // model does not restart its animator.
            if (ModelGo == null)
            {
                MainPlugin.DebugWarning("SetCurrentCharacterModel() : ModelGo is Null");
                return;
            }
            if (m_currentCharacterModel == ModelGo)
            {
                return;
            }            

            // Snapshot the outgoing model's animator playback so we can mirror it onto the new one.
            Animator prevAnimator = GetCharacterDirection() ? GetCharacterDirection().modelAnimator : null;
            // Layers 0 and 1 of the outgoing animator are captured before the old model is
            // deactivated.
            AnimatorStateInfo[] prevStateInfos = new AnimatorStateInfo[2];

            if (prevAnimator)
            {
                prevStateInfos[0] = prevAnimator.GetCurrentAnimatorStateInfo(0);
                prevStateInfos[1] = prevAnimator.GetCurrentAnimatorStateInfo(1);
            }

            // Only the new model stays active; the previous one is turned off rather than
            // destroyed, so its registered data stays usable for switching back.
            m_currentCharacterModel?.SetActive(false);
            MainPlugin.DebugLog($"SetCurrentCharacterModel() : ModelGo = {ModelGo.name}");
            m_currentCharacterModel = ModelGo;
            m_currentCharacterModel.SetActive(true);

            // If this is a Characterdirection then we need to rebind them too!
            if (GetCharacterDirection() != null)
            {
                MainPlugin.DebugLog($"SetCurrentCharacterModel() : Setting Character Direction Animator");
                // DetermineAnimator is virtual; the default walks up from the model, so models
                // sharing one parent animator get the same one and the state copy below is
                // skipped.
                GetCharacterDirection().modelAnimator = DetermineAnimator(m_currentCharacterModel.transform);

                if (GetCharacterDirection().modelAnimator == null)
                {
                    MainPlugin.DebugError($"SetCurrentCharacterModel() : Failed to assign modelAnimator on modelGo = {ModelGo.name}");
                }

                // Carry over the previous playback so transforms don't hiccup. Only meaningful when
                // both animators exist — first-time setup (prevAnimator == null) has nothing to copy.
                if (prevAnimator != null && GetCharacterDirection().modelAnimator != null && prevAnimator != GetCharacterDirection().modelAnimator)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        // Play with a normalized time resumes each layer at the same point, and
                        // Update(0f) applies that pose now instead of on the next animator tick.
                        GetCharacterDirection().modelAnimator.Play(prevStateInfos[i].fullPathHash, i, prevStateInfos[i].normalizedTime);
                        GetCharacterDirection().modelAnimator.Update(0f);
                    }
                }

                MainPlugin.DebugLog($"SetCurrentCharacterModel() : Character Direction Animator = {GetCharacterDirection().modelAnimator?.name}");
            }

            // Hurtbox and body updates run before the skin is reapplied below.
            OnCharacterModelChangedForCharacterBody(m_currentCharacterModel.transform);

            // Skip calling SetCurrentSkinID if we don't have any data to work with yet.
            // This happens when InitCharacterModel is still running for the moddata import flow
            // and hasn't registered this model's skin data. The CheckAutoSwapSkin call at the
            // end of InitCharacterModel picks this up correctly.
            if (m_modelDatas.ContainsKey(m_currentCharacterModel.transform))
            {
                // Forced so the current index is reapplied to the new model's Skin_N children even
                // though it did not change; SetCurrentSkinID also resets it to 0 if the new model
                // has fewer skins.
                SetCurrentSkinID(m_currentSkinID, true);
            }
        }

        protected virtual void OnCharacterModelChangedForCharacterBody(Transform ModelGo)
        {
            // Returns without changes when the model is null, or when there is no body, no model
            // locator or no HurtBoxGroup on the body.
            if (ModelGo == null)
            {
                return;
            }

            CharacterBody characterBody = GetCharacterBody();
            if (characterBody == null || characterBody.modelLocator == null)
            {
                return;
            }

            HurtBoxGroup hurtBoxGroup = characterBody.GetComponent<HurtBoxGroup>();
            if (hurtBoxGroup == null)
            {
                return;
            }

            // Look for a TempHurtbox on the new model (usually the transformed body, not base).
            // If found, it becomes the canonical mainHurtBox.
            Transform tempHurtbox = MainPlugin.FindTransformRecursive(ModelGo, "TempHurtbox");
            if (tempHurtbox)
            {
                // A TempHurtbox object without a HurtBox component is ignored and the group's
                // existing main hurtbox is kept.
                HurtBox requestedHurtBox = tempHurtbox.GetComponent<HurtBox>();
                if (requestedHurtBox != null)
                {
                    MainPlugin.DebugLog($"OnCharacterModelChangedForCharacterBody() : TempHurtbox found on Model '{ModelGo.name}', Assigning it as main hurtbox");

                    // Assign the TempHurtbox as the new mainHurtBox!
                    requestedHurtBox.hurtBoxGroup = hurtBoxGroup;
                    requestedHurtBox.healthComponent = characterBody.healthComponent;
                    requestedHurtBox.isBullseye = true;

                    // Required for ClayGroundPound & similar to accurately detect which character is targeted!
                    hurtBoxGroup.mainHurtBox = requestedHurtBox;
                }
            }           

            CharacterRegistrationBase.PinItemEffectCore(characterBody);

            // Runs last, after any hurtbox swap, calling the body's OnModelChanged through
            // reflection with the body's own transform.
            Reflection.InvokeMethod(GetCharacterBody(), "OnModelChanged", characterBody.transform);
        }

        protected virtual Animator DetermineAnimator(Transform ModelGo)
        {
            // GetComponentInParent also checks the model object itself before walking up its
            // parents.
            return ModelGo.GetComponentInParent<Animator>();
        }

        protected virtual void OnDisplayModelEnter()
        {
            // Play an animation for this character only!
            if (m_currentCharacterModel != null)
            {
                MainPlugin.AnimatorPlayAnimation(m_currentCharacterModel.GetComponentInParent<Animator>(), "OnSurvivorSelect");
            }
        }
        #endregion

        private void OnDestroy()
        {
            // Unsubscribing stops the game's skin controller from calling back into a destroyed
            // component; only the MAIN aura slot is cleared here.
            if (m_rorSkinController != null)
            {
                m_rorSkinController.onSkinApplied -= OnRoRSkinApplied;
                m_rorSkinController = null;
            }

            ChangeLoopingAura(null, ETransformationType.MAIN, Vector3.zero);
        }

        protected override void InternalUpdate()
        {
            // Recomputes visibility from the counter each time the base component calls it;
            // SetBodyVisibility leaves display models alone.
            SetBodyVisibility(m_hideBodyCounter == 0);
        }

        // -------------------------------------------------------
        // Skin Tone Swap 
        // -------------------------------------------------------

        #region SKIN TONE SWAP 

        private void SetCurrentSkinID(int newID, bool force = false)
        {
            // Does nothing when there is no current model, it is unregistered, or it has no skin
            // slots.
            if (m_currentCharacterModel == null)
            {
                return;
            }

            if (!m_modelDatas.ContainsKey(m_currentCharacterModel.transform))
            {
                return;
            }

            ModelData modelData = GetCurrentModelData();

            if (modelData.m_skinData == null)
            {
                return;
            }

            if (modelData.m_skinData.Length == 0)
            {
                return;
            }

            if (newID < 0)
            {
                newID = 0;
            }

            // Example: with three skins, a request for 5 becomes 0, not 2; out-of-range indexes
            // from the body or the game's controller fall back to the first skin.
            if (newID >= modelData.m_skinData.Length)
            {
                newID = 0;
            }

            // Repeat requests for the applied index return here unless forced, such as
            // onSkinApplied re-sending the skin already shown.
            if (!force && m_hasAppliedSkin && m_currentSkinID == newID)
            {
                return;
            }

            m_currentSkinID = newID;
            m_hasAppliedSkin = true;

            // Exactly one Skin_N child ends up active; slots whose child was not found are
            // skipped.
            for (int i = 0; i < modelData.m_skinData.Length; i++)
            {
                Transform skinTransform = modelData.m_skinData[i].m_skinTransform;
                if (skinTransform != null)
                {
                    skinTransform.gameObject.SetActive(i == newID);
                }
            }

            MainPlugin.DebugLog("SetCurrentSkinID(); newID = " + newID);
            // Re-evaluated because RefreshBodyParts looks up parts under the newly active Skin_N.
            RefreshBodyParts();
        }

        public int GetCurrentSkinID()
        {
            return m_currentSkinID;
        }

        public void CheckAutoSwapSkin()
        {
            // Called from InitCharacterModel and every LateUpdate; the first call always applies,
            // later calls only when the resolved index differs from the current one.
            int desiredSkinIndex = ResolveDesiredSkinIndex();

            if (!m_hasAppliedSkin)
            {
                SetCurrentSkinID(desiredSkinIndex, false);
                return;
            }

            if (m_currentSkinID != desiredSkinIndex)
            {
                SetCurrentSkinID(desiredSkinIndex, false);
            }
        }

        private int ResolveDesiredSkinIndex()
        {
            // Unclaimed display models keep their own index, the claimed one follows the local
            // profile's loadout, and live characters follow CharacterBody.skinIndex.
            if (m_isDisplayModel)
            {
                if (!m_isMyDisplayModel)
                {
                    return m_currentSkinID;
                }

                return ReadLocalLoadoutSkinIndex();
            }

            CharacterBody characterBody = GetCharacterBody();
            if (characterBody != null)
            {
                // The body's skin index is taken as is; SetCurrentSkinID resets values outside
                // this model's skin range to 0.
                return (int)characterBody.skinIndex;
            }

            return m_currentSkinID;
        }

        private int ReadLocalLoadoutSkinIndex()
        {
            // A missing component or empty cached name keeps the current index, whereas an unknown
            // body or a missing local user or profile falls back to 0.
            CachedCharacterName cachedCharacterName = GetComponentInChildren<CachedCharacterName>();
            if (cachedCharacterName == null)
            {
                return m_currentSkinID;
            }

            if (string.IsNullOrEmpty(cachedCharacterName.m_cachedValue))
            {
                return m_currentSkinID;
            }

            // The cached name maps to a prefab name, which BodyCatalog turns into the body index
            // the loadout is keyed by.
            BodyIndex bodyIndex = BodyCatalog.FindBodyIndex(CharacterModDataManager.GetCharacterNameData(cachedCharacterName.m_cachedValue).CharacterPrefabName);
            if (bodyIndex == BodyIndex.None)
            {
                return 0;
            }

            LocalUser localUser = LocalUserManager.GetFirstLocalUser();
            if (localUser == null || localUser.userProfile == null)
            {
                return 0;
            }            

            // Reads the first local user's chosen skin for that body, so a skin change in the menu
            // reaches the claimed display on its next LateUpdate.
            return (int)localUser.userProfile.loadout.bodyLoadoutManager.GetSkinIndex(bodyIndex);
        }

        private void TryClaimMyDisplay()
        {
            // Without the diorama controller or display instance 0 the flag is left unchanged, and
            // LateUpdate retries later.
            if (MainPlugin.s_survivorMannequinDioramaController == null)
            {
                return;
            }

            GameObject myDisplayInst = MainPlugin.GetDisplayInstance(0);
            if (myDisplayInst == null)
            {
                return;
            }

            Transform myDisplayModel = myDisplayInst.transform;
            // Counts as claimed when this object is the display instance, sits under it, or
            // contains it.
            m_isMyDisplayModel = (transform == myDisplayModel) || transform.IsChildOf(myDisplayModel) || myDisplayModel.IsChildOf(transform);

            if (m_isMyDisplayModel)
            {
                MainPlugin.DebugLog("This is My Character I Selected, m_isMyDisplayModel = true!");
            }
        }

        private void BindRoRSkinController()
        {
            if (m_currentCharacterModel == null)
            {
                return;
            }

            ModelSkinController rorSkinController = m_currentCharacterModel.GetComponentInParent<ModelSkinController>();
            if (rorSkinController == null)
            {
                return;
            }

            // Skip if this is our own cloned servant body — the BodySkinCatalogProxy manages
            // skin application directly, and the cloned controller's onSkinApplied event can
            // feed back indexes from our own proxy state, causing an apply/revert flicker loop.
            if (rorSkinController.GetComponent<BodySkinCatalogProxy>() != null)
            {
                return;
            }

            // Rebinding to the same controller returns early so the handler is never subscribed
            // twice.
            if (m_rorSkinController == rorSkinController)
            {
                return;
            }

            // The previous controller is unsubscribed before the new one is stored.
            if (m_rorSkinController != null)
            {
                m_rorSkinController.onSkinApplied -= OnRoRSkinApplied;
            }

            m_rorSkinController = rorSkinController;
            m_rorSkinController.onSkinApplied += OnRoRSkinApplied;
        }

        private void OnRoRSkinApplied(int skinIndex)
        {
            // Not forced, so an onSkinApplied for the index already shown does nothing.
            SetCurrentSkinID(skinIndex, false);
        }

        private int CountDirectSkins(Transform modelTransform)
        {
            // Counts consecutive Skin_N direct children from Skin_0 and stops at the first gap, so
            // Skin_0, Skin_1 and Skin_3 give 2. Transform.Find with a plain name checks direct
            // children only.
            if (modelTransform == null)
            {
                return 0;
            }

            int count = 0;
            while (modelTransform.Find(GetSkinTransformName(count)) != null)
            {
                count++;
            }

            return count;
        }
        #endregion

        private void LateUpdate()
        {
            // Display models only sync their skin and return before any bone work; the retry lets
            // a display claim itself once the diorama controller and display instance 0 exist.
            if (m_isDisplayModel)
            {
                if (!m_isMyDisplayModel)
                {
                    TryClaimMyDisplay();
                }

                if (m_isMyDisplayModel)
                {
                    CheckAutoSwapSkin();
                }

                return;
            }
            else
            {
                CheckAutoSwapSkin();
            }

            // Bone overrides need the character direction's animator, both to look up bones and
            // because they overwrite the pose it produces each frame.
            if (GetCharacterDirection() == null)
            {
                return;
            }

            if (GetCharacterDirection().modelAnimator == null)
            {
                return;
            }

            // This Isn't Called for the simple Display Creator's Animator!

            if (m_chestBone != null && m_hipBone != null)
            {
                // Chest look-at first, then hip rotation, then hip position, each overwriting the
                // animated pose for this frame.
                ApplyChestBoneLookAt();

                // Runs only while the vector is non-zero, so SetHipRotationVector(Vector3.zero)
                // hands the hip back to the animator.
                if (m_hipRotationVector != Vector3.zero)
                {
                    m_hipBone.rotation = Quaternion.LookRotation(m_hipRotationVector, m_hipRotationFlipped ? Vector3.down : Vector3.up);
                }

                if (m_lockHipPosition)
                {
                    if (m_lockHipPositionInstant)
                    {
                        m_currentLockedHipPosition = m_targetLockedHipPosition;
                    }
                    else
                    {
                        // Example: at 60 frames per second Time.deltaTime * 2 is about 0.033, so
                        // each frame closes roughly 3.3% of the remaining gap to the target.
                        m_currentLockedHipPosition = Vector3.Lerp(m_currentLockedHipPosition, m_targetLockedHipPosition, Time.deltaTime * 2);
                    }

                    // Written as a local position, so the target is in the hip's parent space.
                    m_hipBone.localPosition = m_currentLockedHipPosition;
                }
            }
            else
            {
                // Until both bones are found, each LateUpdate retries the lookup and skips the
                // overrides for that frame.
                m_chestBone = GetCharacterDirection().modelAnimator.GetBoneTransform(HumanBodyBones.Chest);
                m_hipBone = GetCharacterDirection().modelAnimator.GetBoneTransform(HumanBodyBones.Hips);
            }
        }

        #region TRANSFORMATION STUFF
        public Transform GetCurrentModelTransform()
        {
            return m_currentCharacterModel != null ? m_currentCharacterModel.transform : null;
        }

        protected string GetSkinTransformName(int skinIndex)
        {
            // Example: index 2 gives Skin_2; CountDirectSkins, InitModelSkinData and
            // RefreshBodyParts all build names from this.
            return "Skin_" + skinIndex.ToString("n0");
        }

        string GetTransformationTransformName()
        {
            // Empty when no transformation is active; RefreshBodyParts only calls this after
            // checking that one is.
            return m_currentTransformationTransform != null ? m_currentTransformationTransform.name : "";
        }

        void InitModelData(out ModelData modelData, Transform modelTransform)
        {
            // Model-wide data gets only the SSJ hair here; per-skin parts are filled separately by
            // InitModelSkinData.
            modelData = new ModelData();

            FindAndSetSSJHairs(ref modelData, modelTransform);
        }

        void InitModelSkinData(ref ModelData.SkinData skinData, Transform modelTransform, int skinIndex)
        {
            // Looks under Skin_N for Skin_N_BP_FACE, Skin_N_BP_EYES and Skin_N_BP_HAIR plus every
            // skinned renderer beneath it, then calls InitAdditionalParts for subclass parts.
            skinData.m_skinTransform = modelTransform.Find(GetSkinTransformName(skinIndex));

            // When Skin_N is not found the slot keeps only null references, and
            // InitAdditionalParts is not called for that skin.
            if (skinData.m_skinTransform == null)
            {
                MainPlugin.DebugError($"skinTransform is missing for modelTransform = {modelTransform.name}");
                return;
            }

            FindAndSetBustRenderer(ref skinData, skinData.m_skinTransform, skinIndex);
            FindAndSetFaceRenderer(ref skinData, skinData.m_skinTransform, skinIndex);
            FindAndSetEyeRenderer(ref skinData, skinData.m_skinTransform, skinIndex);
            FindAndSetTransformAndSkinnedRenderer(ref skinData.m_hair_base, ref skinData.m_baseHairRenderer, skinData.m_skinTransform, GetSkinTransformName(skinIndex) + "_BP_HAIR");

            InitAdditionalParts(skinData.m_skinTransform, skinIndex);
        }

        /// <summary>
        /// Hook called once per found skin during registration, after the standard renderers are
        /// set.
        /// </summary>
        protected virtual void InitAdditionalParts(Transform currentSkinTransform, int skinIndex)
        {
        }

        void SetBodyVisibility(bool isVisible)
        {
            // Display models are never hidden by the counter; live models toggle only when their
            // active state differs, avoiding repeated SetActive calls.
            if (m_isDisplayModel)
            {
                return;               
            }

            GameObject bodyGo = GetCurrentModelTransform().gameObject;
            if (bodyGo && bodyGo.activeInHierarchy != isVisible)
            {
                bodyGo.SetActive(isVisible);
            }
        }

        private void SetEyeMaterial(Material eyeMaterial)
        {
            // Every slot of the current skin's eye renderer is set to the given material; with no
            // eye renderer nothing changes.
            ModelData.SkinData skinData = GetCurrentModelSkinData();
            if (skinData.m_eyeRenderer != null)
            {
                int numMats = skinData.m_eyeRenderer.materials.Length;
                Material[] storeMat = new Material[numMats];

                for (int i = 0; i < numMats; i++)
                {
                    storeMat[i] = eyeMaterial;
                }

                skinData.m_eyeRenderer.SetMaterials(storeMat, numMats);
            }
        }

        protected virtual void SetEyebrowMaterial(Material newMat)
        {
            // Only material slot 2 of the face renderer is replaced, so the face renderer is
            // expected to carry at least three materials.
            ModelData.SkinData skinData = GetCurrentModelSkinData();

            if (skinData.m_faceRenderer)
            {
                Material[] newMats = skinData.m_faceRenderer.materials;
                newMats[2] = newMat;
                skinData.m_faceRenderer.SetMaterials(newMats, newMats.Length);
            }
        }

        public void SetAllHairMaterial(Material newMat)
        {
            // Applies one material to the eyebrows, the current skin's base hair and the SSJ, SSJ3
            // and UI hair; the SSJA and SSJC hair are not set here.
            ModelData modelData = GetCurrentModelData();
            ModelData.SkinData skinData = GetCurrentModelSkinData();

            SetEyebrowMaterial(newMat);

            SetHairMaterial(ref skinData.m_baseHairRenderer, newMat);
            SetHairMaterial(ref modelData.m_ssjHairRenderer, newMat);
            SetHairMaterial(ref modelData.m_ssj3HairRenderer, newMat);
            SetHairMaterial(ref modelData.m_uiHairRenderer, newMat);
        }

        public void SetHairMaterial(ref MeshRenderer meshRenderer, Material newMaterial)
        {
            // Fills every material slot of the renderer with the one material; a null renderer is
            // ignored.
            if (meshRenderer)
            {
                int numMats = meshRenderer.materials.Length;
                Material[] storeMat = new Material[numMats];

                for (int i = 0; i < numMats; i++)
                {
                    storeMat[i] = newMaterial;
                }

                meshRenderer.SetMaterials(storeMat, numMats);
            }
        }

        public void SetHairMaterial(ref SkinnedMeshRenderer meshRenderer, Material newMaterial)
        {
            // Same as the MeshRenderer overload, for the per-skin base hair that uses a skinned
            // renderer.
            if (meshRenderer)
            {
                int numMats = meshRenderer.materials.Length;
                Material[] storeMat = new Material[numMats];

                for (int i = 0; i < numMats; i++)
                {
                    storeMat[i] = newMaterial;
                }

                meshRenderer.SetMaterials(storeMat, numMats);
            }
        }

        public void SetAllHairColours(Color newColor)
        {
            // Tints only material 0 of the SSJ, SSJ3 and UI hair renderers; base hair keeps its
            // colour.
            ModelData modelData = GetCurrentModelData();

            if (modelData.m_ssjHairRenderer != null)
            {
                modelData.m_ssjHairRenderer.materials[0].color = newColor;
            }

            if (modelData.m_ssj3HairRenderer != null)
            {
                modelData.m_ssj3HairRenderer.materials[0].color = newColor;
            }

            if (modelData.m_uiHairRenderer != null)
            {
                modelData.m_uiHairRenderer.materials[0].color = newColor;
            }
        }

        void FindAndSetTransformAndRenderer(ref GameObject transformToStore, ref MeshRenderer rendererToStore, Transform transformToSearch, string transformSearchName)
        {
            // When the child is not found both outputs keep their previous values.
            Transform hairTransform = transformToSearch.Find(transformSearchName);
            if (hairTransform == null)
            {
                return;
            }

            transformToStore = hairTransform.gameObject;
            rendererToStore = transformToStore.GetComponent<MeshRenderer>();
        }

        void FindAndSetTransformAndSkinnedRenderer(ref GameObject transformToStore, ref SkinnedMeshRenderer rendererToStore, Transform transformToSearch, string transformSearchName)
        {
            // Skinned variant used for the base hair, with the same behaviour when the child is
            // not found.
            Transform hairTransform = transformToSearch.Find(transformSearchName);
            if (hairTransform == null)
            {
                return;
            }

            transformToStore = hairTransform.gameObject;
            rendererToStore = transformToStore.GetComponent<SkinnedMeshRenderer>();
        }

        void FindAndSetBustRenderer(ref ModelData.SkinData skinData, Transform bodyModelTransform, int skinIndex)
        {
            // Includes inactive children, so face, eye and hair renderers are collected too;
            // ChangeBodyKaioken filters them by name.
            skinData.m_bodyRenderers = bodyModelTransform.GetComponentsInChildren<SkinnedMeshRenderer>(true);

            MainPlugin.DebugLog("m_bodyRenderers SMR count: " + skinData.m_bodyRenderers.Length);
        }

        void FindAndSetFaceRenderer(ref ModelData.SkinData skinData, Transform bodyModelTransform, int skinIndex)
        {
            // Not finding Skin_N_BP_FACE is only logged; SetEyebrowMaterial then skips the face.
            Transform faceTransform = bodyModelTransform.Find(GetSkinTransformName(skinIndex) + "_BP_FACE");
            if (faceTransform != null)
            {
                skinData.m_faceRenderer = faceTransform.GetComponent<SkinnedMeshRenderer>();
                MainPlugin.DebugLog("Found m_faceRenderer!");
                return;
            }

            MainPlugin.DebugLog("FindAndSetFaceRenderer(); Failed!");
        }

        void FindAndSetEyeRenderer(ref ModelData.SkinData skinData, Transform bodyModelTransform, int skinIndex)
        {
            // When Skin_N_BP_EYES is not found m_eyeRenderer stays null, which SetEyeMaterial
            // checks.
            Transform eyeTransform = bodyModelTransform.Find(GetSkinTransformName(skinIndex) + "_BP_EYES");
            if (eyeTransform != null)
            {
                skinData.m_eyeRenderer = eyeTransform.GetComponent<SkinnedMeshRenderer>();
                MainPlugin.DebugLog("Found m_eyeRenderer!");
                return;
            }

            MainPlugin.DebugLog("FindAndSetEyeRenderer(); Failed!");
        }

        void FindAndSetSSJHairs(ref ModelData modelData, Transform bodyModelTransform)
        {
            MainPlugin.DebugLog($"FindAndSetSSJHairs(); Started! bodyModelTransform = {bodyModelTransform.name}");
            // All transformation hair lives under a CustomHairHolder found anywhere under the
            // model; without it every SSJ hair reference stays null.
            Transform customHairHolderTransform = MainPlugin.FindTransformRecursive(bodyModelTransform, "CustomHairHolder");
            if (customHairHolderTransform == null)
            {
                MainPlugin.DebugLog("FindAndSetSSJHairs(); Failed To find Custom Hair Holder");
                return;
            }

            FindAndSetTransformAndRenderer(ref modelData.m_hair_ssj, ref modelData.m_ssjHairRenderer, customHairHolderTransform, "SuperSaiyanHair");
            FindAndSetTransformAndRenderer(ref modelData.m_hair_ssj3, ref modelData.m_ssj3HairRenderer, customHairHolderTransform, "SuperSaiyan3Hair");
            FindAndSetTransformAndRenderer(ref modelData.m_hair_ui, ref modelData.m_uiHairRenderer, customHairHolderTransform, "UltraInstinctHair");

            FindAndSetTransformAndRenderer(ref modelData.m_hair_ssja, ref modelData.m_ssjaHairRenderer, customHairHolderTransform, "SuperSaiyanA_Hair");
            FindAndSetTransformAndRenderer(ref modelData.m_hair_ssjc, ref modelData.m_ssjcHairRenderer, customHairHolderTransform, "SuperSaiyanC_Hair");
        }

        #endregion

        public void ChangeBodyMain(EHairIndex hairIndex, Material eyeMaterial, Material ssjHairMaterial, string transformationABBR, float chestScale, float armScale, float legScale, string characterModelOverrideName)
        {
            // Get the Chosen Model that Matches!
            if (string.IsNullOrEmpty(characterModelOverrideName))
            {
                // An empty override name switches to the first key m_modelDatas enumerates; a name
                // with no match is logged and the current model is kept.
                MainPlugin.DebugLog($"Attempting Model override back to default with name {m_modelDatas.Keys.First().name}");
                SetCurrentCharacterModel(m_modelDatas.Keys.First().gameObject);
            }
            else
            {
                MainPlugin.DebugLog($"Attempting Model override with name {characterModelOverrideName}");
                Transform found = m_modelDatas.Keys.FirstOrDefault(x => x.name == characterModelOverrideName);

                if (found)
                {
                    SetCurrentCharacterModel(found.gameObject);
                }
                else
                {
                    MainPlugin.DebugError($"Model override Failed, can't find model data with key {characterModelOverrideName}");
                }
            }

            // Read after any model switch so hair and transformation lookups use the new model's
            // data.
            ModelData modelData = GetCurrentModelData();

            // Get Correct Hair!
            GetCurrentModelSkinData().m_hair_base?.SetActive(hairIndex == EHairIndex.NORMAL);
            // Only the hair matching hairIndex is shown; base hair belongs to the current skin,
            // the others to the model.
            modelData.m_hair_ssj?.SetActive(hairIndex == EHairIndex.SSJ);
            modelData.m_hair_ssj3?.SetActive(hairIndex == EHairIndex.SSJ3);
            modelData.m_hair_ui?.SetActive(hairIndex == EHairIndex.UI);
            modelData.m_hair_ssja?.SetActive(hairIndex == EHairIndex.SSJA);
            modelData.m_hair_ssjc?.SetActive(hairIndex == EHairIndex.SSJC);

            Material inputMat = ssjHairMaterial;
            if (inputMat == null)
            {
                inputMat = GetDefaultHairMaterial();
            }

            SetAllHairMaterial(inputMat);
            SetEyeMaterial(eyeMaterial);

            // Disable old SSJ Transformation
            if (m_currentTransformationTransform != null)
            {
                // The previous transformation child is hidden even if it belongs to a model just
                // switched away from.
                m_currentTransformationTransform.gameObject.SetActive(false);
            }

            // Enable New SSJ Transformation
            if (GetCurrentModelTransform() != null)
            {
                // Looks for a direct child named T_ plus the abbreviation, such as T_SSJ; with no
                // match the field becomes null and nothing new is shown.
                m_currentTransformationTransform = GetCurrentModelTransform().Find($"T_{transformationABBR}");
            }

            if (m_currentTransformationTransform != null)
            {
                m_currentTransformationTransform.gameObject.SetActive(true);
            }

            // Fix scales so that we don't see shoulder loss, etc!
            SetBodyScaleMults(chestScale, armScale, legScale);
            // Must follow the transformation update, since it decides part visibility from
            // m_currentTransformationTransform.
            RefreshBodyParts();
        }

        public void ChangeBodyKaioken(float skinColourRedIntensity)
        {
            // Example: an intensity of 0.25 gives colour (1, 0.75, 0.75), a light red tint; 0
            // restores white, and values above 1 are clamped to full red (1, 0, 0).
            ModelData.SkinData skinData = GetCurrentModelSkinData();
            skinColourRedIntensity = Mathf.Clamp01(skinColourRedIntensity);

            Color newColor = new Color(1f, 1f - skinColourRedIntensity, 1f - skinColourRedIntensity);

            if (skinData.m_bodyRenderers != null)
            {
                for (int i = 0; i < skinData.m_bodyRenderers.Length; i++)
                {
                    // Hair and eyes are skipped here; hair colour is handled by SetAllHairColours
                    // below.
                    if (skinData.m_bodyRenderers[i] == null || skinData.m_bodyRenderers[i].name.Contains("BP_HAIR") || skinData.m_bodyRenderers[i].name.Contains("BP_EYES"))
                    {
                        continue;
                    }
                    // Face has two textures to account for :think:
                    else if (skinData.m_bodyRenderers[i].name.Contains("SKIN_", StringComparison.OrdinalIgnoreCase) && skinData.m_bodyRenderers[i].name.Contains("BP_FACE"))
                    {
                        // For face renderers only material 0 is tinted, leaving the other face
                        // slots untouched.
                        skinData.m_bodyRenderers[i].materials[0].color = newColor;
                    }
                    else
                    {
                        // For everything else that's just multiple materials tied to a single renderer...
                        foreach (Material mat in skinData.m_bodyRenderers[i].materials)
                        {
                            mat.color = newColor;
                        }
                    }
                }
            }

            // The same tint goes to the transformation hair so it matches the body.
            SetAllHairColours(newColor);
        }

        void RefreshBodyParts()
        {
            // Example: with transformation T_SSJ containing T_SSJ_BP_HANDS, Skin_0_BP_HANDS is set
            // inactive and every other Skin_0_BP_ part found is set active; with no transformation
            // every found base part is set active.
            if (GetCurrentModelTransform() == null)
            {
                return;
            }

            ModelData.SkinData skinData = GetCurrentModelSkinData();

            if (skinData.m_skinTransform == null)
            {
                return;
            }

            bool[] shouldHide = new bool[(int)EBodyPart.MAX];

            // By Default should all be hidden
            for (int i = 0; i < (int)EBodyPart.MAX; i++)
            {
                shouldHide[i] = true;
            }

            // Check if the transform exist :
            if (m_currentTransformationTransform != null)
            {
                // Check if Transformation model contains missing parts from base model? Then Show those!
                for (int i = 0; i < (int)EBodyPart.MAX; i++)
                {
                    if (m_currentTransformationTransform.Find(GetTransformationTransformName() + "_" + BodyPartStrings[i]) != null)
                    {
                        // We Found One that needs Showing! no longer hide it!
                        shouldHide[i] = false;
                    }
                }
            }

            // Run the Searching through model parts
            // We check if shouldHide states so that we prevent overriding spliced part transform states to be diff to others!
            for (int i = 0; i < (int)EBodyPart.MAX; i++)
            {
                // Parts are looked up as direct children of the active Skin_N; parts the model
                // does not have are skipped.
                Transform foundTr = skinData.m_skinTransform.Find(GetSkinTransformName(m_currentSkinID) + "_" + BodyPartStrings[i]);
                if (foundTr != null)
                {
                    foundTr.gameObject.SetActive(shouldHide[i]);
                }
            }
        }

        public void ChangeLoopingAura(GameObject newAura, ETransformationType tType, Vector3 offsetPos)
        {
            // Any existing aura in the slot is destroyed first, so passing null just clears it, as
            // OnDestroy does for MAIN.
            if (m_currentLoopingAurasFX[(int)tType] != null)
            {
                Destroy(m_currentLoopingAurasFX[(int)tType]);
            }

            if (newAura)
            {
                // Instantiate Over the Child, since we prolly manipulate scale on the parent, which also messes the child!
                m_currentLoopingAurasFX[(int)tType] = MainPlugin.SpawnFX(newAura, transform.position + offsetPos, Quaternion.identity);
                // Only parented when SpawnFX returned an object, spawned at this object's position
                // plus the offset.
                if (m_currentLoopingAurasFX[(int)tType])
                {
                    m_currentLoopingAurasFX[(int)tType].transform.SetParent(transform.root);
                }
            }
        }

        public void SetBodyScaleMults(float chestScale = 1.0f, float armScale = 1.0f, float legScale = 1.0f)
        {
            // Get Character Parts
            Transform chestTr = MainPlugin.FindTransformRecursive(GetCurrentModelTransform(), "Character1_Spine");
            // Bones are found by name anywhere under the current model on every call; bones not
            // found are skipped.
            Transform shoulder_rTr = MainPlugin.FindTransformRecursive(GetCurrentModelTransform(), "Character1_RightShoulder");
            Transform shoulder_lTr = MainPlugin.FindTransformRecursive(GetCurrentModelTransform(), "Character1_LeftShoulder");
            Transform arm_rTr = MainPlugin.FindTransformRecursive(GetCurrentModelTransform(), "Character1_RightForeArm");
            Transform arm_lTr = MainPlugin.FindTransformRecursive(GetCurrentModelTransform(), "Character1_LeftForeArm");
            Transform leg_rTr = MainPlugin.FindTransformRecursive(GetCurrentModelTransform(), "Character1_RightUpLeg");
            Transform leg_lTr = MainPlugin.FindTransformRecursive(GetCurrentModelTransform(), "Character1_LeftUpLeg");

            // Create Scales needed!
            Vector3 chestScaleVect = new Vector3(chestScale, chestScale, chestScale);
            Vector3 armScaleVect = new Vector3(armScale, armScale, armScale);
            // Example: armScale 1.25 gives shoulders 1.25 and forearms 0.8; if a forearm sits
            // under its shoulder the two multiply back to 1, so only the upper arm grows.
            Vector3 armScaleVectInverse = new Vector3(1f / armScale, 1f / armScale, 1f / armScale);
            // Legs widen on x and z only, and y stays 1 so leg length is unchanged; calling with
            // the defaults of 1 resets all scales.
            Vector3 legScaleVect = new Vector3(legScale, 1, legScale);

            // Override Scales!
            if (chestTr != null)
            {
                chestTr.localScale = chestScaleVect;
            }

            if (arm_rTr != null)
            {
                arm_rTr.localScale = armScaleVectInverse;
            }

            if (arm_lTr != null)
            {
                arm_lTr.localScale = armScaleVectInverse;
            }

            if (shoulder_rTr != null)
            {
                shoulder_rTr.localScale = armScaleVect;
            }

            if (shoulder_lTr != null)
            {
                shoulder_lTr.localScale = armScaleVect;
            }

            if (leg_rTr != null)
            {
                leg_rTr.localScale = legScaleVect;
            }

            if (leg_lTr != null)
            {
                leg_lTr.localScale = legScaleVect;
            }
        }
    }
}
