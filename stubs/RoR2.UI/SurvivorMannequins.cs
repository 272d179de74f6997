// Stand-in for RoR2's lobby mannequins (RoR2.SurvivorMannequins): the diorama holds one slot per player
// (slot 0 is the local player's); a slot shows an instance of its survivor's displayPrefab, replaced when
// the character select chooses another survivor. The diorama gathers its slots when enabled. Skins on the
// mannequin are the display model's own business (the mod's model swap reads the loadout's skin itself).
using UnityEngine;

namespace RoR2.SurvivorMannequins
{
    public partial class SurvivorMannequinDioramaController : global::UnityEngine.MonoBehaviour
    {
        private SurvivorMannequinSlotController[] mannequinSlots = new SurvivorMannequinSlotController[0];

        private void OnEnable() => On.RoR2.SurvivorMannequins.SurvivorMannequinDioramaController.OnEnable_Chain((s) => s.OnEnableBody())(this);
        private void OnEnableBody()
        {
            mannequinSlots = GetComponentsInChildren<SurvivorMannequinSlotController>(true);
        }

        // The character select's choice for the local player
        internal void ShowLocalSurvivor(SurvivorDef survivorDef)
        {
            if (mannequinSlots.Length > 0) mannequinSlots[0].ShowSurvivor(survivorDef);
        }
    }

    public partial class SurvivorMannequinSlotController : global::UnityEngine.MonoBehaviour
    {
        private SurvivorDef currentSurvivorDef;
        private Transform mannequinInstanceTransform;

        internal void ShowSurvivor(SurvivorDef survivorDef)
        {
            if (survivorDef == currentSurvivorDef && (survivorDef == null || mannequinInstanceTransform != null)) return;
            currentSurvivorDef = survivorDef;
            if (mannequinInstanceTransform != null) Object.DestroyImmediate(mannequinInstanceTransform.gameObject);
            mannequinInstanceTransform = null;
            if (survivorDef != null && survivorDef.displayPrefab != null)
                mannequinInstanceTransform = Object.Instantiate(survivorDef.displayPrefab, transform.position, transform.rotation, transform).transform;
        }
    }
}
