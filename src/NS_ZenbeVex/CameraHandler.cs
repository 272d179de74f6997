using RoR2;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace NS_ZenbeVex
{
    /// <summary>
    /// Tracks every camera override it adds to the body's CameraTargetParams so each can be removed
    /// later, one at a time by label or all together.
    /// </summary>
    public class CameraHandler : CharacterModComponent
    {
        /// <summary>
        /// These values become the override request priority, so their order relative to each other
        /// decides which override ranks higher.
        /// </summary>
        public enum ECameraPriority
        {
            Transfomation = 10,
            Skill = 11,
        }

        private RoR2.CameraTargetParams m_cameraTargetParams;

        // Camera transition time for smooth transitions
        private const float DEFAULT_CAMERA_TRANSITION_TIME = 0.2f;

        // Trackers for camera position overrides
        private List<CameraTargetParams.CameraParamsOverrideHandle> m_cameraParamsOverrideHandles = new List<CameraTargetParams.CameraParamsOverrideHandle>();
        private Dictionary<string, CameraTargetParams.CameraParamsOverrideHandle> m_labelledCameraParamsOverrideHandles = new Dictionary<string, CameraTargetParams.CameraParamsOverrideHandle>();

        public override void Init()
        {
            base.Init();
            m_cameraTargetParams = GetComponent<CameraTargetParams>();
        }

        // Base Calcs

        public Vector3 GetCalculatedBaseCameraPosition(out bool isChanged)
        {
            float cameraScale = 1.0f;
            float verticalOffset = 0.0f;
            isChanged = false;

            // other calcs
            var transformationHandler = GetComponent<TransformationHandler>();
            if (transformationHandler != null)
            {
                var mainTrans = transformationHandler.GetCurrentTransformationState(ETransformationType.MAIN) as MainTransformationState;
                if (mainTrans != null)
                {
                    cameraScale = mainTrans.GetCameraScale();
                    verticalOffset = mainTrans.GetVerticalCameraOffset();
                    // Only a scale other than 1 sets isChanged; a vertical offset on its own
                    // leaves it false.
                    isChanged |= cameraScale != 1.0f;
                }
            }

            // Base Camera Override
            var baseOverride = CharacterCameraParamsData.basic;
            baseOverride.idealLocalCameraPos = new Vector3(0.0f, 0.0f, -8.18f);
            // With scale 0.5 and offset 1: (0, 0, -8.18) * 0.5 + (0, 1, 0) = (0, 1, -4.09).
            return ((baseOverride.idealLocalCameraPos.value) * cameraScale) + new Vector3(0.0f, verticalOffset, 0.0f);
        }

        // Gets the vanilla camera back in the general area
        public void ResetCameraPosition()
        {
            // Only an authority copy for which IsServerDoppelganger() is false touches the camera;
            // every other caller returns without changing anything.
            if (!IsAuthority() || IsServerDoppelganger()) return;

            foreach (var cameraParamsOverrideHandle in m_cameraParamsOverrideHandles)
            {
                m_cameraTargetParams.RemoveParamsOverride(cameraParamsOverrideHandle, DEFAULT_CAMERA_TRANSITION_TIME);
            }

            // Handles are removed and the collections cleared in separate steps because changing a
            // list or dictionary while a foreach walks it throws. Both are cleared only after
            // every handle has been handed back.
            foreach (var labelledCameraParamsOverrideHandle in m_labelledCameraParamsOverrideHandles)
            {
                m_cameraTargetParams.RemoveParamsOverride(labelledCameraParamsOverrideHandle.Value, DEFAULT_CAMERA_TRANSITION_TIME);
            }

            m_cameraParamsOverrideHandles.Clear();
            m_labelledCameraParamsOverrideHandles.Clear();
        }

        // Allows scaling the overall camera position (e.g. for different perspectives)
        public void MultiplyCameraPosition(float value, ECameraPriority cameraPriority, string label = "")
        {
            if (!IsAuthority() || IsServerDoppelganger()) return;

            // The base is whatever GetCameraPosition() returns at call time, read before a
            // same-label override is removed, so repeated calls can compound.
            AddCameraPositionOverride(GetCameraPosition() * value, cameraPriority, label);
        }

        // Adds an override to the current camera position (to e.g. bring it closer to the character)
        public void AddCameraPositionOverride(Vector3 newPos, ECameraPriority cameraPriority, string label = "")
        {
            if (!IsAuthority() || IsServerDoppelganger()) 
                return;

            if (m_cameraTargetParams == null)
            {
                return;
            }

            // Makes sure the label is unique
            if (!string.IsNullOrEmpty(label))
            {
                // Any override already under this label is removed first, so a label never has two
                // live overrides. Otherwise the dictionary entry would be replaced and the older
                // handle would stay on the camera with no way to remove it.
                RemoveCameraPositionOverride(label, DEFAULT_CAMERA_TRANSITION_TIME);
            }

            // Starting from currentCameraParamsData keeps every other camera setting as it is now.
            // Only the ideal local position is replaced, and its alpha is set to 1.
            var cameraParamsOverrideRequest = new CameraTargetParams.CameraParamsOverrideRequest
            {
                cameraParamsData = m_cameraTargetParams.currentCameraParamsData,
                priority = (int)cameraPriority
            };
            cameraParamsOverrideRequest.cameraParamsData.idealLocalCameraPos.value = newPos;
            cameraParamsOverrideRequest.cameraParamsData.idealLocalCameraPos.alpha = 1.0f;

            // This call handles the whole override process
            CameraTargetParams.CameraParamsOverrideHandle cameraParamsOverrideHandle = m_cameraTargetParams.AddParamsOverride(cameraParamsOverrideRequest, DEFAULT_CAMERA_TRANSITION_TIME);

            // Add the handle to the array for tracking purposes
            if (!string.IsNullOrEmpty(label))
            {
                if (!m_labelledCameraParamsOverrideHandles.TryAdd(label, cameraParamsOverrideHandle))
                {
                    m_labelledCameraParamsOverrideHandles[label] = cameraParamsOverrideHandle;
                }
            }
            else
            {
                // Unlabelled handles pile up here and can only be removed all together by
                // ResetCameraPosition.
                m_cameraParamsOverrideHandles.Add(cameraParamsOverrideHandle);
            }
        }

        // Removes a specific override for the camera position
        public bool RemoveCameraPositionOverride(string label, float transitionTime = DEFAULT_CAMERA_TRANSITION_TIME)
        {
            // Try to get the specific handle for this label
            if (!m_labelledCameraParamsOverrideHandles.TryGetValue(label, out var cameraParamsOverrideHandle))
            {
                return false; // No override with this label found
            }

            // An unknown label returns false and leaves the camera untouched. A null label makes
            // the dictionary lookup throw, which AddCameraPositionOverride avoids by calling this
            // only for non-empty labels.
            m_cameraTargetParams.RemoveParamsOverride(cameraParamsOverrideHandle, transitionTime);
            m_labelledCameraParamsOverrideHandles.Remove(label);
            return true;
        }

        // Gets the current camera position
        public Vector3 GetCameraPosition()
        {
            // this will fail if called too early, such as during items unpacking
            // in such a case, assign the reference here which will then allow us
            // to complete the call properly
            if (!m_cameraTargetParams)
            {
                MainPlugin.DebugWarning("GetCameraPosition() called too early, assigning m_cameraTargetParams now.");
                m_cameraTargetParams = GetComponent<CameraTargetParams>();
            }

            return m_cameraTargetParams.currentCameraParamsData.idealLocalCameraPos.value;
        }

        // Adds camera recoil from a minimum and maximum in each axis
        public void AddCameraRecoil(float verticalMin, float verticalMax, float horizontalMin, float horizontalMax)
        {
            if (!IsAuthority() || IsServerDoppelganger()) 
                return;

            m_cameraTargetParams.AddRecoil(verticalMin, verticalMax, horizontalMin, horizontalMax);
        }
        public void TryAddBaseCameraOverride()
        {
            if (!IsAuthority() || IsServerDoppelganger()) 
                return;

            Vector3 cameraPositionOverride = GetCalculatedBaseCameraPosition(out bool isChanged);
            // The override is added whatever isChanged reports. The fixed label makes each call
            // replace the previous base override instead of stacking.
            AddCameraPositionOverride(cameraPositionOverride, ECameraPriority.Transfomation, "TransformationState");
        }
    }
}
