// Stand-in for MMHOOK's On.* hook events: each event is raised by the stand-in method that it hooks,
// through its Chain accessor, so that every subscriber gets an orig that runs the next subscriber
// (the last one subscribed runs first) and finally the method's own body.
using System;
using StandIn;

namespace On.RoR2.UI
{
    public static class CharacterSelectController
    {
        public delegate void orig_Awake(global::RoR2.UI.CharacterSelectController self);
        public delegate void hook_Awake(orig_Awake orig, global::RoR2.UI.CharacterSelectController self);
        public static event hook_Awake Awake;
        internal static orig_Awake Awake_Chain(orig_Awake body) => Hooks.Chain(Awake, body, (h, o) => (self) => h(o, self));
        public delegate void orig_OnEnable(global::RoR2.UI.CharacterSelectController self);
        public delegate void hook_OnEnable(orig_OnEnable orig, global::RoR2.UI.CharacterSelectController self);
        public static event hook_OnEnable OnEnable;
        internal static orig_OnEnable OnEnable_Chain(orig_OnEnable body) => Hooks.Chain(OnEnable, body, (h, o) => (self) => h(o, self));
        public delegate void orig_OnDisable(global::RoR2.UI.CharacterSelectController self);
        public delegate void hook_OnDisable(orig_OnDisable orig, global::RoR2.UI.CharacterSelectController self);
        public static event hook_OnDisable OnDisable;
        internal static orig_OnDisable OnDisable_Chain(orig_OnDisable body) => Hooks.Chain(OnDisable, body, (h, o) => (self) => h(o, self));
        public delegate void orig_ClientSetReady(global::RoR2.UI.CharacterSelectController self);
        public delegate void hook_ClientSetReady(orig_ClientSetReady orig, global::RoR2.UI.CharacterSelectController self);
        public static event hook_ClientSetReady ClientSetReady;
        internal static orig_ClientSetReady ClientSetReady_Chain(orig_ClientSetReady body) => Hooks.Chain(ClientSetReady, body, (h, o) => (self) => h(o, self));
        public delegate void orig_RebuildLocal(global::RoR2.UI.CharacterSelectController self, bool deselectButtons);
        public delegate void hook_RebuildLocal(orig_RebuildLocal orig, global::RoR2.UI.CharacterSelectController self, bool deselectButtons);
        public static event hook_RebuildLocal RebuildLocal;
        internal static orig_RebuildLocal RebuildLocal_Chain(orig_RebuildLocal body) => Hooks.Chain(RebuildLocal, body, (h, o) => (self, deselectButtons) => h(o, self, deselectButtons));
        public delegate void orig_OnLoadoutChangedGlobal(global::RoR2.UI.CharacterSelectController self, global::RoR2.UserProfile userProfile);
        public delegate void hook_OnLoadoutChangedGlobal(orig_OnLoadoutChangedGlobal orig, global::RoR2.UI.CharacterSelectController self, global::RoR2.UserProfile userProfile);
        public static event hook_OnLoadoutChangedGlobal OnLoadoutChangedGlobal;
        internal static orig_OnLoadoutChangedGlobal OnLoadoutChangedGlobal_Chain(orig_OnLoadoutChangedGlobal body) => Hooks.Chain(OnLoadoutChangedGlobal, body, (h, o) => (self, userProfile) => h(o, self, userProfile));
    }
}

namespace On.RoR2.UI
{
    public static class HGHeaderNavigationController
    {
        public delegate void orig_LateUpdate(global::RoR2.UI.HGHeaderNavigationController self);
        public delegate void hook_LateUpdate(orig_LateUpdate orig, global::RoR2.UI.HGHeaderNavigationController self);
        public static event hook_LateUpdate LateUpdate;
        internal static orig_LateUpdate LateUpdate_Chain(orig_LateUpdate body) => Hooks.Chain(LateUpdate, body, (h, o) => (self) => h(o, self));
    }
}

namespace On.RoR2.UI
{
    public static class LoadoutPanelController
    {
        public delegate void orig_Awake(global::RoR2.UI.LoadoutPanelController self);
        public delegate void hook_Awake(orig_Awake orig, global::RoR2.UI.LoadoutPanelController self);
        public static event hook_Awake Awake;
        internal static orig_Awake Awake_Chain(orig_Awake body) => Hooks.Chain(Awake, body, (h, o) => (self) => h(o, self));
        public delegate void orig_Rebuild(global::RoR2.UI.LoadoutPanelController self);
        public delegate void hook_Rebuild(orig_Rebuild orig, global::RoR2.UI.LoadoutPanelController self);
        public static event hook_Rebuild Rebuild;
        internal static orig_Rebuild Rebuild_Chain(orig_Rebuild body) => Hooks.Chain(Rebuild, body, (h, o) => (self) => h(o, self));
    }
}

namespace On.RoR2.UI
{
    public static class PauseScreenController
    {
        public delegate void orig_OnEnable(global::RoR2.UI.PauseScreenController self);
        public delegate void hook_OnEnable(orig_OnEnable orig, global::RoR2.UI.PauseScreenController self);
        public static event hook_OnEnable OnEnable;
        internal static orig_OnEnable OnEnable_Chain(orig_OnEnable body) => Hooks.Chain(OnEnable, body, (h, o) => (self) => h(o, self));
        public delegate void orig_OnDisable(global::RoR2.UI.PauseScreenController self);
        public delegate void hook_OnDisable(orig_OnDisable orig, global::RoR2.UI.PauseScreenController self);
        public static event hook_OnDisable OnDisable;
        internal static orig_OnDisable OnDisable_Chain(orig_OnDisable body) => Hooks.Chain(OnDisable, body, (h, o) => (self) => h(o, self));
    }
}

namespace On.RoR2.UI
{
    public static class HealthBar
    {
        public delegate void orig_Start(global::RoR2.UI.HealthBar self);
        public delegate void hook_Start(orig_Start orig, global::RoR2.UI.HealthBar self);
        public static event hook_Start Start;
        internal static orig_Start Start_Chain(orig_Start body) => Hooks.Chain(Start, body, (h, o) => (self) => h(o, self));
    }
}

namespace On.RoR2.UI.MainMenu
{
    public static class BaseMainMenuScreen
    {
        public delegate void orig_OnEnter(global::RoR2.UI.MainMenu.BaseMainMenuScreen self, global::RoR2.UI.MainMenu.MainMenuController mainMenuController);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::RoR2.UI.MainMenu.BaseMainMenuScreen self, global::RoR2.UI.MainMenu.MainMenuController mainMenuController);
        public static event hook_OnEnter OnEnter;
        internal static orig_OnEnter OnEnter_Chain(orig_OnEnter body) => Hooks.Chain(OnEnter, body, (h, o) => (self, mainMenuController) => h(o, self, mainMenuController));
    }
}

namespace On.RoR2.SurvivorMannequins
{
    public static class SurvivorMannequinDioramaController
    {
        public delegate void orig_OnEnable(global::RoR2.SurvivorMannequins.SurvivorMannequinDioramaController self);
        public delegate void hook_OnEnable(orig_OnEnable orig, global::RoR2.SurvivorMannequins.SurvivorMannequinDioramaController self);
        public static event hook_OnEnable OnEnable;
        internal static orig_OnEnable OnEnable_Chain(orig_OnEnable body) => Hooks.Chain(OnEnable, body, (h, o) => (self) => h(o, self));
    }
}

namespace On.RoR2
{
    public static class Stage
    {
        public delegate System.Collections.IEnumerator orig_Start(global::RoR2.Stage self);
        public delegate System.Collections.IEnumerator hook_Start(orig_Start orig, global::RoR2.Stage self);
        public static event hook_Start Start;
        internal static orig_Start Start_Chain(orig_Start body) => Hooks.Chain(Start, body, (h, o) => (self) => h(o, self));
    }
}

namespace On.RoR2
{
    public static class TeamManager
    {
        public delegate void orig_SetTeamExperience(global::RoR2.TeamManager self, global::RoR2.TeamIndex teamIndex, ulong newExperience);
        public delegate void hook_SetTeamExperience(orig_SetTeamExperience orig, global::RoR2.TeamManager self, global::RoR2.TeamIndex teamIndex, ulong newExperience);
        public static event hook_SetTeamExperience SetTeamExperience;
        internal static orig_SetTeamExperience SetTeamExperience_Chain(orig_SetTeamExperience body) => Hooks.Chain(SetTeamExperience, body, (h, o) => (self, teamIndex, newExperience) => h(o, self, teamIndex, newExperience));
    }
}

namespace On.RoR2.Artifacts
{
    public static class DoppelgangerInvasionManager
    {
        public delegate void orig_PerformInvasion(global::RoR2.Xoroshiro128Plus rng);
        public delegate void hook_PerformInvasion(orig_PerformInvasion orig, global::RoR2.Xoroshiro128Plus rng);
        public static event hook_PerformInvasion PerformInvasion;
        internal static orig_PerformInvasion PerformInvasion_Chain(orig_PerformInvasion body) => Hooks.Chain(PerformInvasion, body, (h, o) => (rng) => h(o, rng));
    }
}

namespace On.RoR2
{
    public static class DeathRewards
    {
        public delegate void orig_OnKilledServer(global::RoR2.DeathRewards self, global::RoR2.DamageReport damageReport);
        public delegate void hook_OnKilledServer(orig_OnKilledServer orig, global::RoR2.DeathRewards self, global::RoR2.DamageReport damageReport);
        public static event hook_OnKilledServer OnKilledServer;
        internal static orig_OnKilledServer OnKilledServer_Chain(orig_OnKilledServer body) => Hooks.Chain(OnKilledServer, body, (h, o) => (self, damageReport) => h(o, self, damageReport));
    }
}

namespace On.RoR2
{
    public static class GlobalEventManager
    {
        public delegate void orig_OnHitEnemy(global::RoR2.GlobalEventManager self, global::RoR2.DamageInfo damageInfo, global::UnityEngine.GameObject victim);
        public delegate void hook_OnHitEnemy(orig_OnHitEnemy orig, global::RoR2.GlobalEventManager self, global::RoR2.DamageInfo damageInfo, global::UnityEngine.GameObject victim);
        public static event hook_OnHitEnemy OnHitEnemy;
        internal static orig_OnHitEnemy OnHitEnemy_Chain(orig_OnHitEnemy body) => Hooks.Chain(OnHitEnemy, body, (h, o) => (self, damageInfo, victim) => h(o, self, damageInfo, victim));
    }
}

namespace On.RoR2
{
    public static class ModelSkinController
    {
        public delegate void orig_Start(global::RoR2.ModelSkinController self);
        public delegate void hook_Start(orig_Start orig, global::RoR2.ModelSkinController self);
        public static event hook_Start Start;
        internal static orig_Start Start_Chain(orig_Start body) => Hooks.Chain(Start, body, (h, o) => (self) => h(o, self));
    }
}

namespace On.RoR2
{
    public static class MusicController
    {
        public delegate void orig_ctor(global::RoR2.MusicController self);
        public delegate void hook_ctor(orig_ctor orig, global::RoR2.MusicController self);
        public static event hook_ctor ctor;
        internal static orig_ctor ctor_Chain(orig_ctor body) => Hooks.Chain(ctor, body, (h, o) => (self) => h(o, self));
        public delegate void orig_LateUpdate(global::RoR2.MusicController self);
        public delegate void hook_LateUpdate(orig_LateUpdate orig, global::RoR2.MusicController self);
        public static event hook_LateUpdate LateUpdate;
        internal static orig_LateUpdate LateUpdate_Chain(orig_LateUpdate body) => Hooks.Chain(LateUpdate, body, (h, o) => (self) => h(o, self));
    }
}

namespace On.RoR2.Networking
{
    public static class NetworkManagerSystem
    {
        public delegate void orig_OnClientSceneChanged(global::RoR2.Networking.NetworkManagerSystem self, global::UnityEngine.Networking.NetworkConnection conn);
        public delegate void hook_OnClientSceneChanged(orig_OnClientSceneChanged orig, global::RoR2.Networking.NetworkManagerSystem self, global::UnityEngine.Networking.NetworkConnection conn);
        public static event hook_OnClientSceneChanged OnClientSceneChanged;
        internal static orig_OnClientSceneChanged OnClientSceneChanged_Chain(orig_OnClientSceneChanged body) => Hooks.Chain(OnClientSceneChanged, body, (h, o) => (self, conn) => h(o, self, conn));
        public delegate void orig_OnClientConnect(global::RoR2.Networking.NetworkManagerSystem self, global::UnityEngine.Networking.NetworkConnection conn);
        public delegate void hook_OnClientConnect(orig_OnClientConnect orig, global::RoR2.Networking.NetworkManagerSystem self, global::UnityEngine.Networking.NetworkConnection conn);
        public static event hook_OnClientConnect OnClientConnect;
        internal static orig_OnClientConnect OnClientConnect_Chain(orig_OnClientConnect body) => Hooks.Chain(OnClientConnect, body, (h, o) => (self, conn) => h(o, self, conn));
    }
}

namespace On.RoR2.CharacterAI
{
    public static class BaseAI
    {
        public delegate global::RoR2.CharacterAI.BaseAI.SkillDriverEvaluation? orig_EvaluateSingleSkillDriver_AISkillDriver_SkillDriverEvaluationContext(global::RoR2.CharacterAI.BaseAI self, global::RoR2.CharacterAI.AISkillDriver aiSkillDriver, global::RoR2.CharacterAI.BaseAI.SkillDriverEvaluationContext evaluationContext);
        public delegate global::RoR2.CharacterAI.BaseAI.SkillDriverEvaluation? hook_EvaluateSingleSkillDriver_AISkillDriver_SkillDriverEvaluationContext(orig_EvaluateSingleSkillDriver_AISkillDriver_SkillDriverEvaluationContext orig, global::RoR2.CharacterAI.BaseAI self, global::RoR2.CharacterAI.AISkillDriver aiSkillDriver, global::RoR2.CharacterAI.BaseAI.SkillDriverEvaluationContext evaluationContext);
        public static event hook_EvaluateSingleSkillDriver_AISkillDriver_SkillDriverEvaluationContext EvaluateSingleSkillDriver_AISkillDriver_SkillDriverEvaluationContext;
        internal static orig_EvaluateSingleSkillDriver_AISkillDriver_SkillDriverEvaluationContext EvaluateSingleSkillDriver_AISkillDriver_SkillDriverEvaluationContext_Chain(orig_EvaluateSingleSkillDriver_AISkillDriver_SkillDriverEvaluationContext body) => Hooks.Chain(EvaluateSingleSkillDriver_AISkillDriver_SkillDriverEvaluationContext, body, (h, o) => (self, aiSkillDriver, evaluationContext) => h(o, self, aiSkillDriver, evaluationContext));
    }
}

namespace On.RoR2
{
    public static class SkillLocator
    {
        public delegate void orig_ApplyAmmoPack(global::RoR2.SkillLocator self);
        public delegate void hook_ApplyAmmoPack(orig_ApplyAmmoPack orig, global::RoR2.SkillLocator self);
        public static event hook_ApplyAmmoPack ApplyAmmoPack;
        internal static orig_ApplyAmmoPack ApplyAmmoPack_Chain(orig_ApplyAmmoPack body) => Hooks.Chain(ApplyAmmoPack, body, (h, o) => (self) => h(o, self));
    }
}

namespace On.RoR2
{
    public static class EquipmentSlot
    {
        public delegate bool orig_PerformEquipmentAction(global::RoR2.EquipmentSlot self, global::RoR2.EquipmentDef equipmentDef);
        public delegate bool hook_PerformEquipmentAction(orig_PerformEquipmentAction orig, global::RoR2.EquipmentSlot self, global::RoR2.EquipmentDef equipmentDef);
        public static event hook_PerformEquipmentAction PerformEquipmentAction;
        internal static orig_PerformEquipmentAction PerformEquipmentAction_Chain(orig_PerformEquipmentAction body) => Hooks.Chain(PerformEquipmentAction, body, (h, o) => (self, equipmentDef) => h(o, self, equipmentDef));
    }
}

namespace On.RoR2
{
    public static class CharacterBody
    {
        public delegate void orig_RecalculateStats(global::RoR2.CharacterBody self);
        public delegate void hook_RecalculateStats(orig_RecalculateStats orig, global::RoR2.CharacterBody self);
        public static event hook_RecalculateStats RecalculateStats;
        internal static orig_RecalculateStats RecalculateStats_Chain(orig_RecalculateStats body) => Hooks.Chain(RecalculateStats, body, (h, o) => (self) => h(o, self));
        public delegate void orig_OnDeathStart(global::RoR2.CharacterBody self);
        public delegate void hook_OnDeathStart(orig_OnDeathStart orig, global::RoR2.CharacterBody self);
        public static event hook_OnDeathStart OnDeathStart;
        internal static orig_OnDeathStart OnDeathStart_Chain(orig_OnDeathStart body) => Hooks.Chain(OnDeathStart, body, (h, o) => (self) => h(o, self));
        public delegate void orig_OnSkillActivated(global::RoR2.CharacterBody self, global::RoR2.GenericSkill skill);
        public delegate void hook_OnSkillActivated(orig_OnSkillActivated orig, global::RoR2.CharacterBody self, global::RoR2.GenericSkill skill);
        public static event hook_OnSkillActivated OnSkillActivated;
        internal static orig_OnSkillActivated OnSkillActivated_Chain(orig_OnSkillActivated body) => Hooks.Chain(OnSkillActivated, body, (h, o) => (self, skill) => h(o, self, skill));
    }
}

namespace On.RoR2
{
    public static class HealthComponent
    {
        public delegate void orig_TakeDamage(global::RoR2.HealthComponent self, global::RoR2.DamageInfo damageInfo);
        public delegate void hook_TakeDamage(orig_TakeDamage orig, global::RoR2.HealthComponent self, global::RoR2.DamageInfo damageInfo);
        public static event hook_TakeDamage TakeDamage;
        internal static orig_TakeDamage TakeDamage_Chain(orig_TakeDamage body) => Hooks.Chain(TakeDamage, body, (h, o) => (self, damageInfo) => h(o, self, damageInfo));
        public delegate void orig_TakeDamageForce_DamageInfo_bool_bool(global::RoR2.HealthComponent self, global::RoR2.DamageInfo damageInfo, bool alwaysApply, bool disableAirControlUntilCollision);
        public delegate void hook_TakeDamageForce_DamageInfo_bool_bool(orig_TakeDamageForce_DamageInfo_bool_bool orig, global::RoR2.HealthComponent self, global::RoR2.DamageInfo damageInfo, bool alwaysApply, bool disableAirControlUntilCollision);
        public static event hook_TakeDamageForce_DamageInfo_bool_bool TakeDamageForce_DamageInfo_bool_bool;
        internal static orig_TakeDamageForce_DamageInfo_bool_bool TakeDamageForce_DamageInfo_bool_bool_Chain(orig_TakeDamageForce_DamageInfo_bool_bool body) => Hooks.Chain(TakeDamageForce_DamageInfo_bool_bool, body, (h, o) => (self, damageInfo, alwaysApply, disableAirControlUntilCollision) => h(o, self, damageInfo, alwaysApply, disableAirControlUntilCollision));
        public delegate void orig_TakeDamageForce_Vector3_bool_bool(global::RoR2.HealthComponent self, global::UnityEngine.Vector3 force, bool alwaysApply, bool disableAirControlUntilCollision);
        public delegate void hook_TakeDamageForce_Vector3_bool_bool(orig_TakeDamageForce_Vector3_bool_bool orig, global::RoR2.HealthComponent self, global::UnityEngine.Vector3 force, bool alwaysApply, bool disableAirControlUntilCollision);
        public static event hook_TakeDamageForce_Vector3_bool_bool TakeDamageForce_Vector3_bool_bool;
        internal static orig_TakeDamageForce_Vector3_bool_bool TakeDamageForce_Vector3_bool_bool_Chain(orig_TakeDamageForce_Vector3_bool_bool body) => Hooks.Chain(TakeDamageForce_Vector3_bool_bool, body, (h, o) => (self, force, alwaysApply, disableAirControlUntilCollision) => h(o, self, force, alwaysApply, disableAirControlUntilCollision));
    }
}

namespace On.RoR2
{
    public static class CharacterDeathBehavior
    {
        public delegate void orig_OnDeath(global::RoR2.CharacterDeathBehavior self);
        public delegate void hook_OnDeath(orig_OnDeath orig, global::RoR2.CharacterDeathBehavior self);
        public static event hook_OnDeath OnDeath;
        internal static orig_OnDeath OnDeath_Chain(orig_OnDeath body) => Hooks.Chain(OnDeath, body, (h, o) => (self) => h(o, self));
    }
}

namespace On.RoR2
{
    public static class CharacterMaster
    {
        public delegate global::RoR2.CharacterBody orig_Respawn_refRespawnArgs(global::RoR2.CharacterMaster self, ref global::RoR2.CharacterMaster.RespawnArgs args);
        public delegate global::RoR2.CharacterBody hook_Respawn_refRespawnArgs(orig_Respawn_refRespawnArgs orig, global::RoR2.CharacterMaster self, ref global::RoR2.CharacterMaster.RespawnArgs args);
        public static event hook_Respawn_refRespawnArgs Respawn_refRespawnArgs;
        internal static orig_Respawn_refRespawnArgs Respawn_refRespawnArgs_Chain(orig_Respawn_refRespawnArgs body) => Hooks.Chain(Respawn_refRespawnArgs, body, (h, o) => (global::RoR2.CharacterMaster self, ref global::RoR2.CharacterMaster.RespawnArgs args) => h(o, self, ref args));
    }
}

namespace On.EntityStates
{
    public static class GenericCharacterMain
    {
        public delegate void orig_ProcessJump(global::EntityStates.GenericCharacterMain self);
        public delegate void hook_ProcessJump(orig_ProcessJump orig, global::EntityStates.GenericCharacterMain self);
        public static event hook_ProcessJump ProcessJump;
        internal static orig_ProcessJump ProcessJump_Chain(orig_ProcessJump body) => Hooks.Chain(ProcessJump, body, (h, o) => (self) => h(o, self));
        public delegate void orig_PerformInputs(global::EntityStates.GenericCharacterMain self);
        public delegate void hook_PerformInputs(orig_PerformInputs orig, global::EntityStates.GenericCharacterMain self);
        public static event hook_PerformInputs PerformInputs;
        internal static orig_PerformInputs PerformInputs_Chain(orig_PerformInputs body) => Hooks.Chain(PerformInputs, body, (h, o) => (self) => h(o, self));
    }
}
