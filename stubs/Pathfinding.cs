// Stand-in for the A* pathfinding package (Pathfinding): not the package. There is no obstacle graph, so a path runs
// straight from its start to its end, and the seeker hands it to the callback at once.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public class Path
    {
        public List<Vector3> vectorPath;
        public bool error;
    }

    public delegate void OnPathDelegate(Path p);

    public class Seeker : MonoBehaviour
    {
        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            Path path = new Path { vectorPath = new List<Vector3> { start, end } };
            callback(path);
            return path;
        }
    }
}
