// Stand-in for RoR2's navigation node graphs: a stage's MapNodeGroup holds the positions of its nodes of
// one graph type (the stand-in's stages have a ground graph on their floor); the director places
// objects "at the nearest node" with FindNearestNode. No path-finding.
using System.Collections.Generic;
using StandIn;
using UnityEngine;

namespace RoR2.Navigation
{
    public partial class MapNodeGroup : global::UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Only Ground is declared here; RoR2's GraphType also has Air and Rail.
        /// </summary>
        public enum GraphType : int { Ground = 0 }

        private static readonly List<MapNodeGroup> s_instances = new List<MapNodeGroup>();
        static MapNodeGroup() { Engine.OnReset += () => s_instances.Clear(); }

        public GraphType graphType;
        public List<Vector3> nodes = new List<Vector3>();

        private void OnEnable() => s_instances.Add(this);
        private void OnDisable() => s_instances.Remove(this);

        // The node of the given graph nearest to a position, among the enabled groups; null when there is none
        public static Vector3? FindNearestNode(GraphType graphType, Vector3 position)
        {
            Vector3? best = null;
            float bestDistance = float.MaxValue;
            foreach (MapNodeGroup group in s_instances)
            {
                if (group.graphType != graphType) continue;
                foreach (Vector3 node in group.nodes)
                {
                    float d = (node - position).sqrMagnitude;
                    if (d < bestDistance) { bestDistance = d; best = node; }
                }
            }
            return best;
        }
    }
}
