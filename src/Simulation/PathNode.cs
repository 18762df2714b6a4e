/*
 * A waypoint that caches its world position in Awake and links to a next node. In the editor it
 * draws a small blue sphere, a line to NextNode and a faint sphere of DestinationRadius.
 */
using UnityEngine;

namespace Simulation
{
	public sealed class PathNode : MonoBehaviour
    {
        public PathNode NextNode;
        public float DestinationRadius = 1f;
        public float PathRadius = 1f;

        [System.NonSerialized]
        internal PathController pathController;

        /// <summary>
        /// Cached in Awake and refreshed only when gizmos draw, so moving the node at runtime does
        /// not update position.
        /// </summary>
        Vector3 _position;
        public Vector3 position { get { return _position; } }

        void SetPosition(Vector3 position)
        {
            _position = position;
        }

        void Awake()
        {
            SetPosition(transform.position);
        }

        void OnDrawGizmos()
        {
            // Refreshing here keeps the drawn spot correct while the node is moved in the editor.
            SetPosition(transform.position);

            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(position, 0.2f);
            if (NextNode != null)
            {
                Gizmos.DrawLine(position, NextNode.transform.position);
            }
            Gizmos.color = new Color(0, 0, 1, 0.1f);
            Gizmos.DrawSphere(position, DestinationRadius);
        }
    }
}
