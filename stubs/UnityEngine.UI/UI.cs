// SKELETON: declarations only, to be given their behaviour
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Events;
using UnityEngine.AddressableAssets;
using RoR2;
using RoR2.Skills;
using RoR2.Navigation;
using RoR2.UI;
using RoR2.CharacterAI;
using EntityStates;
using BepInEx.Configuration;
using KinematicCharacterController;
using Rewired;
using Mono.Cecil.Cil;
using Object = UnityEngine.Object;

namespace UnityEngine.UI
{
    public partial class AspectRatioFitter : global::UnityEngine.EventSystems.UIBehaviour
    {
        public AspectRatioFitter.AspectMode aspectMode { get => default; set { } }
        public enum AspectMode : int { WidthControlsHeight = 1 }
    }
    public partial class Button : global::UnityEngine.UI.Selectable
    {
        public Button.ButtonClickedEvent onClick { get => default; set { } }
        public partial class ButtonClickedEvent : global::UnityEngine.Events.UnityEvent
        {
        }
    }
    public abstract partial class Graphic : global::UnityEngine.EventSystems.UIBehaviour
    {
        public Color color { get => default; set { } }
    }
    public partial class GraphicRaycaster : global::UnityEngine.EventSystems.UIBehaviour
    {
    }
    public partial class Image : global::UnityEngine.UI.MaskableGraphic
    {
        public float fillAmount { get => default; set { } }
        public Sprite sprite { get => default; set { } }
    }
    public abstract partial class MaskableGraphic : global::UnityEngine.UI.Graphic
    {
    }
    public partial class Selectable : global::UnityEngine.EventSystems.UIBehaviour
    {
        public bool interactable { get => default; set { } }
    }
    public partial class Text : global::UnityEngine.UI.MaskableGraphic
    {
        public string text { get => default; set { } }
    }
}
