/*
 * Serves as the BepInEx entry point for a set of Risk of Rain 2 characters. Awake loads the
 * config, builds shared singletons and assets, then installs On hooks so that character select,
 * loadout, skins, music, AI, damage and experience events reach the mod's handlers. Several hooks
 * cache game UI controllers in static fields that later hooks and Update read. A loadout rebuild
 * that bails out early is flagged and retried from Update. Update and OnGUI drive per-frame work,
 * and the rest is static helpers for reflection lookups, transforms, effects, sound and input
 * routing.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using BepInEx;
using BepInEx.Configuration;
using R2API;
using R2API.Utils;
using RoR2;
using HG;
using RoR2.UI;
using RoR2.UI.MainMenu;
using RoR2.Artifacts;
using RoR2.CharacterAI;
using RoR2.ContentManagement;
using RoR2.SurvivorMannequins;
using KinematicCharacterController;
using UnityEngine.Networking;
using MonoMod.Cil;
using JetBrains.Annotations;

namespace NS_ZenbeVex
{
    /// <summary>
    /// Names the R2API submodules to load and makes R2API a hard dependency, so BepInEx does not
    /// start this plugin without it; the constants below feed BepInPlugin.
    /// </summary>
    [R2APISubmoduleDependency(nameof(R2API.LoadoutAPI),
        nameof(R2API.PrefabAPI), nameof(R2API.SoundAPI), nameof(R2API.ItemAPI), nameof(R2API.PrefabAPI),
        nameof(R2API.NetworkingAPI), nameof(R2API.RecalculateStatsAPI))]
    [BepInDependency(R2API.R2API.PluginGUID, BepInDependency.DependencyFlags.HardDependency)]
    [BepInPlugin(MOD_UID, MOD_NAME, "1.9.5")]
    public class MainPlugin : BaseUnityPlugin
    {
        #region Variables
        public const string MOD_NAME = "ZenbeVex";
        /// <summary>
        /// Plugin GUID; GetPluginName and IsPluginLoaded compare GUIDs like this one while ignoring
        /// case.
        /// </summary>
        public const string MOD_UID = "com.Talnetix.ZenbeVex";

        public const string IdleAnimationStateName = "Idle";
        public const string IdleUpperAnimationStateName = "UpperIdle";
        public const string DeathAnimationStateName = "Death";

        public const string SurvivorSelectStateName = "OnSurvivorSelect";

        public const string DuoSkillRequestStateName = "DuoSkillRequest";

        /// <summary>
        /// Returns the instance assigned at the very start of Awake, so it is null only before
        /// Awake has run.
        /// </summary>
        public static MainPlugin GetMainPlugin()
        {
            return s_instance;
        }

        // Plugin Variable need for initialization
        private static MainPlugin s_instance = null;

        // Window Variables

        public static bool ShowInGameUI = true;

        /// <summary>
        /// Reference resolution the ratio helpers divide by; a 1920x1080 target gives about 0.667
        /// on both axes.
        /// </summary>
        public static Vector2 REFERENCE_WIDTH_HEIGHT = new Vector2(1280, 720);

        /// <summary>
        /// Cached by the character select Awake hook. LoadoutPanelController_Rebuild_Hook reads its
        /// current survivor and treats null as the screen not being awake yet.
        /// </summary>
        public static CharacterSelectController s_characterSelectController = null;
        /// <summary>
        /// Cached by the loadout panel Awake hook so that Update can retry a rebuild the hook
        /// skipped.
        /// </summary>
        public static LoadoutPanelController s_loadoutPanelController = null;
        /// <summary>
        /// Replaced each time a diorama is enabled; GetDisplayInstance reads its mannequin slots.
        /// </summary>
        public static SurvivorMannequinDioramaController s_survivorMannequinDioramaController = null;

        /// <summary>
        /// Set whenever a MusicController is constructed. SetOverrideMusic posts its pause events
        /// on this controller's object, so a controller must exist before the first override.
        /// </summary>
        public static MusicController s_musicController = null;
        /// <summary>
        /// True while game music is paused for mod music; during that time
        /// MusicController_LateUpdate_Hook skips the controller's own update.
        /// </summary>
        private static bool s_overrideMusic = false;
        /// <summary>
        /// Seconds left before Update ends the music override; 0 means no timed end is pending.
        /// </summary>
        private static float s_overideMusicTimer = 0;

        // Config Variables
        public static ConfigEntry<KeyCode> Config_TransformKey { get; set; }
        public static ConfigEntry<KeyCode> Config_PowerDownKey { get; set; }

        public static ConfigEntry<KeyCode> Config_UniqueSkillKey { get; set; }

        public static ConfigEntry<KeyCode> Config_TutorialToggle { get; set; }

        public static ConfigEntry<bool> Config_CharacterVoiceEnabled { get; set; }

        public static ConfigEntry<bool> Config_IndividualTransformationKeys { get; set; }
        public static ConfigEntry<bool> Config_EnableTutorial { get; set; }
        public static ConfigEntry<bool> Config_EnableMenuCharacterDisplay { get; set; }

        public static ConfigEntry<bool> Config_DisableCooldowns { get; set; }

        public static ConfigEntry<bool> Config_EnableLegacyItemIntegration { get; set; }

        public static ConfigEntry<float> Config_TransformationMasteryExpGainMult { get; set; }
        public static ConfigEntry<bool> Config_MasteryExpGainInBazaar { get; set; }
        public static ConfigEntry<bool> Config_EnableOldPassiveTransformationExpGain { get; set; }

        public static ConfigEntry<float> Config_PowerLevelGainMult { get; set; }

        public static ConfigEntry<float> Config_FlightKiDrainMult { get; set; }

        public static ConfigEntry<bool> Config_EnableZenkaiGainsOutOfCombat { get; set; }
        public static ConfigEntry<float> Config_ZenkaiMult { get; set; }

        public static ConfigEntry<bool> Config_ZenkaiAffectMoveSpeed { get; set; }

        public static ConfigEntry<bool> Config_ZenkaiOnDeath { get; set; }

        public static ConfigEntry<bool> Config_EnableScaledMasteryExpGainInMulti { get; set; }

        public static ConfigEntry<float> Config_KiRegenGainPerMasteryLevel { get; set; }
        public static ConfigEntry<float> Config_MaxKiGainPerMasteryLevel { get; set; }

        public static ConfigEntry<float> Config_TransformationKiDrainMult { get; set; }

        public static ConfigEntry<float> Config_TransformationTotalMasteryUnlockMult { get; set; }

        // Other
        public string CurrentCharacterNameSelected = "";
        /// <summary>
        /// Set from the current survivor in CharacterSelectController_RebuildLocal_Hook and cleared
        /// on entering the main menu. It decides whether loadout rebuilds take the custom path,
        /// whether loadout-change events reach the game, and whether the outro plays mod music.
        /// </summary>
        public bool IsModCharacterSelected;

        // HUD Variables

        public static PopUpTextHandler GetPopUpTextHandler()
        {
            return s_popUpTextHandler;
        }
        /// <summary>
        /// Created once in Awake and drawn from OnGUI while ShowInGameUI is true.
        /// </summary>
        private static PopUpTextHandler s_popUpTextHandler;

        // Color Codes
        public const string KI_HEX_COLOUR = "#03bcff";
        public const string DAMAGE_HEX_COLOUR = "#E5C962";
        public const string EXTRAINFO_HEX_COLOUR = "#03f4fc";
        public const string TRANSFORMATION_HEX_COLOUR = "#FF5400";
        public const string SKILL_HEX_COLOUR = "#097CFF";
        public const string WARNING_HEX_COLOUR = "#FF0000";
        public const string HEALTH_HEX_COLOUR = "#00FF00";
        public const string GENERIC_HEX_COLOUR = "#C7B96A";
        public const string EXTRAINFO2_HEX_COLOUR = "#999999";
        public const string WHITE_HEX_COLOUR = "#FFFFFF";

        // Misc
        public static bool DEBUG_MODE = false;
        /// <summary>
        /// Flipped with keypad multiply, but only when DEBUG_MODE is on.
        /// </summary>
        public static bool DEBUG_DISPLAY = false;

        // Menu
        private TrainingMenuUI m_trainingMenuUI;

        // Items
        public static CustomItemManager s_customItemManager;

        // Transformations
        public const int MAX_TRANSFORMATIONS_LIMIT = 18;

        // Skills

        // INCREASE this number by 1 when adding a new skill family, death family does not count
        public const int NumOfSkillFamilies = 6;

        // The index of the unique skill
        public const int UniqueSkillFamilyIndex = 4;

        // Debugging
        public static bool INFINITE_KI_MODE = false;
        public static bool FASTER_TRAINING = false;
        public static bool DEBUG_NO_COOLDOWN = false; // removes common cooldowns.. including cooldowns that are caused by trying to use a skill whilst there is not enough ki
        public static bool ENABLE_DOPPELGANGER = true;
        /// <summary>
        /// Added to the run seed for each debug invasion, so every F10 press seeds a different
        /// generator: with seed 1000, presses use 1000, 1001, 1002.
        /// </summary>
        private static int fakeDoppelgangerInterval = 0;

        // Projectile Registration
        public static ProjectileRegistrationManager s_projectileRegistrationManager = null;

        /// <summary>
        /// Set when a loadout rebuild has to bail out early; Update clears it and schedules one
        /// retry on the cached panel.
        /// </summary>
        private static bool s_failedLoadoutPanelControllerRebuild = false;

        // Delegates
        public static System.Action s_updateAction;
        #endregion

        #region Color Stuff
        /// <summary>
        /// Prefixes Unity's RGBA hex string with #, so Color.red gives #FF0000FF, which carries
        /// alpha unlike the six-digit colour constants above.
        /// </summary>
        public static string ColorToHex(Color color)
        {
            return "#" + ColorUtility.ToHtmlStringRGBA(color);
        }
        #endregion Color Stuff

        #region Menu UI
        public TrainingMenuUI GetTrainingMenuUI()
        {
            return m_trainingMenuUI;
        }

        /// <summary>
        /// Runs the game's OnEnable first, then keeps the enabled diorama for GetDisplayInstance.
        /// </summary>
        private void SurvivorMannequinDioramaController_OnEnable_Hook(On.RoR2.SurvivorMannequins.SurvivorMannequinDioramaController.orig_OnEnable orig, SurvivorMannequinDioramaController self)
        {
            orig(self);
            s_survivorMannequinDioramaController = self;
        }

        /// <summary>
        /// The game's Awake runs before caching, so the stored controller is already initialised
        /// when other hooks read it.
        /// </summary>
        private void Awake_CharacterSelectController_Hook(On.RoR2.UI.CharacterSelectController.orig_Awake orig, CharacterSelectController self)
        {
            orig(self);
            s_characterSelectController = self;
        }

        private void Awake_LoadoutPanelController_Hook(On.RoR2.UI.LoadoutPanelController.orig_Awake orig, LoadoutPanelController self)
        {
            orig(self);
            s_loadoutPanelController = self;
        }

        /// <summary>
        /// Copies the header index after the game's LateUpdate has updated it, so the training menu
        /// sees the tab that is shown this frame.
        /// </summary>
        private void LateUpdate_HGHeaderNavigationController_Hook(On.RoR2.UI.HGHeaderNavigationController.orig_LateUpdate orig, HGHeaderNavigationController self)
        {
            orig(self);
            m_trainingMenuUI.m_currentlySelectedHeaderIdx = self.currentHeaderIndex;
        }

        /// <summary>
        /// Builds the training menu onto the character select screen each time that screen is
        /// enabled, after the game's own OnEnable has run.
        /// </summary>
        private void CharacterSelectController_OnEnable_Hook(On.RoR2.UI.CharacterSelectController.orig_OnEnable orig, CharacterSelectController self)
        {
            orig(self);
            m_trainingMenuUI.SetupTrainingMenuUI(self);
        }

        /// <summary>
        /// Divides the reference size by the window size on each axis: a 2560x1440 window gives
        /// (0.5, 0.5), and windows smaller than 1280x720 give values above 1.
        /// </summary>
        public static Vector2 GetScreenSizeRatio()
        {
            Vector2 ratio = REFERENCE_WIDTH_HEIGHT / new Vector2(Screen.width, Screen.height);
            return ratio;
        }

        /// <summary>
        /// Same division as GetScreenSizeRatio but against the monitor's current resolution, which
        /// can differ from the window size in windowed mode.
        /// </summary>
        public static Vector2 GetResolutionSizeRatio()
        {
            Vector2 ratio = REFERENCE_WIDTH_HEIGHT / new Vector2(Screen.currentResolution.width, Screen.currentResolution.height);
            return ratio;
        }

        /// <summary>
        /// Any missing controller, slot array, out-of-range index, empty slot or missing transform
        /// yields null rather than an exception, so callers must handle null.
        /// </summary>
        public static GameObject GetDisplayInstance(int index = 0)
        {
            // get the display character
            if (s_survivorMannequinDioramaController != null)
            {
                // The slot array is a private field, so it is read by reflection; index 0 is the
                // default slot.
                SurvivorMannequinSlotController[] mannequinSlots = s_survivorMannequinDioramaController.GetFieldValue<SurvivorMannequinSlotController[]>("mannequinSlots");
                if (mannequinSlots != null && index >= 0 && index < mannequinSlots.Length)
                {
                    SurvivorMannequinSlotController display = mannequinSlots[index];
                    if (display != null)
                    {
                        // The mannequin's transform is also private; its GameObject is returned
                        // rather than the slot controller.
                        Transform mannequinTransform = display.GetFieldValue<Transform>("mannequinInstanceTransform");
                        if (mannequinTransform != null)
                        {
                            return mannequinTransform.gameObject;
                        }
                    }
                }
            }

            return null;
        }

        #endregion Menu UI

        #region Other
        /// <summary>
        /// Wraps the value as coloured text, so 250 becomes 250% Damage in the damage colour; the
        /// string is used as given, with no number formatting.
        /// </summary>
        public static string CreateDamageDescription(string numValue)
        {
            return ColorText($"{numValue}% Damage", DAMAGE_HEX_COLOUR);
        }

        /// <summary>
        /// Produces Costs 40 Ki for an input of 40, with only the Ki part coloured.
        /// </summary>
        public static string CreateKiCostDescription(string numValue)
        {
            return "Costs " + ColorText($"{numValue} Ki", KI_HEX_COLOUR); ;
        }

        /// <summary>
        /// Takes a fraction, not a percent: 0.3 becomes 30% Ki. The n0 format rounds to a whole
        /// number and adds the current culture's group separators, so 12.5 becomes 1,250% Ki in
        /// English cultures.
        /// </summary>
        public static string CreatePercentKiCostDescription(float numValue)
        {
            return "Costs " + ColorText($"{(numValue * 100):n0}% Ki", KI_HEX_COLOUR); ;
        }

        /// <summary>
        /// Builds a rich-text color tag. The hex code is inserted as given, so it needs its leading
        /// # like the constants above.
        /// </summary>
        public static string ColorText(string text, string hexcode)
        {
            return "<color=" + hexcode + ">" + text + "</color>";
        }

        /// <summary>
        /// Binds every setting to the plugin's config file; each Bind returns the stored value if
        /// one exists and the default otherwise. It must run before anything reads a Config_
        /// property, which is why Awake calls it first. Changing a section or key string makes
        /// BepInEx treat the setting as new, starting from its default.
        /// </summary>
        private void InitConfig()
        {
            // Keys
            Config_TransformKey = Config.Bind("Input", "Transform Key", KeyCode.C, "KeyCode for Transformation : Refer to https://docs.unity3d.com/ScriptReference/KeyCode.html");
            // Input keys are read each frame through their Value, so edits made while the game is
            // running apply at once.
            Config_PowerDownKey = Config.Bind("Input", "Power Down Key", KeyCode.X, "KeyCode for Powering Down : Refer to https://docs.unity3d.com/ScriptReference/KeyCode.html");
            Config_UniqueSkillKey = Config.Bind("Input", "Ultimate Skill Key", KeyCode.V, "KeyCode for Ultimate Skill : Refer to https://docs.unity3d.com/ScriptReference/KeyCode.html");
            Config_TutorialToggle = Config.Bind("Input", "Tutorial Toggle Key", KeyCode.F1, "KeyCode for toggling the tutorial : Refer to https://docs.unity3d.com/ScriptReference/KeyCode.html");

            // Balance Tweaks
            Config_TransformationMasteryExpGainMult = Config.Bind("Balance", "Transformation Mastery Experience Gain Multiplier", 1.0f, "Control how much experience is gained; The higher the value, the faster mastery experience is gained and vice-versa!");
            Config_MasteryExpGainInBazaar = Config.Bind("Balance", "Mastery Experience Gain In Bazaar", false, "Control if you can gain mastery experience in the Bazaar");
            Config_EnableOldPassiveTransformationExpGain = Config.Bind("Balance", "Enable Legacy Passive Transformation Exp Gain", false, "Enable the old passive transformation mastery experience gain over time, even outside of combat and danger.");
            Config_FlightKiDrainMult = Config.Bind("Balance", "Flight Ki Drain Multiplier", 1.0f, "Control how much Ki is drained; The lower the value, the less Ki is drained and vice-versa!");
            Config_EnableZenkaiGainsOutOfCombat = Config.Bind("Balance", "Enable Zenkai Boosts outside of combat", false, "Embrace the Zenkai cheese");
            Config_ZenkaiMult = Config.Bind("Balance", "Zenkai Multiplier", 0.1f, "Control the stat multiplier gains per Zenkai. 0.1 is +10%");
            Config_ZenkaiAffectMoveSpeed = Config.Bind("Balance", "Zenkai Affect Move Speed", true, "Control whether move speed is impacted from Zenkais");
            Config_ZenkaiOnDeath = Config.Bind("Balance", "ZenkaiOnDeath", false, "Zenkai Increases on death instead of on revive (legacy)");
            Config_EnableScaledMasteryExpGainInMulti = Config.Bind("Balance", "Enable Scaled Mastery Exp Gains In Multiplayer", true, "Enable/Disable Mastery Exp gains reduced by 20% multiplicatively per player in Multiplayer .\nEG: With 2 players, the Mastery Exp Gains are reduced by 20%. 3 players means a reduction of 36%...");
            Config_KiRegenGainPerMasteryLevel = Config.Bind("Balance", "Ki Regen Gain Per Mastery Level", 0.1f, "Control how much Ki regen is gained each time you level up a Form; The higher the value, the more Ki regen is gained and vice-versa!");
            Config_MaxKiGainPerMasteryLevel = Config.Bind("Balance", "Max Ki Gain Per Mastery Level", 20.0f, "Control how much max Ki is gained each time you level up Base Form; The higher the value, the more max Ki is gained and vice-versa!");
            Config_TransformationKiDrainMult = Config.Bind("Balance", "Transformation Ki Drain Multiplier", 1.0f, "Control how much Ki is drained whilst transformed; The higher the value, the more max Ki is drained and vice-versa!");
            Config_TransformationTotalMasteryUnlockMult = Config.Bind("Balance", "Transformation Total Mastery Unlock Multiplier", 1.0f, "Control the Total Mastery Levels required to unlock transformations; The higher the value, the more mastery levels required and vice-versa!");
            Config_DisableCooldowns = Config.Bind("Balance", "Disable Cooldowns", false, "Enable/Disable skill cooldowns!");
            // Later code reads these Balance values only through the properties, so the defaults
            // here are the game's behaviour when no config file exists.
            Config_EnableLegacyItemIntegration = Config.Bind("Balance", "Enable Legacy Item Integration", false, "Enable/Disable the old item integration for the saiyans. Cooldown reduction lowers ki costs, extra skill charges grant bonus ki, and each Purity grants +2 ki regen.");

            // Character Options
            Config_CharacterVoiceEnabled = Config.Bind("Options", "Enable Character Voice", true, "Enable/Disable character voice lines / sounds!");
            Config_EnableTutorial = Config.Bind("Options", "Enable Tutorial", true, "Enable/Disable Tutorials for my characters!");
            Config_EnableMenuCharacterDisplay = Config.Bind("Options", "Enable Menu Character Display", true, "Enable/Disable my characters appearing in the menu background!");
            Config_IndividualTransformationKeys = Config.Bind("Options", "Individual Transformation Keys", false, "In addition to the normal Transformation Key, Allows you to use 1-9 to transform!");

            // Cosmetic
            Config_PowerLevelGainMult = Config.Bind("Cosmetic", "Power Level Gain Multiplier", 1.0f, "Control how much power level is gained; The higher the value, the more power level is gained and vice-versa!");
        }
        #endregion

        #region Utilities
        /// <summary>
        /// GotoNext with MoveType.After leaves the cursor after the last matched instruction, and
        /// stepping back one puts it just before that instruction. For a pattern ldarg.0 then call
        /// Foo, code emitted through the returned cursor runs after ldarg.0 and right before call
        /// Foo. GotoNext throws when the pattern is not found, so a changed target method fails at
        /// hook time.
        /// </summary>
        public static ILCursor CreateILHook(ILContext il, params Func<Mono.Cecil.Cil.Instruction, bool>[] predicates)
        {
            ILCursor c = new ILCursor(il);
            c.GotoNext(MoveType.After, predicates);
            c.Index = c.Index - 1;

            return c;
        }

        /// <summary>
        /// All three log helpers write nothing unless DEBUG_MODE is true; only the string building
        /// at the call site still runs.
        /// </summary>
        public static void DebugLog(string msg)
        {
            if (DEBUG_MODE)
            {
                Debug.Log(msg);
            }
        }

        public static void DebugWarning(string msg)
        {
            if (DEBUG_MODE)
            {
                Debug.LogWarning(msg);
            }
        }

        public static void DebugError(string msg)
        {
            if (DEBUG_MODE)
            {
                Debug.LogError(msg);
            }
        }

        /// <summary>
        /// Sends the text as the message's base token in a chat broadcast to all players.
        /// </summary>
        public static void SendChatMessageToAll(string messageText)
        {
            var messageBase = new Chat.SimpleChatMessage() { baseToken = messageText };
            Chat.SendBroadcastChat(messageBase);
        }

        /// <summary>
        /// Compares the active scene's name exactly, with case.
        /// </summary>
        public static bool IsInStage(string stageName)
        {
            return SceneManager.GetActiveScene().name == stageName;
        }

        /// <summary>
        /// Removes every occurrence of NS_, not only a leading one: NS_ZenbeVex becomes ZenbeVex.
        /// </summary>
        public static string GetAssemblyNameFromNamespace(string namespaceName)
        {
            // Replace NS_ only
            return namespaceName.Replace("NS_", "");
        }

        /// <summary>
        /// Tries each loaded assembly's name in turn and returns the first hit in load order. For
        /// each name, FindTypeInAssembly rescans the full assembly list.
        /// </summary>
        public static Type FindTypeInAllAssemblies(string typeName)
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();

            foreach (var assembly in assemblies)
            {
                // assemblyName only applies to top level namespace => NS_AncientWisp
                var assemblyName = assembly.GetName().Name;
                Type foundType = FindTypeInAssembly(typeName, assemblyName);
                if (foundType != null)
                {
                    return foundType;
                }
            }

            return null;
        }

        /// <summary>
        /// Matches the assembly name and then the type's short name, both ignoring case. Namespaces
        /// play no part, so the first type with that name wins.
        /// </summary>
        public static Type FindTypeInAssembly(string typeName, string assemblyName)
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();

            foreach (var assembly in assemblies)
            {
                if (assembly == null)
                {
                    continue;
                }

                // assemblyName only applies to top level namespace => NS_AncientWisp
                if (!assembly.GetName().Name.Equals(assemblyName, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // When GetTypes throws, for example because some of an assembly's types cannot
                // load, that assembly is skipped and the search goes on.
                Type[] types = null;
                try
                {
                    types = assembly.GetTypes();
                }
                catch
                {
                    types = null;
                }

                if (types == null)
                {
                    continue;
                }

                foreach (var type in types)
                {
                    if (type.Name.Equals(typeName, StringComparison.OrdinalIgnoreCase))
                    {
                        return type;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Produces output only in DEBUG_MODE because it goes through DebugWarning; it prints each
        /// item's localized name and its token.
        /// </summary>
        public static void WriteOutAllItems()
        {
            foreach (ItemIndex item in ItemCatalog.allItems)
            {
                DebugWarning("item : " + Language.GetString(ItemCatalog.GetItemDef(item).nameToken) + " : " + ItemCatalog.GetItemDef(item).nameToken);
            }
        }

        public static void WriteOutAllLoadedPlugins()
        {
            DebugWarning("==Loaded Plugins==");
            foreach (BepInEx.PluginInfo currentPluginInfo in BepInEx.Bootstrap.Chainloader.PluginInfos.Values)
            {
                DebugWarning("pluginInfo: Name = " + currentPluginInfo.Metadata.Name + " | GUID = " + currentPluginInfo.Metadata.GUID);
            }
        }

        /// <summary>
        /// Looks the GUID up among the plugins the BepInEx chainloader has loaded, ignoring case.
        /// Null means not loaded, which IsPluginLoaded relies on.
        /// </summary>
        public static string GetPluginName(string pluginGUID)
        {
            foreach (BepInEx.PluginInfo currentPluginInfo in BepInEx.Bootstrap.Chainloader.PluginInfos.Values)
            {
                if (currentPluginInfo.Metadata.GUID.Equals(pluginGUID, StringComparison.OrdinalIgnoreCase))
                {
                    return currentPluginInfo.Metadata.Name;
                }
            }

            return null;
        }

        public static bool IsPluginLoaded(string pluginGUID)
        {
            return GetPluginName(pluginGUID) != null;
        }

        // Does nothing if the entity state is already registered
        public static void RegisterEntityStateUnique<T>() where T : EntityStates.EntityState
        {
            // ContentAddition reports through the out value whether a new entry was added, so the
            // log line appears only for a first registration.
            bool newEntryCreated = false;
            ContentAddition.AddEntityState<T>(out newEntryCreated);
            if (newEntryCreated)
                DebugLog("RegisterEntityStateUnique() : " + typeof(T).ToString() + " Registered!");
        }

        /// <summary>
        /// Tests the current transform's direct children by name first (Find also accepts a
        /// slash-separated path), and only then recurses depth-first into each child in order. For
        /// a root whose child A has a deep match and whose child B is itself named the target, B is
        /// returned, because direct children are tested before any descent.
        /// </summary>
        public static Transform FindTransformRecursive([NotNull] Transform startingTransform, string targetName)
        {
            Transform targetTransform = null;

            if (startingTransform != null)
            {
                targetTransform = startingTransform.Find(targetName);
                if (targetTransform == null && startingTransform.childCount > 0)
                {
                    for (int i = 0; i < startingTransform.childCount; i++)
                    {
                        Transform currentChild = startingTransform.GetChild(i);
                        if (currentChild != null)
                        {
                            targetTransform = FindTransformRecursive(currentChild, targetName);
                            if (targetTransform != null)
                            {
                                break;
                            }
                        }

                    }
                }
            }

            return targetTransform;
        }

        /// <summary>
        /// Appends in post-order: a transform's descendants go in before it, so the starting
        /// transform is last. A root with child A (which has child A1) and child B gives A1, A, B,
        /// root. The list is appended to and never cleared.
        /// </summary>
        public static void ListAllTransformsRecursive([NotNull] Transform startingTransform, ref List<Transform> childTransforms)
        {
            DebugLog("ListAllTransformsRecursive(); startingTransform = " + startingTransform.name);
            if( startingTransform != null)
            {
                for(int i=0;i<startingTransform.childCount;i++)
                {
                    Transform currentChild = startingTransform.GetChild(i);
                    if (currentChild != null)
                    {
                        ListAllTransformsRecursive(currentChild, ref childTransforms);
                    }
                }
            }

            childTransforms.Add(startingTransform);
        }

        /// <summary>
        /// Builds a wave from amplitude, frequency and cycle offset and lets the game create the
        /// emitter at the position. The returned emitter is scheduled for destruction one second
        /// after the shake duration.
        /// </summary>
        public static ShakeEmitter CreateCameraShake(Vector3 shakePos,
            float shakeDuration,
            float shakeRadius = 100,
            float shakeAmplitude =1.0f,
            float shakeFrequency = 180.0f,
            float shakeCycleOffset = 0.0f,
            bool shakeDecayAmplitude = false)
        {
            var waveStruct = new Wave
            {
                amplitude = shakeAmplitude,
                frequency = shakeFrequency,
                cycleOffset = shakeCycleOffset,
            };

            var shake = ShakeEmitter.CreateSimpleShakeEmitter(shakePos, waveStruct, shakeDuration, shakeRadius, shakeDecayAmplitude);
            UnityEngine.GameObject.Destroy(shake, shakeDuration + 1);

            return shake;
        }

        // Checking if given Vector3 point is rotated, rotates the point along the pivot with the rotation amount
        public static Vector3 RotateAroundPoint(Vector3 point, Vector3 pivot, Quaternion angle)
        {
            // Moves the point into pivot-relative space, rotates it and moves it back: point
            // (2,0,0) turned 90 degrees about Y around pivot (1,0,0) gives (1,0,-1).
            return angle * (point - pivot) + pivot;
        }

        // https://docs.unity3d.com/ScriptReference/Animator.CrossFadeInFixedTime.html
        public static void AnimatorPlayAnimation(Animator animator, string animName, float transitionTime = 0f, int layerIdx = 0)
        {
            // A transition of exactly 0 restarts the state at normalized time 0 at once, and any
            // other value cross-fades over that many seconds. A null animator only logs, and only
            // in debug mode.
            if (animator != null)
            {
                if (transitionTime == 0.0f)
                {
                    animator.Play(animName, layerIdx, 0);
                }
                else
                {
                    animator.CrossFadeInFixedTime(animName, transitionTime, layerIdx);
                }
            }
            else
            {
                MainPlugin.DebugLog("AnimatorPlayAnimation(); animator is NULL");
            }
        }

        /// <summary>
        /// The argument is a 0 to 1 fraction of the screen: 0.25 on a 1920-wide screen gives 480
        /// pixels.
        /// </summary>
        public static float GetScreenSizeScaledX(float valuePercent)
        {
            return Screen.width * valuePercent;
        }
        public static float GetScreenSizeScaledY(float valuePercent)
        {
            return Screen.height * valuePercent;
        }
        /// <summary>
        /// Scales each axis separately, so (0.5, 0.5) on 1920x1080 gives (960, 540).
        /// </summary>
        public static Vector2 GetScreenSizeScaled(Vector2 value)
        {
            return new Vector2(GetScreenSizeScaledX(value.x), GetScreenSizeScaledY(value.y));
        }

        // Spawns the effect at a given position and rotation, optionally destroying it after a duration
        public static GameObject SpawnFX(GameObject fx, Vector3 pos, Quaternion rotation, float duration = -1.0f)
        {
            // A duration of -1 keeps the instance alive; any other value, including 0, schedules
            // its destruction. A null prefab returns null and spawns nothing.
            GameObject fxGO = null;
            if (fx != null)
            {
                fxGO = UnityEngine.Object.Instantiate(fx, pos, rotation);
                if (duration != -1.0f)
                {
                    UnityEngine.Object.Destroy(fxGO, duration);
                }
            }

            return fxGO;
        }

        // Stop the particle system by disabling them instead of destroying them
        public static void StopFX(GameObject fxGO)
        {
            // Stops emission on every active ParticleSystem on the object and its children.
            // Particles already emitted play out and the object stays alive, so the caller still
            // owns its destruction.
            if( fxGO == null)
            {
                return;
            }

            ParticleSystem[] particles = fxGO.GetComponentsInChildren<ParticleSystem>();
            foreach( ParticleSystem particle in particles )
            {
                particle.Stop();
            }
        }
        #endregion Utilities

        #region Sound Functions
        /// <summary>
        /// Checks the voice setting first; when voice is off, nothing is posted and 0 is returned,
        /// the same value PlaySoundEvent gives for a failed roll.
        /// </summary>
        public static uint PlayVoiceSoundEvent(GameObject source, uint soundID, int odds = 100)
        {
            if( Config_CharacterVoiceEnabled.Value == true)
            {
                return PlaySoundEvent(source, soundID, odds);
            }

            return 0;
        }

        /// <summary>
        /// odds is a percent chance. Random.Range(0, 100) yields 0 to 99, so odds 30 plays on 30 of
        /// the 100 outcomes, 0 never plays, and 100 or more always plays. The result is the Wwise
        /// playing ID, or 0 when nothing played, which StopSoundEvent treats as nothing to stop.
        /// </summary>
        public static uint PlaySoundEvent(GameObject source, uint soundID, int odds = 100) 
        {
            if( odds == 100 || UnityEngine.Random.Range(0, 100) < odds)
            {
                return PlaySoundEventInternal(source, soundID);
            }

            return 0;
        }

        private static uint PlaySoundEventInternal(GameObject source, uint soundID)
        {
            return AkSoundEngine.PostEvent(soundID, source);
        }

        /// <summary>
        /// Stops the event only for a nonzero ID and then zeroes the caller's variable, so a second
        /// call on the same field does nothing.
        /// </summary>
        public static void StopSoundEvent(ref uint soundEventID)
        {
            if (soundEventID != 0)
                AkSoundEngine.StopPlayingID(soundEventID);
            soundEventID = 0;
        }
        #endregion

        #region Hooks
        /// <summary>
        /// Fires the stage-start listeners before orig is called, so they run before any of the
        /// stage's Start coroutine.
        /// </summary>
        private System.Collections.IEnumerator Stage_Start_Hook(On.RoR2.Stage.orig_Start orig, Stage self)
        {
            s_delegate_OnStageStarted?.Invoke();

            return orig(self);
        }

        public delegate void VoidDelegate();

        /// <summary>
        /// Listeners are added with +=; SetupHooks subscribes the duo skill handler here.
        /// </summary>
        public static VoidDelegate s_delegate_OnStageStarted;

        public static VoidDelegate s_delegate_ResetStaticCharacterValues;
        /// <summary>
        /// Resets the built-in handlers first and then lets subscribed listeners reset their own
        /// static state.
        /// </summary>
        public static void ResetStaticCharacterValues()
        {
            KiHandler.ResetBonusKiRegen();
            PowerLevelHandler.ResetStaticData();
            DoppelgangerHandler.ResetDoppelgangerIntervalCount();

            s_delegate_ResetStaticCharacterValues?.Invoke();
        }

        /// <summary>
        /// A fresh press always tries the skill, while a held key retries only for skills that do
        /// not demand a new press. Returns whether ExecuteIfReady fired, and false for a missing
        /// skill.
        /// </summary>
        public static bool MainStatePerformInput_HandleSkill(GenericSkill skillSlot, bool isDown, bool justPressed)
        {
            bool isInputHandled = false;
            if (!skillSlot)
            {
                return false;
            }
            if (justPressed || isDown && !skillSlot.mustKeyPress)
            {
                isInputHandled = skillSlot.ExecuteIfReady();
            }

            return isInputHandled;
        }

        /// <summary>
        /// Routes skill input for the main state. Server-side doppelgangers and non-authority
        /// copies fire nothing and return false. The ult key is read straight from the local
        /// keyboard, not from the input bank. When the ult fires, the four regular slots are
        /// skipped for that frame; otherwise each allowed slot is tried.
        /// </summary>
        public static bool MainStatePerformInputs_Hack(InputBankTest inputBank, SkillLocator skillLocator, EntityStateMachine entityStateMachine, bool isAuthority
            , bool allowSkill1 = true, bool allowSkill2 = true, bool allowSkill3 = true, bool allowSkill4 = true, bool allowUltSkill = true)
        {
            bool isInputHandled = false;

            DoppelgangerHandler doppelgangerHandler = entityStateMachine.GetComponent<DoppelgangerHandler>();
            if (doppelgangerHandler != null)
            {
                if (doppelgangerHandler.IsServerDoppelganger())
                {
                    return false;
                }
            }

            // Not execute skills intended for other people
            if (isAuthority)
            {
                if (skillLocator != null)
                {
                    if (allowUltSkill)
                    {
                        // I use the unique skill input to also handle duo skill requests, this does mean we don't proc holdskills
                        TransformationHandler transformationHandler = inputBank.GetComponent<TransformationHandler>();
                        // The mod data is used only by the unique-skill lookup below, where
                        // UniqueSkillFamilyIndex picks which of its skill family names the locator
                        // searches for.
                        CharacterModData characterModData = CharacterModDataManager.GetCharacterNameData(inputBank.GetComponent<CachedCharacterName>().m_cachedValue);
                        if (transformationHandler != null)
                        {
                            bool isHoldUltSkillKey = Input.GetKey(MainPlugin.Config_UniqueSkillKey.Value);
                            bool isUltSkillKeyPressed = Input.GetKeyDown(MainPlugin.Config_UniqueSkillKey.Value);

                            // A usable unique skill takes the key; otherwise the same key may
                            // start a duo skill.
                            if (transformationHandler.CanUseUniqueTransformationSkill())
                            {
                                GenericSkill uniqueTransformationSkill = skillLocator.FindSkillByFamilyName(characterModData.GetCharacterSkillFamilyName(UniqueSkillFamilyIndex));

                                isInputHandled = isInputHandled || MainStatePerformInput_HandleSkill(uniqueTransformationSkill, isHoldUltSkillKey, isUltSkillKeyPressed);
                            }
                            else
                            {
                                // Doppelganger wants a duo skill :D
                                DuoSkillHandler doppelDuoSkillHandler = entityStateMachine.GetComponent<DuoSkillHandler>();
                                if (doppelDuoSkillHandler != null)
                                {
                                    // A duo skill needs a fresh press, not a held key, and
                                    // starting one does not mark the input as handled, so regular
                                    // skills can still fire that frame.
                                    if (isUltSkillKeyPressed && doppelDuoSkillHandler.CanAttemptDuoSkill())
                                    {
                                        doppelDuoSkillHandler.AttemptDuoSkill();
                                    }
                                }
                            }
                        }
                    }

                    // Each result is combined with |=, so several allowed slots can fire in one
                    // frame: primary and special pressed together both execute.
                    if (!isInputHandled)
                    {
                        if (allowSkill1)
                        {
                            isInputHandled |= MainStatePerformInput_HandleSkill(skillLocator.primary, inputBank.skill1.down, inputBank.skill1.justPressed);
                        }
                        if (allowSkill2)
                        {
                            isInputHandled |= MainStatePerformInput_HandleSkill(skillLocator.secondary, inputBank.skill2.down, inputBank.skill2.justPressed);
                        }
                        if (allowSkill3)
                        {
                            isInputHandled |= MainStatePerformInput_HandleSkill(skillLocator.utility, inputBank.skill3.down, inputBank.skill3.justPressed);
                        }
                        if (allowSkill4)
                        {
                            isInputHandled |= MainStatePerformInput_HandleSkill(skillLocator.special, inputBank.skill4.down, inputBank.skill4.justPressed);
                        }
                    }
                }

                // temp fix for clients always sprinting
                if (entityStateMachine != null && entityStateMachine.state.GetType() == typeof(CharacterMainState))
                {
                    // The exact type check leaves out subclasses of CharacterMainState. The flags
                    // are private, so they are cleared by reflection, which drops this frame's
                    // jump and sprint requests.
                    EntityStates.GenericCharacterMain asGCM = (entityStateMachine.state as EntityStates.GenericCharacterMain);
                    if (asGCM != null)
                    {
                        // note : if these still break, an easy to get around this is to override these variables from the character state at the end of the frame with a coroutine
                        asGCM.SetFieldValue("jumpInputReceived", false);
                        asGCM.SetFieldValue("sprintInputReceived", false);
                    }
                }
            }

            return isInputHandled;
        }
        #endregion Hooks

        #region Plugin Functions
        /// <summary>
        /// Order matters: the instance and config come first because later setup and hooks read
        /// them. The managers are added as components on the plugin's own object, so they are
        /// destroyed with it. Hooks are installed before the master prefab and the UI are prepared.
        /// </summary>
        void Awake()
        {
            s_instance = this;

            InitConfig();

            s_popUpTextHandler = new PopUpTextHandler();

            BaseAssets.PopulateAssets();

            TransformationBank.InitBank();

            m_trainingMenuUI = new TrainingMenuUI();

            // Skins
            CharacterSkinCatalog.EnsureLanguageHook();

            // Projectiles
            s_projectileRegistrationManager = base.gameObject.AddComponent<ProjectileRegistrationManager>();

            // Custom Item
            s_customItemManager = base.gameObject.AddComponent<CustomItemManager>();

            SetupHooks();

            AddCustomDataHandlerToPlayerMaster();

            UIManager.Get().Init();

            if (DEBUG_MODE)
            {
                // In debug mode, the client-connect handler is replaced by an empty lambda that
                // never calls orig, so the game's own connect handling does not run.
                On.RoR2.Networking.NetworkManagerSystem.OnClientConnect += (orig, self, conn) => { };
            }
        }

        /// <summary>
        /// Changes the loaded master prefab itself, so every master later spawned from it carries
        /// the components. The null checks keep repeat calls from adding duplicates, and if the
        /// prefab fails to load nothing is added.
        /// </summary>
        void AddCustomDataHandlerToPlayerMaster()
        {
            // Add CustomDataHandler to Commando as it's derived from PlayerCharacterMaster hopefully..?
            GameObject playerPrefab = LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterMasters/CommandoMaster");
            if (playerPrefab == null)
            {
                return;
            }

            if (playerPrefab.GetComponent<CustomDataHandler>() == null)
            {
                playerPrefab.AddComponent<CustomDataHandler>();
            }

            if (playerPrefab.GetComponent<BonusStatHandler>() == null)
            {
                playerPrefab.AddComponent<BonusStatHandler>();
            }
        }

        /// <summary>
        /// Installs On hooks that wrap game methods; each handler decides whether orig runs and
        /// whether its own work comes before or after it.
        /// </summary>
        void SetupHooks()
        {
            // game hooks
            On.RoR2.UI.CharacterSelectController.OnEnable += CharacterSelectController_OnEnable_Hook;
            On.RoR2.UI.HGHeaderNavigationController.LateUpdate += LateUpdate_HGHeaderNavigationController_Hook;

            // Setup for menu display
            On.RoR2.UI.CharacterSelectController.Awake += Awake_CharacterSelectController_Hook;
            On.RoR2.UI.LoadoutPanelController.Awake += Awake_LoadoutPanelController_Hook;
            On.RoR2.SurvivorMannequins.SurvivorMannequinDioramaController.OnEnable += SurvivorMannequinDioramaController_OnEnable_Hook;

            On.RoR2.Stage.Start += Stage_Start_Hook;
            On.RoR2.TeamManager.SetTeamExperience += TeamManager_SetTeamExperience_Hook;
            On.RoR2.Artifacts.DoppelgangerInvasionManager.PerformInvasion += DoppelgangerInvasionManager_PerformInvasion_Hook;

            On.RoR2.DeathRewards.OnKilledServer += DeathRewards_OnKilledServer_Hook;
            On.RoR2.GlobalEventManager.OnHitEnemy += GlobalEventManager_OnHitEnemy_Hook;

            On.RoR2.UI.CharacterSelectController.RebuildLocal += CharacterSelectController_RebuildLocal_Hook;

            On.RoR2.UI.LoadoutPanelController.Rebuild += LoadoutPanelController_Rebuild_Hook;

            On.RoR2.ModelSkinController.Start += ModelSkinController_Start_Hook;

            On.RoR2.UI.MainMenu.BaseMainMenuScreen.OnEnter += BaseMainMenuScreen_OnEnter_Hook;

            // Music Control
            On.RoR2.MusicController.ctor += MusicController_ctor_Hook;
            On.RoR2.MusicController.LateUpdate += MusicController_LateUpdate_Hook;
            On.RoR2.Networking.NetworkManagerSystem.OnClientSceneChanged += NetworkManagerSystem_OnClientSceneChanged_Hook;

            On.RoR2.MusicController.LateUpdate += MusicController_LateUpdate_Hook;

            // AI Hooks
            On.RoR2.CharacterAI.BaseAI.EvaluateSingleSkillDriver_AISkillDriver_SkillDriverEvaluationContext += BaseAI_EvaluateSingleSkillDriver_Hook;

            // Skill Hooks
            On.RoR2.SkillLocator.ApplyAmmoPack += SkillLocator_ApplyAmmoPack_Hook;

            // Passive Skills
            s_delegate_OnStageStarted += DuoSkillHandler.OnStageStarted_Hook;
            PowerLevelHandler.s_onProcessExpGain_Delegate += ZenkaiHandler.OnProcessExpGain_Hook;

            On.RoR2.UI.CharacterSelectController.OnLoadoutChangedGlobal += CharacterSelectController_OnLoadoutChangedGlobal;
        }

        /// <summary>
        /// Passes the event through only for base-game survivors; for mod characters orig does not
        /// run at all.
        /// </summary>
        private void CharacterSelectController_OnLoadoutChangedGlobal(On.RoR2.UI.CharacterSelectController.orig_OnLoadoutChangedGlobal orig, CharacterSelectController self, UserProfile userProfile)
        {
            DebugWarning("CharacterSelectController_OnLoadoutChangedGlobal");

            // Mod characters are not supported as it will revert our changes, due to a bug introduced.
            if (IsModCharacterSelected)
            {
                DebugWarning("CharacterSelectController_OnLoadoutChangedGlobal: Skipping for mod character due to bug");
                return;
            }

            orig(self, userProfile);
        }

        /// <summary>
        /// Counts as a minion only when an ownership group exists and that group is marked as a
        /// minion group; characterMaster itself must not be null.
        /// </summary>
        public static bool IsMinion(RoR2.CharacterMaster characterMaster)
        {
            if (characterMaster.minionOwnership != null && characterMaster.minionOwnership.group != null && characterMaster.minionOwnership.group.isMinion)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Prepares a prefab to be used as a registered effect. A NetworkIdentity and an
        /// EffectComponent are added only if missing, while the two transform flags are written on
        /// every call. Duration -1 leaves any existing DestroyOnTimer alone; any other value adds
        /// or updates one so the spawned effect removes itself after that many seconds.
        /// </summary>
        public static void RegisterEffectPrefab(in UnityEngine.GameObject effectPrefab, bool parentToReferencedTransform, bool positionAtReferencedTransform, float duration = -1)
        {
            // Required for most effects!
            if (effectPrefab.GetComponent<UnityEngine.Networking.NetworkIdentity>() == null)
            {
                effectPrefab.AddComponent<UnityEngine.Networking.NetworkIdentity>();
            }

            // Required for effect registration!
            EffectComponent effectComponent = effectPrefab.GetComponent<EffectComponent>();
            if (effectComponent == null)
            {
                effectComponent = effectPrefab.AddComponent<EffectComponent>();
            }
            effectComponent.parentToReferencedTransform = parentToReferencedTransform;
            effectComponent.positionAtReferencedTransform = positionAtReferencedTransform;

            if (duration != -1)
            {
                DestroyOnTimer timer = effectPrefab.GetComponent<DestroyOnTimer>();
                if (timer == null)
                {
                    timer = effectPrefab.AddComponent<DestroyOnTimer>();
                }
                timer.duration = duration;
            }

            EffectDef effectDef = new EffectDef(effectPrefab);
            ContentAddition.AddEffect(effectPrefab);
        }

        /// <summary>
        /// Only drivers of the mod's skill driver subclass get the ki check, and such a driver
        /// assumes the body has a KiHandler. The body's ki fraction must lie within the driver's
        /// min and max. With min 0.5 and max 1, a body at 40 of 100 ki gives 0.4 and the driver is
        /// rejected, while 50 of 100 passes. All other drivers go to orig unchanged.
        /// </summary>
        private BaseAI.SkillDriverEvaluation? BaseAI_EvaluateSingleSkillDriver_Hook(On.RoR2.CharacterAI.BaseAI.orig_EvaluateSingleSkillDriver_AISkillDriver_SkillDriverEvaluationContext orig, BaseAI self, AISkillDriver aiSkillDriver, BaseAI.SkillDriverEvaluationContext evaluationContext)
        {
            ModAISkillDriver modAISkillDriver = aiSkillDriver as ModAISkillDriver;
            if (modAISkillDriver != null)
            {
                KiHandler kiHandler = self.body.GetComponent<KiHandler>();
                float kiFraction = kiHandler.GetCurrentKiRatio();

                if (kiFraction < modAISkillDriver.minUserKiFraction || kiFraction > modAISkillDriver.maxUserKiFraction)
                {
                    return null; // which cases orig to not run
                }
            }

            // The skill driver conditions apply by default
            return orig(self, aiSkillDriver, evaluationContext);
        }

        /// <summary>
        /// After the scene change, entering the outro with a mod character selected plays the mod's
        /// outro track from the plugin object. It also pauses the game's music for 38 seconds,
        /// after which Update lifts the pause.
        /// </summary>
        private void NetworkManagerSystem_OnClientSceneChanged_Hook(On.RoR2.Networking.NetworkManagerSystem.orig_OnClientSceneChanged orig, RoR2.Networking.NetworkManagerSystem self, NetworkConnection conn)
        {
            orig(self, conn);

            // All outro music ret
            if (System.IO.Path.GetFileNameWithoutExtension(NetworkManager.networkSceneName) == "outro" && IsModCharacterSelected && CharacterModDataManager.HasCharacterNameData(MainPlugin.GetMainPlugin().CurrentCharacterNameSelected))
            {
                PlaySoundEvent(this.gameObject, BaseSounds.outro_music);
                SetOverrideMusic(true, 38.0f);
            }
        }

        /// <summary>
        /// While music is overridden, the controller's update is skipped, but its intensity job
        /// handle is still completed, so the job is waited on every frame.
        /// </summary>
        private void MusicController_LateUpdate_Hook(On.RoR2.MusicController.orig_LateUpdate orig, MusicController self)
        {
            if (!s_overrideMusic)
            {
                orig(self);
            }
            else
            {
                var calculateIntensityJobHandle = self.GetFieldValue<Unity.Jobs.JobHandle>("calculateIntensityJobHandle");
                calculateIntensityJobHandle.Complete();
            }
        }

        private void MusicController_ctor_Hook(On.RoR2.MusicController.orig_ctor orig, MusicController self)
        {
            orig(self);

            s_musicController = self;
        }

        /// <summary>
        /// Acts only when the value actually changes, so repeat calls do nothing and a second call
        /// to turn it on does not extend the timer. Turning on pauses game music through Wwise
        /// events and marks the controller paused. A duration of 0 leaves the pause in place until
        /// SetOverrideMusic(false) is called.
        /// </summary>
        public static void SetOverrideMusic(bool val, float duration = 0.0f)
        {
            if (s_overrideMusic != val)
            {
                s_overrideMusic = val;

                // Pause and Unpause music
                AkSoundEngine.PostEvent((s_overrideMusic  ? "Pause_Music" : "Unpause_Music"), MainPlugin.s_musicController.gameObject);
                // wasPaused is a private field, so it is set by reflection to match the pause just
                // posted.
                MainPlugin.s_musicController.SetFieldValue("wasPaused", s_overrideMusic);

                if (s_overrideMusic)
                {
                    s_overideMusicTimer = duration;
                }
            }

        }
        /// <summary>
        /// Runs after the game's rebuild so the current survivor is settled. A null survivor keeps
        /// IsModCharacterSelected and the selected name from the previous survivor. The training
        /// menu is told about the selection in every case.
        /// </summary>
        private void CharacterSelectController_RebuildLocal_Hook(On.RoR2.UI.CharacterSelectController.orig_RebuildLocal orig, CharacterSelectController self, bool deselectButtons)
        {
            orig(self, deselectButtons);

            DebugWarning("CharacterSelectController_RebuildLocal_Hook: shouldRebuild=" + self.GetFieldValue<bool>("shouldRebuild"));

            // set default transformations when loading the character
            SurvivorDef survivorDef = self.GetFieldValue<SurvivorDef>("currentSurvivorDef");
            if (survivorDef)
            {
                //base ones don't override
                IsModCharacterSelected = CharacterModDataManager.HasCharacterNameData(survivorDef.cachedName);
                if (IsModCharacterSelected)
                {
                    // Default transformation indexes are set up only for characters that have mod
                    // data.
                    TransformationBank.SetupDefaultRuntimeTransformationIndexes(survivorDef.cachedName);
                }

                CurrentCharacterNameSelected = survivorDef.cachedName;
            }

            MainPlugin.GetMainPlugin().GetTrainingMenuUI().OnCharacterSelected();
        }

        /// <summary>
        /// The animator is filled in before either early exit, so even skipped controllers get one.
        /// Body skin proxies and display-model swaps return without calling orig, so the game's
        /// Start never applies a skin to them.
        /// </summary>
        private void ModelSkinController_Start_Hook(On.RoR2.ModelSkinController.orig_Start orig, ModelSkinController self)
        {   
            AssignSkinControllerAnimator(self);

            // Ignore body skin changes
            if(self.GetComponent<BodySkinCatalogProxy>() != null)
            {
                return;
            }

            // Ignore Display Model Swaps
            CharacterModelSwapBase modelSwap = self.GetComponentInParent<CharacterModelSwapBase>();
            if (modelSwap != null && modelSwap.m_isDisplayModel == true)
            {
                return;
            }

            orig(self);
        }

        /// <summary>
        /// Leaves an animator that is already set alone. Otherwise it searches children, including
        /// inactive ones, and then falls back to the model animator of a CharacterDirection above
        /// it; if neither exists, the field stays null.
        /// </summary>
        private static void AssignSkinControllerAnimator(ModelSkinController self)
        {
            if (self.GetFieldValue<Animator>("animator") != null)
                return;

            var animator = self.gameObject.GetComponentInChildren<Animator>(true);
            if (!animator)
            {
                var characterDirection = self.gameObject.GetComponentInParent<CharacterDirection>();
                if (characterDirection)
                    animator = characterDirection.modelAnimator;
            }
            if (animator)
                self.SetFieldValue("animator", animator);
        }

        /// <summary>
        /// Rebuilds only once the select screen is awake and has a current survivor; otherwise it
        /// sets the retry flag, and Update invokes Rebuild again. Mod characters get the custom
        /// rows and everyone else gets the game's rebuild.
        /// </summary>
        private void LoadoutPanelController_Rebuild_Hook(On.RoR2.UI.LoadoutPanelController.orig_Rebuild orig, LoadoutPanelController self)
        {
            if (s_characterSelectController == null)
            {
                DebugWarning("LoadoutPanelController_Rebuild_Hook character select controller not awake yet");
                s_failedLoadoutPanelControllerRebuild = true;
                return;
            }

            SurvivorDef def = s_characterSelectController.GetFieldValue<RoR2.SurvivorDef>("currentSurvivorDef");
            if (def == null)
            {
                DebugWarning("LoadoutPanelController_Rebuild_Hook survivorDef is null");
                s_failedLoadoutPanelControllerRebuild = true;
                return;
            }


            if ( IsModCharacterSelected)
            {
                LoadoutPanelController_Rebuild_Custom(self);
            }
            else
            {
                orig(self);
            }
        }

        /// <summary>
        /// Recreates the rows by reflection on the private Row type and rows list. It builds one
        /// row for each of the first four GenericSkill components on the body prefab, then a skin
        /// row if the body has skins. Exactly four skill rows are built, so the prefab needs at
        /// least four and any later skill families get no loadout row.
        /// </summary>
        private void LoadoutPanelController_Rebuild_Custom(LoadoutPanelController self)
        {
            DebugLog("LoadoutPanelController_Rebuild_Custom() Called!");

            self.InvokeMethod("DestroyRows");
            var currentDisplayData = self.GetFieldValue<LoadoutPanelController.DisplayData>("currentDisplayData");
            var rowType = typeof(LoadoutPanelController).GetNestedTypeCached("Row");
            var rows = self.GetType().GetField("rows",
                                                           System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(self);
            var bodyPrefabBodyComponent = BodyCatalog.GetBodyPrefabBodyComponent(currentDisplayData.bodyIndex);
            if (bodyPrefabBodyComponent)
            {
                var components = GetComponentsCache<GenericSkill>.GetGameObjectComponents(bodyPrefabBodyComponent.gameObject);
                int i = 0;
                for (int skillSlotCount = 4; i < skillSlotCount; i++)
                {
                    var skillRow = rowType.GetMethod("FromSkillSlot", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public).Invoke("FromSkillSlot", new object[] { self, currentDisplayData.bodyIndex, i, components[i] });

                    (rows as System.Collections.IList).Add(skillRow);
                }

                // Skin icons are assigned before the skin row is built, so the new row picks them
                // up.
                CharacterSkinCatalog.AssignIcons();

                var bodySkinDefs = SkinCatalog.GetBodySkinDefs(currentDisplayData.bodyIndex);
                if (bodySkinDefs != null && bodySkinDefs.Length != 0)
                {
                    var method = rowType.GetMethod("FromSkin", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
                    (rows as System.Collections.IList).Add(method.Invoke(null, new object[] { self, currentDisplayData.bodyIndex }));
                }
            }
        }

        /// <summary>
        /// After normal hit processing, forwards the raw damage and the victim's displayed max
        /// health to the attacker's NetworkHandler. Attackers without a handler, victims without a
        /// body and immune victims are ignored.
        /// </summary>
        private void GlobalEventManager_OnHitEnemy_Hook(On.RoR2.GlobalEventManager.orig_OnHitEnemy orig, GlobalEventManager self, DamageInfo damageInfo, GameObject victim)
        {
            orig(self, damageInfo, victim);

            if (damageInfo.attacker != null && victim != null)
            {
                NetworkHandler localHandler = damageInfo.attacker.GetComponent<NetworkHandler>();
                if (localHandler != null)
                {
                    var victimBody = victim.GetComponent<CharacterBody>();
                    if (victimBody != null && !victimBody.HasBuff(RoR2Content.Buffs.Immune))
                    {
                        localHandler.OnDamagedNetworked(damageInfo.attacker, damageInfo.damage, victimBody.healthComponent.GetHealthBarValues().maxHealthDisplayValue);
                    }
                }
            }
        }

        /// <summary>
        /// On a kill, passes the victim's displayed max health to the killer's NetworkHandler;
        /// kills without an attacker body or handler do nothing.
        /// </summary>
        private void DeathRewards_OnKilledServer_Hook(On.RoR2.DeathRewards.orig_OnKilledServer orig, DeathRewards self, DamageReport damageReport)
        {
            orig(self, damageReport);

            if (damageReport.attackerBody != null)
            {
                NetworkHandler localHandler = damageReport.attackerBody.GetComponent<NetworkHandler>();
                if (localHandler != null)
                {
                    localHandler.OnKilledNetworked(damageReport.attackerBody.gameObject, damageReport.victim.GetHealthBarValues().maxHealthDisplayValue);
                }
            }
        }

        // Solves the main body with no items issue due to startup weirdness
        public static void AddComponents_AllCharacters(CharacterBody self, bool bypassPlayerCheck)
        {
            // Needs a master with an inventory; when bypassPlayerCheck is false, only
            // player-controlled bodies get the components.
            if (self.master && self.master.inventory)
            {
                if (bypassPlayerCheck || self.isPlayerControlled)
                {
                    ForceAddComponents_AllCharacters(self);
                }
            }
        }

        /// <summary>
        /// Adds each component only if it is missing, so repeat calls change nothing, then lets
        /// subscribers add their own components to the same object.
        /// </summary>
        public static void ForceAddComponents_AllCharacters(CharacterBody self)
        {
            if (self.gameObject.GetComponent<CustomItemHandler>() == null)
            {
                DebugLog("Added CustomItemHandler To " + self.name);
                self.gameObject.AddComponent<CustomItemHandler>();
            }

            if (self.gameObject.GetComponent<NetworkHandler>() == null)
            {
                DebugLog("Added NetworkHandler To " + self.name);
                self.gameObject.AddComponent<NetworkHandler>();
            }

            s_delegate_ForceAddComponents?.Invoke(self.gameObject);
        }

        public delegate void ForceAddComponent_Delegate(GameObject characterBodyGO);
        public static ForceAddComponent_Delegate s_delegate_ForceAddComponents;

        /// <summary>
        /// Each visit to a main menu screen asks the projectile manager to register projectiles,
        /// clears the mod-character flag, and gives every survivor's body prefab the shared
        /// components. Bodies spawned in runs started from the menu therefore already have them.
        /// </summary>
        private void BaseMainMenuScreen_OnEnter_Hook(On.RoR2.UI.MainMenu.BaseMainMenuScreen.orig_OnEnter orig, BaseMainMenuScreen self, MainMenuController mainMenuController)
        {
            orig(self, mainMenuController);

            s_projectileRegistrationManager.RegisterProjectiles();

            // Reset 
            IsModCharacterSelected = false;

            // reset custom handlers for all survivors in the [title menu].
            for (int i = 0; i < ContentManager.survivorDefs.Length; i++)
            {
                // Reads the component from the prefab itself, so the components are added to the
                // prefab and not to a spawned instance.
                var characterBody = ContentManager.survivorDefs[i].bodyPrefab.GetComponent<CharacterBody>();
                if ( characterBody != null )
                {
                    ForceAddComponents_AllCharacters(characterBody);
                }
                else
                {
                    UnityEngine.Debug.Log("MainPlugin::BaseMainMenuScreen_OnEnter_Hook(); " + ContentManager.survivorDefs[i].cachedName + " does not have a characterBody!?! WTF?!");
                }
            }
        }

        /// <summary>
        /// Counts an invasion after the game has performed it; ResetStaticCharacterValues resets
        /// the count.
        /// </summary>
        private void DoppelgangerInvasionManager_PerformInvasion_Hook(On.RoR2.Artifacts.DoppelgangerInvasionManager.orig_PerformInvasion orig, Xoroshiro128Plus rng)
        {
            orig(rng);

            DoppelgangerHandler.IncremenetDoppelgangerIntervalCount();
        }

        // calc exp gain for power level
        private void TeamManager_SetTeamExperience_Hook(On.RoR2.TeamManager.orig_SetTeamExperience orig, RoR2.TeamManager self, RoR2.TeamIndex teamIndex, ulong newExperience)
        {
            // Runs before orig, so GetTeamExperience still returns the old total: going from 100
            // to 150 reports 50. Only the player team is counted.
            if (teamIndex == TeamIndex.Player)
            {
                PowerLevelHandler.OnExperienceGained(newExperience - self.GetTeamExperience(teamIndex));
            }

            orig(self, teamIndex, newExperience);
        }

        // Refill ki when ammo pickups are collected
        private void SkillLocator_ApplyAmmoPack_Hook(On.RoR2.SkillLocator.orig_ApplyAmmoPack orig, SkillLocator self)
        {
            // After the game's refill, passes 33 to the body's NetworkHandler refill command;
            // bodies without a handler are unaffected.
            orig(self);

            NetworkHandler localHandler = self.GetComponent<NetworkHandler>();
            if (localHandler != null)
            {
                localHandler.CmdRefillKi(33.0f);
            }
        }

        /// <summary>
        /// Per-frame order: retry a skipped loadout rebuild, toggle tutorials, count down the music
        /// override, run external update actions, then check debug keys.
        /// </summary>
        public void Update()
        {
            if(s_failedLoadoutPanelControllerRebuild)
            {
                s_failedLoadoutPanelControllerRebuild = false;
                if(s_loadoutPanelController != null)
                {
                    DebugWarning("Attempting Rebuild of loadout panel controller");
                    // Invoke with a delay of 0 calls Rebuild by name on a later frame rather than
                    // inside this call. The flag is cleared first, so a retry that bails out again
                    // sets it for another attempt.
                    s_loadoutPanelController.Invoke("Rebuild", 0.0f);
                }
            }

            // Tutorial Toggle
            if (Input.GetKeyDown(Config_TutorialToggle.Value))
            {
                // Flips the config entry itself, then refreshes every tutorial UI and shows a
                // pop-up with the new state.
                Config_EnableTutorial.Value = !Config_EnableTutorial.Value;
                UIManager.Get().RefreshAllTutorialUI();
                GetPopUpTextHandler().AddNewPopUpText("Tutorials " + ((Config_EnableTutorial.Value) ? "Enabled" : "Disabled"), true);
            }

            if (s_overideMusicTimer > 0)
            {
                // Counts down in scaled frame time: a 38-second override at 60 frames per second
                // lasts about 2280 frames before SetOverrideMusic(false) unpauses.
                s_overideMusicTimer -= Time.deltaTime;
                if (s_overideMusicTimer <= 0)
                {
                    s_overideMusicTimer = 0;
                    SetOverrideMusic(false);
                }
            }

            s_updateAction?.Invoke();


            // Debugging
            CheckDebugInputs();
        }


        private static bool DebugShiftHeld()
        {
            return Input.GetKey(KeyCode.LeftShift);
        }

        /// <summary>
        /// All debug keys are ignored unless DEBUG_MODE is on. The toggles at the end also need
        /// Left Shift held, while the function keys and the F8 and F9 number combinations do not.
        /// </summary>
        private void CheckDebugInputs()
        {
            if (!DEBUG_MODE)
            {
                return;
            }

            if (Input.GetKeyDown(KeyCode.KeypadMultiply))
            {
                DEBUG_DISPLAY = !DEBUG_DISPLAY;
            }

            // Net
            if (Input.GetKeyDown(KeyCode.F2))
            {
                RoR2.Console.instance.SubmitCmd(null, "connect localhost:7777", false);
            }

            if (Input.GetKeyDown(KeyCode.F3))
            {
                RoR2.Console.instance.SubmitCmd(null, "kill_all", false);
            }

            if (Input.GetKeyDown(KeyCode.F4))
            {
                RoR2.Console.instance.SubmitCmd(null, "next_stage", false);
            }

            // Item Drops
            if (Input.GetKey(KeyCode.F8))
            {
                // F8 plus a number drops a random pickup from that tier's list in front of the
                // first player, thrown harder for higher numbers.
                if (Input.GetKeyDown(KeyCode.Alpha1))
                {
                    SpawnRandomItem(Run.instance.availableTier1DropList, 5.0f);
                }
                if (Input.GetKeyDown(KeyCode.Alpha2))
                {
                    SpawnRandomItem(Run.instance.availableTier2DropList, 10.0f);
                }
                if (Input.GetKeyDown(KeyCode.Alpha3))
                {
                    SpawnRandomItem(Run.instance.availableTier3DropList, 15.0f);
                }
                if (Input.GetKeyDown(KeyCode.Alpha4))
                {
                    SpawnRandomItem(Run.instance.availableLunarItemDropList, 20.0f);
                }
                if (Input.GetKeyDown(KeyCode.Alpha5))
                {
                    SpawnRandomItem(Run.instance.availableLunarEquipmentDropList, 25.0f);
                }
                if (Input.GetKeyDown(KeyCode.Alpha6))
                {
                    SpawnRandomItem(Run.instance.availableEquipmentDropList, 30.0f);
                }
            } // End of F8

            // Enemy Spawning
            if (Input.GetKey(KeyCode.F9))
            {
                // F9 plus a number spawns the listed enemy card five units in front of the first
                // player.
                if (Input.GetKeyDown(KeyCode.Alpha1))
                {
                    SpawnEnemy("spawncards/characterspawncards/cscLemurian");
                }
                if (Input.GetKeyDown(KeyCode.Alpha2))
                {
                    SpawnEnemy("spawncards/characterspawncards/cscGolem");
                }
                if (Input.GetKeyDown(KeyCode.Alpha3))
                {
                    SpawnEnemy("spawncards/characterspawncards/titan/cscTitanGolemPlains");
                }
            } // End of F9

            // Triggers a doppelganger invasion with a generator built from the run seed plus the
            // local counter.
            if (Input.GetKeyDown(KeyCode.F10))
            {
                DoppelgangerInvasionManager.PerformInvasion(new Xoroshiro128Plus(Run.instance.seed + (ulong)fakeDoppelgangerInterval));
                fakeDoppelgangerInterval++;
            }

            if (!DebugShiftHeld())
            {
                return;
            }
            if (Input.GetKeyDown(KeyCode.K))
            {
                INFINITE_KI_MODE = !INFINITE_KI_MODE;
                GetPopUpTextHandler().AddNewPopUpText("INFINITE_KI_MODE: " + INFINITE_KI_MODE, false);
            }
            if (Input.GetKeyDown(KeyCode.T))
            {
                FASTER_TRAINING = !FASTER_TRAINING;
                GetPopUpTextHandler().AddNewPopUpText("FASTER_TRAINING: " + FASTER_TRAINING, false);
            }
            if (Input.GetKeyDown(KeyCode.C))
            {
                DEBUG_NO_COOLDOWN = !DEBUG_NO_COOLDOWN;
                GetPopUpTextHandler().AddNewPopUpText("DEBUG_NO_COOLDOWN: " + DEBUG_NO_COOLDOWN, false);
            }
            // Left Shift plus O deals 99999 damage, with no attacker, to the first local user's
            // body.
            if (Input.GetKeyDown(KeyCode.O))
            {
                // Kill the player
                CharacterBody localBody = GetLocalCharacterBody();
                if (localBody != null && localBody.healthComponent != null)
                {
                    var damageInfo = new DamageInfo();
                    damageInfo.attacker = null;
                    damageInfo.damage = 99999f;
                    localBody.healthComponent.TakeDamage(damageInfo);
                }
            }
        }

        /// <summary>
        /// Returns null when there is no local user; the cached body itself can also be null.
        /// </summary>
        private static CharacterBody GetLocalCharacterBody()
        {
            LocalUser localUser = LocalUserManager.GetFirstLocalUser();
            if (localUser == null)
            {
                return null;
            }

            return localUser.cachedBody;
        }

        /// <summary>
        /// RangeInt(0, Count) picks an index from 0 to Count-1 using the run's treasure generator,
        /// so debug drops advance that generator.
        /// </summary>
        private static void SpawnRandomItem(List<PickupIndex> dropList, float force = 20.0f)
        {
            int dropIndex = Run.instance.treasureRng.RangeInt(0, dropList.Count);
            // Drops launch forward from the first player's body, with speed set by force.
            Transform dropTransform = PlayerCharacterMasterController.instances[0].master.GetBodyObject().transform;
            PickupDropletController.CreatePickupDroplet(dropList[dropIndex], dropTransform.position, dropTransform.forward * force);
        }

        /// <summary>
        /// A spawn card that fails to load, or a missing director, returns without spawning. Each
        /// spawn builds its generator from the same run seed.
        /// </summary>
        private static void SpawnEnemy(string spawnCardPath)
        {
            CharacterSpawnCard characterSpawnCard = LegacyResourcesAPI.Load<CharacterSpawnCard>(spawnCardPath);
            if (characterSpawnCard == null || DirectorCore.instance == null)
            {
                return;
            }

            Transform spawnTransform = PlayerCharacterMasterController.instances[0].master.GetBodyObject().transform;
            // Direct placement puts the enemy exactly five units ahead of the first player, and
            // the request ignores the team size cap and assigns the monster team.
            DirectorPlacementRule directorPlacementRule = new DirectorPlacementRule
            {
                placementMode = DirectorPlacementRule.PlacementMode.Direct,
                position = spawnTransform.position + (spawnTransform.forward * 5.0f)
            };
            DirectorSpawnRequest directorSpawnRequest = new DirectorSpawnRequest(characterSpawnCard, directorPlacementRule, new Xoroshiro128Plus(Run.instance.seed))
            {
                ignoreTeamMemberLimit = true,
                teamIndexOverride = TeamIndex.Monster
            };

            DirectorCore.instance.TrySpawnObject(directorSpawnRequest);
        }
        #endregion Plugin Functions

        #region Util Functions
        /// <summary>
        /// Compares only method names, so any subscriber with that name matches, whatever its class
        /// or overload. A null delegate gives false.
        /// </summary>
        public static bool IsMethodAttachedToDelegate(Delegate delegateToCheck, string methodName)
        {
            if (delegateToCheck != null)
            {
                foreach (Delegate d in delegateToCheck.GetInvocationList())
                {
                    if (d.Method.Name == methodName)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// For a player master with a non-empty user name, returns that name in the player's
        /// colour. Otherwise it returns the localized body name, with [CPU] appended when there is
        /// no player controller at all; a null master gives Null Master.
        /// </summary>
        public static string GetBestMasterName(RoR2.CharacterMaster characterMaster)
        {
            if (characterMaster)
            {
                return characterMaster.playerCharacterMasterController?.networkUser?.userName is var userName && !string.IsNullOrEmpty(userName) && characterMaster.playerCharacterMasterController?.networkUser is {} networkUser
                    ? RoR2.Util.GenerateColoredString(userName, networkUser.userColor) 
                    : (Language.GetString(characterMaster.bodyPrefab?.GetComponent<CharacterBody>().baseNameToken) + (characterMaster.playerCharacterMasterController == null ? " [CPU]" : ""));
            }

            return "Null Master";
        }

        // Onto UI Stuff...
        // UI Draw
        void OnGUI()
        {
            // Runtime Hierarchy Viewer
            RuntimeHierarchyViewer.DrawRuntimeHierarchy();

            // Pop-Ups
            if (s_popUpTextHandler != null && ShowInGameUI)
            {
                // Draw order sets layering: the hierarchy viewer first, pop-ups next when the
                // in-game UI is shown, then all UIManager elements on top.
                s_popUpTextHandler.DrawGUI();
            }

            // UIManager
            UIManager.Get().DrawAllUIElements();
        }

        // Debug Func
        public static void Debug_ChangeValueUpDown(ref float val, float scale = 1.0f)
        {
            // scale is a rate per second: with scale 2, holding Up for half a second adds 1.
            // Holding both keys cancels out.
            if (Input.GetKey(KeyCode.UpArrow))
            {
                val += Time.deltaTime * scale;
            }
            if (Input.GetKey(KeyCode.DownArrow))
            {
                val -= Time.deltaTime * scale;
            }
        }

        // Debug Func
        public static void Debug_ChangeValueRightLeft(ref float val, float scale = 1.0f)
        {
            // Same per-second rate as above, driven by the Right and Left arrow keys.
            if (Input.GetKey(KeyCode.RightArrow))
            {
                val += Time.deltaTime * scale;
            }
            if (Input.GetKey(KeyCode.LeftArrow))
            {
                val -= Time.deltaTime * scale;
            }
        }

        // Debug Func
        public static void Debug_ChangeValuePlusMinus(ref float val, float scale = 1.0f)
        {
            // Same per-second rate as above, driven by keypad plus and minus.
            if (Input.GetKey(KeyCode.KeypadPlus))
            {
                val += Time.deltaTime * scale;
            }
            if (Input.GetKey(KeyCode.KeypadMinus))
            {
                val -= Time.deltaTime * scale;
            }
        }
        #endregion
    }
}
