using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace DestructionEngine
{
    /// <summary>
    /// Extract contour, that allows to form wires on the mesh surface
    /// Calls cannot be nested (nor multithreaded)
    /// Offers:
    ///  - Edge finding
    ///  - Wire extracting
    /// </summary>
    public class Contour
    {
        private struct MidPoint
        {
            public int _id;
            public int _vertexId;
            public int _idNext;
            public int _idPrev;
        }

        public int _pMidPointsCount { get; private set; } // max array size

        // processed mesh contour
        public List<Dictionary<int, int>> _contour;

        private ArrayDictionary<MidPoint> _midPoints; // midPoints buffer array
        private LSHash _lsHash;

        /// <summary>
        /// There are three slots per triangle. For example, 100 triangles give 300 midpoint slots
        /// and hash entries.
        /// </summary>
        public void AllocateBuffers(int trianglesNum)
        {
            int maxMidPoints = trianglesNum * 3;
            _pMidPointsCount = maxMidPoints;
            _midPoints = new ArrayDictionary<MidPoint>(maxMidPoints);
            _lsHash = new LSHash(maxMidPoints);
        }

        public void AddTriangle(int triangleID, int id0, int id1, Vector3 v0, Vector3 v1)
        {
            LSHash.InternalUnit unit = _lsHash.Add(v0, v1, triangleID);

            int midPointID = unit._id;

            MidPoint pt;

            // The first sighting of a midpoint records id0 as its vertex and marks it with -1 as a
            // wire start. A later sighting stores id0 as the previous id instead.
            if (_midPoints.TryGetValue(midPointID, out pt))
            {
                pt._idPrev = id0;
            }
            else
            {
                pt._id = midPointID;
                pt._idPrev = -1;
                pt._vertexId = id0;
            }

            // The latest call always overwrites the next id.
            pt._idNext = id1;

            _midPoints[midPointID] = pt;
        }

        public bool FindContours()
        {
            List<Dictionary<int, int>> edges = new List<Dictionary<int, int>>();

            Dictionary<int, int> wire = null;

            int wireIdx = 0;
            MidPoint p;
            // Walking starts at key 0. If key 0 was never set, no wires are found.
            bool found = _midPoints.TryGetValue(wireIdx, out p);

            while (found)
            {
                int vertexNext = p._vertexId;
                int idNext = p._idNext;
                int idPrev = p._idPrev;

                // A previous id of -2 marks a point as processed; real ids are never negative.
                bool isNewWire = idPrev == -1;

                // begin new wire
                if (isNewWire)
                {
                    wireIdx = p._id;

                    // Mark 'em as processed
                    p._idPrev = -2;

                    // Store
                    _midPoints[p._id] = p;

                    // Create new wire
                    wire = new Dictionary<int, int>();
                    // Each wire maps a vertex id to the next id. Adding a vertex already in the
                    // wire throws ArgumentException.
                    edges.Add(wire);

                    // Add new point
                    wire.Add(vertexNext, idNext);
                }
                else
                {
                    p._idPrev = -2;
                    _midPoints[p._id] = p;

                    // Add wire point
                    wire.Add(vertexNext, idNext);
                }

                // Go to the next point //

                found = _midPoints.TryGetValue(idNext, out p);

                // Not interesting path
                if (found && (p._id == 0 || p._idPrev == -2))
                {
                    // close wire by duplicating last vertex id; a wire back at its start holds it already

                    wire[p._vertexId] = p._idNext;
                    // stop path processing
                    found = false;
                }

                // not a contour
                if (found == false)
                {
                    //reset search at the next point not yet processed
                    do
                    {
                        found = ++wireIdx < _pMidPointsCount && _midPoints.TryGetValue(wireIdx, out p);
                    }
                    while (found && p._idPrev == -2);
                }
            }

            _contour = edges;
            // Returns false when no wire was built. Each call replaces _contour.
            return _contour.Count != 0;
        }
    }
}
