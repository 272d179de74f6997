// GENERATED SKELETON
using System.Collections.Generic;
using UnityEngine;
namespace HG
{
    public static class GetComponentsCache<T>
    {
        public static List<T> GetGameObjectComponents(GameObject gameObject) { throw new System.NotImplementedException(); }
    }
}
