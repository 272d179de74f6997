// The pack's character model, built as a plain GameObject hierarchy with just the children the framework
// looks up by name (the art itself is blank): Skin_N with its BP_ parts, CustomHairHolder with the hair
// objects, T_<ABBR> transformation parts, TempHurtbox, and the humanoid bones the Animator gives out by name.
using System.Collections.Generic;
using System.Linq;
using NS_ZenbeVex;
using StandIn;
using UnityEngine;

namespace Example.Pack
{
    public static class SaiyanModel
    {
        public const int SkinCount = 2;

        private static readonly string[] s_hairNames = { "SuperSaiyanHair", "SuperSaiyan3Hair", "UltraInstinctHair", "SuperSaiyanA_Hair", "SuperSaiyanC_Hair" };

        // Clip lengths of the states the framework plays and times
        private static readonly Dictionary<string, float> s_clips = new Dictionary<string, float>
        {
            { "KiCharge_Start_Anim", 0.5f }, { "KiCharge_End_Anim", 0.3f },
            { "Melee_1_Anim", 0.6f }, { "Melee_2_Anim", 0.6f }, { "Melee_3_Anim", 0.8f },
            { "Generic_Transform", 1.75f }, { "Generic_Transform_Fast", 1.35f }, { "Death", 2f }
        };

        public static GameObject Build(string modelName)
        {
            GameObject root = Child(modelName, Engine.AssetRoot);
            GameObject model = Child("mdl" + modelName, root.transform);
            model.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController
            {
                name = modelName + "Controller",
                layerNames = new[] { "Body", "Gesture" },
                animationClips = s_clips.Select(clip => new AnimationClip { name = clip.Key, length = clip.Value }).ToArray()
            };

            for (int i = 0; i < SkinCount; i++)
            {
                string skinName = "Skin_" + i;
                GameObject skin = Child(skinName, model.transform);
                skin.SetActive(i == 0);
                Part(skinName + "_BP_FACE", skin.transform, 3);
                Part(skinName + "_BP_EYES", skin.transform, 1);
                Part(skinName + "_BP_HAIR", skin.transform, 1);
                Part(skinName + "_BP_BUST", skin.transform, 1);
                Part(skinName + "_BP_HANDS", skin.transform, 1);
                Part(skinName + "_BP_LEGS", skin.transform, 1);
            }

            GameObject hairHolder = Child("CustomHairHolder", model.transform);
            foreach (string hairName in s_hairNames)
            {
                GameObject hair = Child(hairName, hairHolder.transform);
                hair.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material(BaseAssets.Base_Black) { name = hairName } };
                hair.SetActive(false);
            }

            // SSJ4 has its own bust and hands
            GameObject ssj4 = Child("T_SSJ4", model.transform);
            Part("T_SSJ4_BP_BUST", ssj4.transform, 1);
            Part("T_SSJ4_BP_HANDS", ssj4.transform, 1);
            ssj4.SetActive(false);

            GameObject hurtbox = Child("TempHurtbox", model.transform);
            CapsuleCollider capsule = hurtbox.AddComponent<CapsuleCollider>();
            capsule.center = new Vector3(0f, 0.9f, 0f);
            capsule.radius = 0.5f;
            capsule.height = 1.8f;

            GameObject hips = Child("Hips", model.transform, 0.9f);
            GameObject chest = Child("Chest", hips.transform, 0.5f);
            Child("LeftHand", chest.transform, 0.1f).transform.localPosition = new Vector3(-0.5f, 0.1f, 0.3f);
            Child("RightHand", chest.transform, 0.1f).transform.localPosition = new Vector3(0.5f, 0.1f, 0.3f);
            return root;
        }

        private static GameObject Child(string name, Transform parent, float height = 0f)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(0f, height, 0f);
            return go;
        }

        private static void Part(string name, Transform parent, int materialCount)
        {
            Child(name, parent).AddComponent<SkinnedMeshRenderer>().sharedMaterials =
                Enumerable.Range(0, materialCount).Select(i => new Material(BaseAssets.Base_Black) { name = name + "_" + i }).ToArray();
        }
    }

    // The framework's model swap for the pack's characters: finds the model from the character's registry entry
    public class SaiyanModelSwap : CharacterModelSwapBase
    {
        protected override GameObject GetCharacterAssetPrefab()
        {
            return SaiyanRegistration.GetModelPrefab(GetCachedCharacterNameValue());
        }

        protected override void Awake()
        {
            base.Awake();
            InitCharacterModel(CharacterModDataManager.GetCharacterNameData(GetCachedCharacterNameValue()));
        }
    }

    // The pack's transformation handler: a lethal hit, once Ultra Instinct is unlocked, plays its cutscene instead
    public class SaiyanTransformationHandler : TransformationHandler
    {
        protected override bool TryDoCutsceneUltraInstinctTransformation()
        {
            MainTransformationState ultraInstinct = GetRuntimeUltraInstinctTransformation();
            if (ultraInstinct == null || !ultraInstinct.RuntimeValues.IsAvailable || GetCurrentTransformationState(ETransformationType.MAIN) == ultraInstinct || !CanDoGenericTransformationCutscene())
            {
                return false;
            }
            DoCutsceneGenericTransformation(GetRuntimeUltraInstinctTransformationIndex(), m_genericTransformationCutsceneTime, m_genericTransformationCutsceneTransformationTime);
            return true;
        }
    }

    // The pack's unique skill per form: only Super Saiyan has one
    public class SaiyanTransformationData : CharacterTransformationData
    {
        public override string GetTransformationSkillName(string transformationSkillNameID)
        {
            return transformationSkillNameID == "TSuperSaiyan" ? GetCachedCharacterNameValue() + "SuperBeam" : TRANSFORMATION_SKILL_NONE_STRING;
        }

        // The pack's rebalance of the forms: they unlock at half the total mastery
        public override TModifier GetTransformationModifier()
        {
            TModifier modifier = base.GetTransformationModifier();
            modifier.AddElement("m_totalMasteryLevelsToUnlock", 0f, 0.5f);
            return modifier;
        }
    }
}
