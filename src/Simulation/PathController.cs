/*
 * Registers a path with LevelSimulation, collects every PathNode on this object and its children,
 * gives each node a back-reference to this controller, and picks a random starting node if none is
 * set.
 */
using Svelto.IoC;
using UnityEngine;

namespace Simulation
{
    public sealed class PathController : MonoBehaviour
    {
        public PathNode StartingNode;
        public bool IsLargePath;
        private PathNode[] _nodes;

        [Inject]
        internal LevelSimulation PathRegistry { private get; set; }
        public PathNode[] nodes { get { return _nodes; } }

        private void SetNodes(PathNode[] nodes)
        {
            _nodes = nodes;
        }

        void Start()
        {
            // Registration happens before nodes is filled, so anything that reads nodes during
            // AddPath sees null.
            PathRegistry.AddPath(this);

            SetNodes(GetComponentsInChildren<PathNode>());

            // Give the nodes back a reference to this pathController
            foreach (var node in nodes)
            {
                node.pathController = this;
            }

            if (StartingNode == null)
                StartingNode = nodes[Random.Range(0, nodes.Length)];
        }
    }
}
