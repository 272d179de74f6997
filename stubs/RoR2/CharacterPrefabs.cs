// Stand-in for RoR2's LegacyResourcesAPI: Load<T>(path) gives the game's asset at a Resources path (not
// case-sensitive), built on first use after each Engine reset as an inactive prefab under Engine.AssetRoot
// and the same object afterwards (so changes made to it stay). The assets the mod and the stand-in load:
//   Prefabs/CharacterBodies/CommandoBody, CrocoBody, MercBody: survivor bodies; LemurianBody, GolemBody,
//     TitanGolemBody: monster bodies.
//     A body: NetworkIdentity, CharacterBody, TeamComponent, HealthComponent, CharacterMotor with a
//     KinematicCharacterMotor, CapsuleCollider (r 0.5, h 1.82) and kinematic Rigidbody, CharacterDirection,
//     InputBankTest, SkillLocator with its GenericSkills (skill families are not part of the stand-in's
//     vanilla bodies: their slots hold none), EntityStateMachine "Body" (GenericCharacterMain),
//     CharacterDeathBehavior (GenericCharacterDeath), CameraTargetParams, ModelLocator, SfxLocator;
//     survivors also InteractionDriver, Interactor and EquipmentSlot, monsters DeathRewards. Children:
//     ModelBase (the model "mdl<Name>": Animator with layers "Body" and "Gesture, Override", CharacterModel,
//     HurtBoxGroup, AimAnimator, FootstepHandler, a "MainHurtbox" capsule child and the bones Hips/Chest/
//     LeftHand/RightHand), CameraPivot, AimOrigin.
//   Prefabs/CharacterMasters/CommandoMaster: the players' master (PlayerCharacterMasterController, team
//     Player); CommandoMonsterMaster, LemurianMaster, GolemMaster and TitanGolemMaster: AI masters (BaseAI and
//     AISkillDrivers, team Monster).
//   spawncards/characterspawncards/cscLemurian, cscGolem, titan/cscTitanGolemPlains: their CharacterSpawnCards.
//   Prefabs/GenericFootstepDust, SpawnCards/HelperPrefab: blank objects; Prefabs/Effects/...: a blank effect
//     (EffectComponent, DestroyOnTimer 2 s) named by the path's last part.
// Any other path gives null.
using System;
using System.Collections.Generic;
using EntityStates;
using RoR2.CharacterAI;
using RoR2.Navigation;
using StandIn;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;

namespace RoR2
{
    public static partial class LegacyResourcesAPI
    {
        private static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private static CharacterCameraParams s_standardCameraParams;

        static LegacyResourcesAPI() => Engine.OnReset += () => { s_loaded.Clear(); s_standardCameraParams = null; };

        public static T Load<T>(string path) where T : Object
        {
            string key = path.Replace('\\', '/').Trim('/');
            if (!s_loaded.TryGetValue(key, out Object asset))
            {
                asset = Build(key);
                if (asset != null) s_loaded[key] = asset;
            }
            return asset as T;
        }

        private static Object Build(string path)
        {
            switch (path.ToLowerInvariant())
            {
                case "prefabs/characterbodies/commandobody": return Survivor("CommandoBody", "mdlCommando", 110f, 33f, 1f, 12f, 2.4f, 0f, 1);
                case "prefabs/characterbodies/crocobody": return Survivor("CrocoBody", "mdlCroco", 160f, 48f, 2.5f, 15f, 3f, 20f, 1);
                case "prefabs/characterbodies/mercbody": return Survivor("MercBody", "mdlMerc", 110f, 33f, 1f, 12f, 2.4f, 20f, 2);
                case "prefabs/characterbodies/lemurianbody": return Monster("LemurianBody", "mdlLemurian", 80f, 24f, 0.6f, 11f, 2.2f, 0f);
                case "prefabs/characterbodies/golembody": return Monster("GolemBody", "mdlGolem", 480f, 144f, 0.6f, 20f, 4f, 20f);
                case "prefabs/characterbodies/titangolembody": return Monster("TitanGolemBody", "mdlTitan", 2100f, 630f, 0f, 40f, 8f, 20f);
                case "prefabs/charactermasters/commandomaster": return PlayerMaster("CommandoMaster", "Prefabs/CharacterBodies/CommandoBody");
                case "prefabs/charactermasters/commandomonstermaster": return AIMaster("CommandoMonsterMaster", "Prefabs/CharacterBodies/CommandoBody", 30f);
                case "prefabs/charactermasters/lemurianmaster": return AIMaster("LemurianMaster", "Prefabs/CharacterBodies/LemurianBody", 4f);
                case "prefabs/charactermasters/golemmaster": return AIMaster("GolemMaster", "Prefabs/CharacterBodies/GolemBody", 6f);
                case "prefabs/charactermasters/titangolemmaster": return AIMaster("TitanGolemMaster", "Prefabs/CharacterBodies/TitanGolemBody", 10f);
                case "spawncards/characterspawncards/csclemurian": return SpawnCard("cscLemurian", "Prefabs/CharacterMasters/LemurianMaster");
                case "spawncards/characterspawncards/cscgolem": return SpawnCard("cscGolem", "Prefabs/CharacterMasters/GolemMaster");
                case "spawncards/characterspawncards/titan/csctitangolemplains": return SpawnCard("cscTitanGolemPlains", "Prefabs/CharacterMasters/TitanGolemMaster");
                case "prefabs/genericfootstepdust": return NewPrefab("GenericFootstepDust", null);
                case "spawncards/helperprefab": return NewPrefab("HelperPrefab", null);
            }
            if (path.StartsWith("prefabs/effects/", StringComparison.OrdinalIgnoreCase)) return Effect(path.Substring(path.LastIndexOf('/') + 1));
            return null;
        }

        // A new object under the asset root (inactive), or under a parent
        private static GameObject NewPrefab(string name, Transform parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent != null ? parent : Engine.AssetRoot, false);
            return go;
        }

        /// <summary>
        /// The effect is blank here, with no particles, sounds or VFX settings, and it always goes
        /// after 2 s; RoR2's effect prefabs differ in content and lifetime.
        /// </summary>
        private static GameObject Effect(string name)
        {
            GameObject effect = NewPrefab(name, null);
            effect.AddComponent<EffectComponent>();
            effect.AddComponent<DestroyOnTimer>().duration = 2f;
            return effect;
        }

        private static CharacterCameraParams StandardCameraParams()
        {
            if (s_standardCameraParams == null)
            {
                s_standardCameraParams = ScriptableObject.CreateInstance<CharacterCameraParams>();
                s_standardCameraParams.name = "ccpStandard";
                s_standardCameraParams.data.idealLocalCameraPos = new Vector3(0f, 0f, -10f);
            }
            return s_standardCameraParams;
        }

        private static GameObject Survivor(string name, string modelName, float health, float levelHealth, float regen, float damage, float levelDamage, float armor, int jumpCount)
        {
            GameObject root = Body(name, modelName, true);
            CharacterBody body = root.GetComponent<CharacterBody>();
            SetStats(body, health, levelHealth, regen, damage, levelDamage, armor, 7f, jumpCount);
            body.baseNameToken = name.Replace("Body", "").ToUpperInvariant() + "_BODY_NAME";
            SfxLocator sfx = root.GetComponent<SfxLocator>();
            sfx.deathSound = "Play_ui_player_death";
            sfx.landingSound = "Play_char_land";
            sfx.fallDamageSound = "Play_char_land_fall_damage";
            root.AddComponent<InteractionDriver>();
            root.AddComponent<Interactor>().maxInteractionDistance = 3f;
            root.AddComponent<EquipmentSlot>();
            return root;
        }

        private static GameObject Monster(string name, string modelName, float health, float levelHealth, float regen, float damage, float levelDamage, float armor)
        {
            GameObject root = Body(name, modelName, false);
            CharacterBody body = root.GetComponent<CharacterBody>();
            SetStats(body, health, levelHealth, regen, damage, levelDamage, armor, 6f, 1);
            body.baseNameToken = name.Replace("Body", "").ToUpperInvariant() + "_BODY_NAME";
            root.AddComponent<DeathRewards>();
            return root;
        }

        private static void SetStats(CharacterBody body, float health, float levelHealth, float regen, float damage, float levelDamage, float armor, float moveSpeed, int jumpCount)
        {
            body.baseMaxHealth = health;
            body.levelMaxHealth = levelHealth;
            body.baseRegen = regen;
            body.levelRegen = regen * 0.2f;
            body.baseDamage = damage;
            body.levelDamage = levelDamage;
            body.baseArmor = armor;
            body.baseMoveSpeed = moveSpeed;
            body.baseAcceleration = 80f;
            body.baseJumpPower = 15f;
            body.baseJumpCount = jumpCount;
            body.baseAttackSpeed = 1f;
            body.baseCrit = 1f;
            body.sprintingSpeedMultiplier = 1.45f;
        }

        private static GameObject Body(string name, string modelName, bool survivor)
        {
            GameObject root = NewPrefab(name, null);
            root.layer = LayerIndex.defaultLayer.intVal;
            root.AddComponent<NetworkIdentity>().localPlayerAuthority = survivor;
            CharacterBody body = root.AddComponent<CharacterBody>();
            root.AddComponent<TeamComponent>();
            HealthComponent health = root.AddComponent<HealthComponent>();
            health.body = body;
            health.globalDeathEventChanceCoefficient = 1f;
            CharacterMotor motor = root.AddComponent<CharacterMotor>();
            KinematicCharacterController.KinematicCharacterMotor kinematicMotor = root.AddComponent<KinematicCharacterController.KinematicCharacterMotor>();
            CapsuleCollider capsule = root.AddComponent<CapsuleCollider>();
            capsule.radius = 0.5f;
            capsule.height = 1.82f;
            capsule.center = Vector3.zero;
            Rigidbody rigidbody = root.AddComponent<Rigidbody>();
            rigidbody.mass = 100f;
            rigidbody.isKinematic = true;
            rigidbody.useGravity = false;
            kinematicMotor.CharacterController = motor;
            kinematicMotor.Capsule = capsule;
            kinematicMotor.AttachedRigidbodyOverride = rigidbody;
            CharacterDirection direction = root.AddComponent<CharacterDirection>();
            InputBankTest inputBank = root.AddComponent<InputBankTest>();

            // Monster bodies get only a primary slot here, while RoR2's Lemurian and Golem bodies
            // also have a secondary skill.
            SkillLocator locator = root.AddComponent<SkillLocator>();
            locator.primary = NewSkill(root, "Primary");
            if (survivor)
            {
                locator.secondary = NewSkill(root, "Secondary");
                locator.utility = NewSkill(root, "Utility");
                locator.special = NewSkill(root, "Special");
            }

            EntityStateMachine machine = root.AddComponent<EntityStateMachine>();
            machine.customName = "Body";
            machine.initialStateType = new SerializableEntityStateType(typeof(GenericCharacterMain));
            machine.mainStateType = new SerializableEntityStateType(typeof(GenericCharacterMain));
            CharacterDeathBehavior death = root.AddComponent<CharacterDeathBehavior>();
            death.deathStateMachine = machine;
            death.deathState = new SerializableEntityStateType(typeof(GenericCharacterDeath));

            Transform modelBase = NewPrefab("ModelBase", root.transform).transform;
            modelBase.localPosition = new Vector3(0f, -0.91f, 0f);
            Transform cameraPivot = NewPrefab("CameraPivot", root.transform).transform;
            cameraPivot.localPosition = new Vector3(0f, 0.8f, 0f);
            Transform aimOrigin = NewPrefab("AimOrigin", root.transform).transform;
            aimOrigin.localPosition = new Vector3(0f, 0.5f, 0f);
            GameObject model = Model(modelName, modelBase, body, health, inputBank, direction);

            CameraTargetParams camera = root.AddComponent<CameraTargetParams>();
            camera.cameraParams = StandardCameraParams();
            camera.cameraPivotTransform = cameraPivot;
            ModelLocator modelLocator = root.AddComponent<ModelLocator>();
            modelLocator.modelBaseTransform = modelBase;
            modelLocator.modelTransform = model.transform;
            root.AddComponent<SfxLocator>();

            body.aimOriginTransform = aimOrigin;
            body.hullClassification = HullClassification.Human;
            motor.characterDirection = direction;
            motor.mass = 100f;
            motor.airControl = 0.25f;
            direction.targetTransform = modelBase;
            direction.modelAnimator = model.GetComponent<Animator>();
            direction.turnSpeed = 720f;
            return root;
        }

        private static GenericSkill NewSkill(GameObject root, string skillName)
        {
            GenericSkill skill = root.AddComponent<GenericSkill>();
            skill.skillName = skillName;
            return skill;
        }

        private static GameObject Model(string name, Transform modelBase, CharacterBody body, HealthComponent health, InputBankTest inputBank, CharacterDirection direction)
        {
            GameObject model = NewPrefab(name, modelBase);
            Animator animator = model.AddComponent<Animator>();
            animator.runtimeAnimatorController = new RuntimeAnimatorController { name = name + "Controller", layerNames = new[] { "Body", "Gesture, Override" } };
            CharacterModel characterModel = model.AddComponent<CharacterModel>();
            characterModel.body = body;
            characterModel.autoPopulateLightInfos = true;
            characterModel.itemDisplayRuleSet = ItemDisplayRules("idrs" + name.Substring(3));

            Transform hips = NewPrefab("Hips", model.transform).transform;
            hips.localPosition = new Vector3(0f, 0.95f, 0f);
            Transform chest = NewPrefab("Chest", hips).transform;
            chest.localPosition = new Vector3(0f, 0.45f, 0f);
            NewPrefab("LeftHand", chest).transform.localPosition = new Vector3(-0.6f, -0.3f, 0.2f);
            NewPrefab("RightHand", chest).transform.localPosition = new Vector3(0.6f, -0.3f, 0.2f);

            GameObject hurtboxObject = NewPrefab("MainHurtbox", model.transform);
            hurtboxObject.layer = LayerIndex.entityPrecise.intVal;
            hurtboxObject.transform.localPosition = new Vector3(0f, 0.91f, 0f);
            CapsuleCollider hurtboxCapsule = hurtboxObject.AddComponent<CapsuleCollider>();
            hurtboxCapsule.radius = 0.5f;
            hurtboxCapsule.height = 1.82f;
            HurtBox hurtBox = hurtboxObject.AddComponent<HurtBox>();
            HurtBoxGroup group = model.AddComponent<HurtBoxGroup>();
            hurtBox.healthComponent = health;
            hurtBox.hurtBoxGroup = group;
            hurtBox.isBullseye = true;
            hurtBox.indexInGroup = 0;
            group.hurtBoxes = new[] { hurtBox };
            group.mainHurtBox = hurtBox;
            group.bullseyeCount = 1;

            AimAnimator aim = model.AddComponent<AimAnimator>();
            aim.inputBank = inputBank;
            aim.directionComponent = direction;
            model.AddComponent<FootstepHandler>().footstepDustPrefab = Load<GameObject>("Prefabs/GenericFootstepDust");
            return model;
        }

        // The equipment displays a survivor's rules name (the follower prefabs are blank objects)
        private static ItemDisplayRuleSet ItemDisplayRules(string name)
        {
            ItemDisplayRuleSet rules = ScriptableObject.CreateInstance<ItemDisplayRuleSet>();
            rules.name = name;
            ItemDisplayRuleSet.NamedRuleGroup Display(string equipment, string follower, string childName) => new ItemDisplayRuleSet.NamedRuleGroup
            {
                name = equipment,
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new[]
                    {
                        new ItemDisplayRule
                        {
                            ruleType = ItemDisplayRuleType.ParentedPrefab, followerPrefab = NewPrefab(follower, null), childName = childName,
                            localPos = Vector3.zero, localAngles = Vector3.zero, localScale = Vector3.one, limbMask = LimbFlags.None,
                        },
                    },
                },
            };
            rules.namedItemRuleGroups = new ItemDisplayRuleSet.NamedRuleGroup[0];
            rules.namedEquipmentRuleGroups = new[] { Display("Jetpack", "DisplayBugWings", "Chest"), Display("BFG", "DisplayBFG", "Chest") };
            return rules;
        }

        private static GameObject PlayerMaster(string name, string bodyPath)
        {
            GameObject root = Master(name, bodyPath, TeamIndex.Player);
            root.AddComponent<PlayerCharacterMasterController>();
            return root;
        }

        // An AI master: shoots its primary within range, else chases its enemy
        private static GameObject AIMaster(string name, string bodyPath, float primaryRange)
        {
            GameObject root = Master(name, bodyPath, TeamIndex.Monster);
            root.AddComponent<BaseAI>();
            AISkillDriver primary = root.AddComponent<AISkillDriver>();
            primary.customName = "Primary";
            primary.skillSlot = SkillSlot.Primary;
            primary.requireSkillReady = true;
            primary.maxDistance = primaryRange;
            primary.moveTargetType = AISkillDriver.TargetType.CurrentEnemy;
            primary.movementType = AISkillDriver.MovementType.ChaseMoveTarget;
            primary.aimType = AISkillDriver.AimType.AtCurrentEnemy;
            primary.buttonPressType = AISkillDriver.ButtonPressType.TapContinuous;
            AISkillDriver chase = root.AddComponent<AISkillDriver>();
            chase.customName = "Chase";
            chase.skillSlot = SkillSlot.None;
            chase.moveTargetType = AISkillDriver.TargetType.CurrentEnemy;
            chase.movementType = AISkillDriver.MovementType.ChaseMoveTarget;
            chase.aimType = AISkillDriver.AimType.AtCurrentEnemy;
            chase.buttonPressType = AISkillDriver.ButtonPressType.Abstain;
            chase.shouldSprint = true;
            return root;
        }

        private static GameObject Master(string name, string bodyPath, TeamIndex team)
        {
            GameObject root = NewPrefab(name, null);
            root.AddComponent<NetworkIdentity>();
            CharacterMaster master = root.AddComponent<CharacterMaster>();
            master.bodyPrefab = Load<GameObject>(bodyPath);
            master.teamIndex = team;
            root.AddComponent<Inventory>();
            root.AddComponent<MinionOwnership>();
            return root;
        }

        private static CharacterSpawnCard SpawnCard(string name, string masterPath)
        {
            CharacterSpawnCard card = ScriptableObject.CreateInstance<CharacterSpawnCard>();
            card.name = name;
            card.prefab = Load<GameObject>(masterPath);
            card.hullSize = HullClassification.Human;
            card.nodeGraphType = MapNodeGroup.GraphType.Ground;
            return card;
        }
    }
}
