//Stand-in for Unity's navigation and UI modules and the Collections package, not those themselves:
//a navmesh that is the ground plane y = 0, and the health bar's slider.
using System;

namespace Unity.Collections { }

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float value, maxValue;
    }
}

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    //The navmesh is the ground plane y = 0
    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition with { y = 0 } };
            return Math.Abs(sourcePosition.y) <= maxDistance;
        }
    }

    public class NavMeshAgent : Component
    {
        public int areaMask = NavMesh.AllAreas;

        public void Warp(Vector3 newPosition) => transform.position = newPosition;
    }
}
