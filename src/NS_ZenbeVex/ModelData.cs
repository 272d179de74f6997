/*
 * Holds the parts of a character model that transformations switch: for each skin its transform,
 * body, face and eye renderers and base hair, and, shared by all skins, one hair object per
 * transformation together with its renderer. The fields are filled in elsewhere.
 */
using UnityEngine;

namespace NS_ZenbeVex
{
    // The hair objects of a character model, and the renderers of each of its skins
    public struct ModelData
    {
        public struct SkinData
        {
            public Transform m_skinTransform;
            public SkinnedMeshRenderer[] m_bodyRenderers;
            public SkinnedMeshRenderer m_faceRenderer;
            public SkinnedMeshRenderer m_eyeRenderer;
            public GameObject m_hair_base;
            public SkinnedMeshRenderer m_baseHairRenderer;
        }

        /// <summary>
        /// One entry per skin; copying the struct still shares this array.
        /// </summary>
        public SkinData[] m_skinData;

        public GameObject m_hair_ssj;
        public GameObject m_hair_ssj3;
        public GameObject m_hair_ui;
        public GameObject m_hair_ssja;
        public GameObject m_hair_ssjc;

        public MeshRenderer m_ssjHairRenderer;
        public MeshRenderer m_ssj3HairRenderer;
        public MeshRenderer m_uiHairRenderer;
        public MeshRenderer m_ssjaHairRenderer;
        public MeshRenderer m_ssjcHairRenderer;
    }
}
