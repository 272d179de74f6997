/*
 * Drives one fullscreen post-processing effect, with all state held in static fields. Begin moves
 * the effect object and all its children onto the post-process layer, makes its volume global at
 * full weight with neutral values, and turns off each enabled PostProcessLayer on scene cameras,
 * remembering them. The next Tick turns those layers back on once so they rebuild their volume
 * lists and pick up the new volume. Apply then sets hue shift, saturation, lens distortion and
 * weight as often as needed. End zeroes the weight, turns on any layers still held and notifies
 * listeners of the volume change.
 */
using RoR2;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace NS_ZenbeVex
{
    public static class FullscreenColorGrade
    {
        /// <summary>
        /// Layers that Begin switched off and that wait for Tick or End to switch them back on; the
        /// list is cleared after that so each layer is turned on only once.
        /// </summary>
        private static readonly List<PostProcessLayer> s_deferredScenePostProcessLayers = new List<PostProcessLayer>();
        /// <summary>
        /// Set by Begin so the next Tick restores the layers; End clears it because it restores
        /// them itself.
        /// </summary>
        private static bool s_recachePostProcessNextUpdate;

        public static void Begin(GameObject fx)
        {
            if (fx == null) return;
            s_activeFx = fx;
            var volume = fx.GetComponent<PostProcessVolume>();
            // The volume is switched off here and back on after the layer change, so it registers
            // again under its new layer.
            if (volume != null) volume.enabled = false;
            int layer = LayerIndex.postProcess.intVal;
            var transforms = fx.GetComponentsInChildren<Transform>(true);
            // The true argument includes inactive children, so each object under the effect
            // renders on the post-process layer.
            foreach (var t in transforms) t.gameObject.layer = layer;
            if (volume != null)
            {
                volume.isGlobal = true;
                volume.weight = 1.0f;
                volume.enabled = true;
                // Begins neutral: at weight 1 with zero hue shift, saturation and distortion,
                // nothing visible changes until Apply runs.
                WriteSettings(volume, 0f, 0f, 0f);
            }
            // Turning scene camera layers off now and on again next Tick, with dirty
            // notifications, makes them collect the newly global volume.
            DisableSceneCamPostProcessLayers();
            PostProcessVolume.DispatchVolumeSettingsChangedEvent();
            s_recachePostProcessNextUpdate = true;
        }

        /// <summary>
        /// Expects Begin to have set up the volume; a missing object or volume makes this a no-op.
        /// </summary>
        public static void Apply(GameObject fx, float hueShift, float saturation, float distortion, float weight)
        {
            if (fx == null) return;
            var volume = fx.GetComponent<PostProcessVolume>();
            if (volume == null) return;
            volume.weight = weight;
            WriteSettings(volume, hueShift, saturation, distortion);
            PostProcessVolume.DispatchVolumeSettingsChangedEvent();
        }

        public static void Tick()
        {
            if (s_recachePostProcessNextUpdate)
            {
                // Cleared before restoring, so one Begin leads to one restore.
                s_recachePostProcessNextUpdate = false;
                EnableDeferredScenePostProcessLayers();
            }
        }

        public static void End()
        {
            // With no active effect, End still restores any held layers and sends the
            // notification.
            if (s_activeFx != null)
            {
                var volume = s_activeFx.GetComponent<PostProcessVolume>();
                if (volume != null) volume.weight = 0f;
                s_activeFx = null;
            }
            s_recachePostProcessNextUpdate = false;
            EnableDeferredScenePostProcessLayers();
            PostProcessVolume.DispatchVolumeSettingsChangedEvent();
        }

        private static void WriteSettings(PostProcessVolume volume, float hueShift, float saturation, float distortion)
        {
            // GetSetting gives null when the profile lacks that effect, and that effect is then
            // skipped; overrideState must be true or the value is not applied.
            var grading = volume.profile.GetSetting<ColorGrading>();
            if (grading != null)
            {
                grading.hueShift.overrideState = true;
                grading.hueShift.value = hueShift;
                grading.saturation.overrideState = true;
                grading.saturation.value = saturation;
            }
            var lens = volume.profile.GetSetting<LensDistortion>();
            if (lens != null)
            {
                lens.intensity.overrideState = true;
                lens.intensity.value = distortion;
            }
        }

        private static void DisableSceneCamPostProcessLayers()
        {
            s_deferredScenePostProcessLayers.Clear();
            s_recachePostProcessNextUpdate = false;
            ReadOnlyCollection<CameraRigController> instances = CameraRigController.readOnlyInstancesList;
            for (int i = 0; i < instances.Count; i++)
            {
                CameraRigController controller = instances[i];
                // The Unity bool conversion also skips destroyed controllers and cameras.
                if ((bool)controller && (bool)controller.sceneCam)
                {
                    PostProcessLayer layer = controller.sceneCam.GetComponent<PostProcessLayer>();
                    // Only layers that are enabled are switched off and recorded, so a layer that
                    // was already off stays off on restore.
                    if ((bool)layer && layer.enabled)
                    {
                        layer.enabled = false;
                        s_deferredScenePostProcessLayers.Add(layer);
                    }
                }
            }
        }

        private static void EnableDeferredScenePostProcessLayers()
        {
            for (int i = 0; i < s_deferredScenePostProcessLayers.Count; i++)
            {
                PostProcessLayer layer = s_deferredScenePostProcessLayers[i];
                // Layers destroyed in the meantime, for example with their camera, are skipped.
                if ((bool)layer)
                {
                    layer.enabled = true;
                    // Marks the global volume list dirty and the settings changed, so the layer
                    // collects volumes again, including the effect volume.
                    layer.OnGlobalVolumesDirty();
                    layer.OnVolumeSettingsChanged();
                }
            }
            s_deferredScenePostProcessLayers.Clear();
        }

        private static GameObject s_activeFx;
    }
}
