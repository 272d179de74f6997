// Stand-in for RoR2's HG utilities: GetComponentsCache hands out a list of a GameObject's components of
// a type (the game reuses pooled lists; here each call gets a new one).
using System.Collections.Generic;
using UnityEngine;

namespace HG
{
    public static partial class GetComponentsCache<T>
    {
        public static List<T> GetGameObjectComponents(GameObject gameObject) => new List<T>(gameObject.GetComponents<T>());
    }
}
