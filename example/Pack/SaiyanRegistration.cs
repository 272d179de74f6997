// The pack's part, which in the game is another mod: a CharacterRegistrationBase subclass registering one
// survivor with the framework, its form roster, components and skills.
using System.Collections.Generic;
using System.Linq;
using NS_ZenbeVex;
using RoR2;
using RoR2.Skills;
using UnityEngine;

namespace Example.Pack
{
    public class SaiyanRegistration : CharacterRegistrationBase
    {
        // The pack's default roster: base form, main forms, Kaioken None and the Kaioken forms (loaded indexes)
        public static readonly int[] DefaultRoster = { 0, 1, 2, 3, 4, 5, 6, 21, 22, 23, 24, 25, 26 };

        /// <summary>
        /// Holds each character's model root by name. The constructor fills it, and SaiyanModelSwap
        /// reads it through GetModelPrefab.
        /// </summary>
        private static readonly Dictionary<string, GameObject> s_modelPrefabs = new Dictionary<string, GameObject>();

        // What the pack has seen happen, for the example to print
        public static readonly List<string> Events = new List<string>();

        public static GameObject GetModelPrefab(string characterName)
        {
            // A name that was never registered gives null.
            return s_modelPrefabs.TryGetValue(characterName, out GameObject prefab) ? prefab : null;
        }

        public string CharacterName => m_cachedCharacterName;
        public string BodyName { get; }

        /// <summary>
        /// The order of steps matters here. Name data must exist before
        /// SetupValidTransformationIndexes takes it by ref, the model is built before
        /// RegisterCharacter receives it, and SetupProjectiles runs last.
        /// </summary>
        public SaiyanRegistration(string characterName)
        {
            m_cachedCharacterName = characterName;
            BodyName = characterName + "Body";

            // Name data is added only when missing. Its model and body names follow the character
            // name, for example "ZenbeModel" and "ZenbeBody".
            if (!CharacterModDataManager.HasCharacterNameData(characterName))
            {
                CharacterModDataManager.AddCharacterNameData(characterName, characterName + "Model", BodyName);
            }
            SetupValidTransformationIndexes(ref CharacterModDataManager.GetCharacterNameData(characterName));
            // Every instance subscribes to the same static delegate. SetupDefaultRoster ignores
            // other names, so with Zenbe and Vex both subscribed, each character's roster is
            // filled once.
            TransformationBank.SetupDefaultRuntimeTransformationIndexes_Delegate += SetupDefaultRoster;

            // Registering the same name again replaces the earlier model in the dictionary.
            s_modelPrefabs[characterName] = SaiyanModel.Build(characterName + "Model");
            RegisterCharacter(characterName, typeof(SaiyanModelSwap), null, s_modelPrefabs[characterName], 1, 1, 1, 1, 1);
            SetupProjectiles();
        }

        private void SetupDefaultRoster(string characterName)
        {
            if (characterName != m_cachedCharacterName)
            {
                return;
            }

            foreach (int loadedIndex in DefaultRoster)
            {
                TransformationBank.AddChosenRuntimeTransformationIndex_Unsorted(loadedIndex);
            }
        }

        protected override void SetupValidTransformationIndexes(ref CharacterModData cmd)
        {
            // Clearing first means the valid main forms are exactly the twenty indexes 1 to 20.
            // Index 0, the base form, is not among them.
            cmd.ValidMainTransformationsIndexes.Clear();
            for (int i = 1; i <= 20; i++)
            {
                cmd.ValidMainTransformationsIndexes.Add(i);
            }
        }

        protected override void RegisterComponents(GameObject mainBody, GameObject displayBody, CharacterModData cmd)
        {
            // The base registration runs first; the pack's handler and data components are then
            // added on top of what it set up.
            base.RegisterComponents(mainBody, displayBody, cmd);

            mainBody.AddComponent<SaiyanTransformationHandler>().m_kaiokenEnabled = true;
            mainBody.AddComponent<DuoSkillHandler>();
            mainBody.AddComponent<SaiyanTransformationData>();
            // The display body gets only the transformation data, with no handler or duo skill.
            displayBody.AddComponent<SaiyanTransformationData>();
        }

        protected override void RegisterSkills(GameObject characterPrefab, SkillLocator locator)
        {
            base.RegisterSkills(characterPrefab, locator);

            string name = m_cachedCharacterName;
            // Skill names take the character name as a prefix, giving each survivor its own names,
            // such as "ZenbeMelee" and "VexMelee".
            Register_Skill<SaiyanMelee>(locator.primary.skillFamily, typeof(SaiyanMelee), name + "Melee", "Strike in a combo.", null, false, 0f, 0f, 1, 0f);
            Register_Skill<SaiyanBeam>(locator.secondary.skillFamily, typeof(SaiyanBeam), name + "Beam", "Charge a ki beam, release to fire.", null, true, 10f, 0f, 1, 4f);
            Register_Skill<KichargeSkill>(locator.utility.skillFamily, typeof(KichargeSkill), name + "KiCharge", "Hold to charge ki.", null, true, 0f, 0f, 1, 0f);
            Register_Skill<FlipSkill>(locator.special.skillFamily, typeof(FlipSkill), name + "Flip", "Flip away, immune.", null, true, FlipSkill.BaseKiCost, 0f, 1, FlipSkill.SkillCooldown);

            // The unique skill goes into the ultimate family on CharacterModSkillsHandler, not the
            // locator. Its name, "<name>SuperBeam", is the one SaiyanTransformationData returns
            // for TSuperSaiyan.
            SkillFamily uniqueFamily = characterPrefab.GetComponent<CharacterModSkillsHandler>().ultimate.skillFamily;
            Register_Skill<SaiyanSuperBeam>(uniqueFamily, typeof(SaiyanSuperBeam), name + "SuperBeam", "A Super Saiyan's beam.", null, true, 30f, 0f, 1, 8f);
        }

        // One definition per Skin_N of the model (SaiyanModel.SkinCount)
        protected override CharacterSkinCatalog.CharacterSkinDefinition[] GetSkinDefinitions()
        {
            // The order must match the model's Skin_0 and Skin_1 children, one definition each.
            return new[]
            {
                new CharacterSkinCatalog.CharacterSkinDefinition("Default", new Color(1f, 0.5f, 0f)),
                new CharacterSkinCatalog.CharacterSkinDefinition("Training Gi", new Color(0.2f, 0.3f, 0.9f)),
            };
        }

        protected override void RegisterStats(CharacterBody characterBody)
        {
            // Max health starts at 110 and rises by 33 for each level gained.
            characterBody.baseMaxHealth = 110f;
            characterBody.levelMaxHealth = 33f;
        }

        protected override void RegisterPassiveSkillInfo(SkillLocator locator)
        {
            locator.passiveSkill.skillNameToken = "Saiyan Blood";
            locator.passiveSkill.skillDescriptionToken = CreateBasePassiveDescription();
        }

        protected override void OnCharacterDeath(GameObject characterGO)
        {
            Events.Add(m_cachedCharacterName + " has fallen");
        }

        protected override void OnCharacterReadyUp(GameObject sourceGO)
        {
            Events.Add(m_cachedCharacterName + " is ready");
        }

        protected override void SetupProjectiles()
        {
            // Only the character named "Vex" gets a single-target blast; every other name, Zenbe
            // included, gets the exploding kind.
            PackContent.CreateKiBlast(m_cachedCharacterName + "KiBlast", m_cachedCharacterName == "Vex");
        }

        protected override void CallSpawnCharacterMenuDisplay()
        {
            // When no survivor def has this name, no menu display is spawned.
            SurvivorDef survivor = RoR2.ContentManagement.ContentManager.survivorDefs.FirstOrDefault(x => x.cachedName == m_cachedCharacterName);
            if (survivor != null)
            {
                SpawnCharacterMenuDisplay(survivor.displayPrefab, Vector3.zero);
            }
        }

        protected override string CreateOutroText()
        {
            // For Zenbe, this reads "..and so Zenbe left, stronger than ever."
            return "..and so " + m_cachedCharacterName + " left, stronger than ever.";
        }
    }
}
