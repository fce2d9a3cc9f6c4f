// Unity engine stand-in: NavMeshAgent (moves its transform toward the destination on the ground
// plane, facing its way, while not stopped) and NavMeshSurface (bakes nothing: no mesh is made).
using System;
using UnityEngine;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        [field: SerializeField] public float speed { get; set; } = 3.5f;
        public bool isStopped { get; set; }
        Vector3? _destination;

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            return true;
        }

        internal void Tick(float dt)
        {
            if (isStopped || _destination == null) return;
            var to = _destination.Value - transform.position;
            to.y = 0;
            float distance = to.magnitude;
            if (distance < 0.01f) return;
            transform.position += to.normalized * Math.Min(speed * dt, distance);
            transform.rotation = Quaternion.Euler(0, MathF.Atan2(to.x, to.z) * Mathf.Rad2Deg, 0);
        }
    }
}

namespace Unity.AI.Navigation
{
    public class NavMeshSurface : MonoBehaviour
    {
        public LayerMask layerMask;
        public bool HasData { get; private set; }
        public void BuildNavMesh() => HasData = true;
        public void RemoveData() => HasData = false;
    }
}
