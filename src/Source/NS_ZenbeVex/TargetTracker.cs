using RoR2;
using UnityEngine;

namespace NS_ZenbeVex
{
    public class TargetTracker : MonoBehaviour
    {
        public HurtBox GetTrackingTarget() { return null; }
        public GameObject GetTrackingTargetAsGO() { return null; }
    }
}
