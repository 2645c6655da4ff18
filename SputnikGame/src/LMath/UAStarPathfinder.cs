/*
 * Finds shortest 4-connected routes with A* on a grid of walkable and blocked tiles. SetMap must
 * run first: it sizes the grid, marks every tile blocked, and builds one search node per tile with
 * links to its up, down, left and right neighbors. SetTile then opens or closes tiles, keeping the
 * bool map and each node's Walkable flag in step. FindPath resets the per-node search state and
 * keeps expanding the open node with the lowest score. It then walks Parent links back from the
 * goal to fill the caller's list. Every search reuses the same node objects, so one instance runs
 * one search at a time.
 */
using System;
using System.Collections.Generic;
using Sputnik.LGenerics;
using Sputnik.LMath;

namespace SputnikGame.LMath
{
    public class UAStarPathfinder
    {
        public class USearchNode
        {
            public UVec2i Position;
            public bool Walkable;
            /// <summary>
            /// Slots are in the order up (y−1), down (y+1), left, right; a slot stays null where
            /// that neighbor would fall outside the grid.
            /// </summary>
            public USearchNode[] Neighbors;
            /// <summary>
            /// Set when a node is first reached, or reached more cheaply; FindFinalPath follows
            /// these links back to the start.
            /// </summary>
            public USearchNode Parent;
            /// <summary>
            /// Open and closed membership are tracked by these flags, which FindPath checks instead
            /// of searching the lists.
            /// </summary>
            public bool InOpenList;
            public bool InClosedList;
            /// <summary>
            /// Despite the name, this holds traveled cost plus the Manhattan estimate, the full A*
            /// score that FindBestNode ranks by.
            /// </summary>
            public float DistanceToGoal;
            public float DistanceTraveled;
        }

        /// <summary>
        /// Indexed [x, y]; rebuilt by SetMap and nulled by Clear.
        /// </summary>
        private USearchNode[,] _searchNodes;
        private int _levelWidth;
        private int _levelHeight;
        private USafeList<USearchNode> _openList;
        /// <summary>
        /// Filled only by FindFinalPath, as scratch for the reversed route; during the search,
        /// closed state lives in InClosedList.
        /// </summary>
        private USafeList<USearchNode> _closedList;
        private bool[,] _map;
        /// <summary>
        /// False until SetMap runs; FindPath refuses to search while it is false.
        /// </summary>
        private bool _ready;

        public UAStarPathfinder()
        {
            Clear();
        }

        /// <summary>
        /// Before SetMap both sizes are 0, so every position is invalid: SetTile ignores the call
        /// and GetTile returns false.
        /// </summary>
        public bool IsPosValid(int x, int y)
        {
            return x >= 0 && x < _levelWidth && y >= 0 && y < _levelHeight;
        }

        public void Clear()
        {
            _ready = false;
            _levelWidth = 0;
            _levelHeight = 0;
            _searchNodes = null;
            _map = null;
            _openList = null;
            _openList = new USafeList<USearchNode>();
            _closedList = null;
            _closedList = new USafeList<USearchNode>();
        }

        /// <summary>
        /// Replaces any previous grid; all tiles start blocked, so callers open them with SetTile
        /// afterward.
        /// </summary>
        public void SetMap(int width, int height)
        {
            Clear();
            _levelWidth = width;
            _levelHeight = height;
            _map = new bool[width, height];
            InitializeSearchNodes();
            _ready = true;
        }

        public void SetTile(int x, int y, bool walkable)
        {
            if (!IsPosValid(x, y))
                return;
            // Both copies must change together, because GetTile reads _map while the search reads
            // the node's Walkable flag.
            _map[x, y] = walkable;
            _searchNodes[x, y].Walkable = walkable;
        }

        public bool GetTile(int x, int y)
        {
            return IsPosValid(x, y) && _map[x, y];
        }

        /// <summary>
        /// Manhattan distance, which matches unit-cost steps on a 4-connected grid; e.g. (1,2) to
        /// (4,0) gives 3 + 2 = 5.
        /// </summary>
        private static float Heuristic(UVec2i point1, UVec2i point2)
        {
            return Math.Abs(point1.X - point2.X) + Math.Abs(point1.Y - point2.Y);
        }

        private void InitializeSearchNodes()
        {
            _openList = null;
            _openList = new USafeList<USearchNode>();
            _closedList = null;
            _closedList = new USafeList<USearchNode>();

            _searchNodes = null;
            _searchNodes = new USearchNode[_levelWidth, _levelHeight];

            for (var i = 0; i < _levelWidth; i++)
            {
                for (var j = 0; j < _levelHeight; j++)
                {
                    _map[i, j] = false;
                }
            }

            // Here j runs over x and i over y, matching the [x, y] indexing.
            for (var j = 0; j < _levelWidth; j++)
            {
                for (var i = 0; i < _levelHeight; i++)
                {
                    _searchNodes[j, i] = null;
                    var node = new USearchNode
                    {
                        Position = new UVec2i(j, i), Walkable = _map[j, i]
                    };
                    _searchNodes[j, i] = node;
                }
            }

            for (var j = 0; j < _levelWidth; j++)
            {
                for (var i = 0; i < _levelHeight; i++)
                {
                    var node = _searchNodes[j, i];
                    var proposedLocations = new List<UVec2i>
                    {
                        new UVec2i(j, i - 1),
                        new UVec2i(j, i + 1),
                        new UVec2i(j - 1, i),
                        new UVec2i(j + 1, i)
                    };

                    // The array always has four slots so that index k keeps its direction even
                    // when some neighbors are missing.
                    node.Neighbors = new USearchNode[proposedLocations.Count];

                    for (var k = 0; k < proposedLocations.Count; k++)
                    {
                        var location = proposedLocations[k];
                        // Edge tiles keep a null in that slot; FindPath skips null neighbors.
                        if (!IsPosValid(location.X, location.Y))
                            continue;

                        var neighbor = _searchNodes[location.X, location.Y];
                        node.Neighbors[k] = neighbor;
                    }
                }
            }
        }

        /// <summary>
        /// Only walkable nodes are reset; blocked nodes are filtered out before any of their search
        /// fields are read.
        /// </summary>
        private void ResetSearchNodes()
        {
            _openList = new USafeList<USearchNode>();
            _closedList = new USafeList<USearchNode>();

            for (var j = 0; j < _levelWidth; j++)
            {
                for (var i = 0; i < _levelHeight; i++)
                {
                    var node = _searchNodes[j, i];

                    if (node != null && node.Walkable)
                    {
                        node.InOpenList = false;
                        node.InClosedList = false;
                        node.DistanceTraveled = float.MaxValue;
                        node.DistanceToGoal = float.MaxValue;
                    }
                }
            }
        }

        /// <summary>
        /// Walks Parent links from the goal back to, but not including, the start, collecting nodes
        /// in _closedList (still empty here), then copies them out in reverse. The result runs from
        /// the first step after the start to the goal; e.g. start (0,0) and goal (2,0) on an open
        /// row give (1,0), (2,0).
        /// </summary>
        private void FindFinalPath(USafeList<UVec2i> path,
            USearchNode startNode, USearchNode endNode)
        {
            _closedList.Add(endNode);
            var parentNode = endNode.Parent;
            // Ends because each Parent assignment gives the child a strictly larger
            // DistanceTraveled than its parent, so the chain cannot loop and reaches startNode,
            // whose cost is 0.
            while (parentNode != startNode)
            {
                _closedList.Add(parentNode);
                parentNode = parentNode.Parent;
            }

            for (var i = _closedList.Count - 1; i >= 0; i--)
                path.Add(_closedList[i].Position);
        }

        /// <summary>
        /// Linear scan of the open list for the lowest score; the strict comparison keeps the
        /// earliest of tied nodes in the list's enumeration order.
        /// </summary>
        private USearchNode FindBestNode()
        {
            USearchNode currentNode = null;
            var smallestDistanceToGoal = float.MaxValue;

            foreach (var node in _openList.Content)
            {
                if (node.DistanceToGoal < smallestDistanceToGoal)
                {
                    currentNode = node;
                    smallestDistanceToGoal = currentNode.DistanceToGoal;
                }
            }

            return currentNode;
        }

        /// <summary>
        /// Returns true and fills path (start excluded, goal included) when a route exists. Path is
        /// cleared first, so it is empty after any false return; equal start and goal count as no
        /// path.
        /// </summary>
        public bool FindPath(USafeList<UVec2i> path, UVec2i startPoint, UVec2i endPoint)
        {
            path.Clear();
            if (!_ready)
                return false;
            if (!IsPosValid(startPoint.X, startPoint.Y) ||
                !IsPosValid(endPoint.X, endPoint.Y))
                return false;
            if (startPoint == endPoint)
                return false;

            ResetSearchNodes();
            var startNode = _searchNodes[startPoint.X, startPoint.Y];
            var endNode = _searchNodes[endPoint.X, endPoint.Y];
            // The start gets cost 0 and a score equal to the bare estimate; it is added even if
            // blocked, and the Walkable check below then ends the search.
            startNode.InOpenList = true;
            startNode.DistanceToGoal = Heuristic(startPoint, endPoint);
            startNode.DistanceTraveled = 0;
            _openList.Add(startNode);

            while (_openList.Count > 0)
            {
                var currentNode = FindBestNode();
                if (currentNode == null)
                    break;

                // Only the start can be blocked here, since neighbors are checked for Walkable
                // before being opened.
                if (!currentNode.Walkable)
                    break;

                // The goal is accepted when it is selected for expansion, not when it is first
                // discovered.
                if (currentNode == endNode)
                {
                    FindFinalPath(path, startNode, endNode);
                    return path.Count > 0;
                }

                foreach (var neighbor in currentNode.Neighbors)
                {
                    if (neighbor == null || !neighbor.Walkable)
                        continue;

                    // Every move costs 1.
                    var distanceTraveled = currentNode.DistanceTraveled + 1;
                    var heuristic = Heuristic(neighbor.Position, endPoint);

                    if (!neighbor.InOpenList && !neighbor.InClosedList)
                    {
                        neighbor.DistanceTraveled = distanceTraveled;
                        neighbor.DistanceToGoal = distanceTraveled + heuristic;
                        neighbor.Parent = currentNode;
                        neighbor.InOpenList = true;
                        _openList.Add(neighbor);
                    }
                    else if (neighbor.InOpenList || neighbor.InClosedList)
                    {
                        if (neighbor.DistanceTraveled > distanceTraveled)
                        {
                            neighbor.DistanceTraveled = distanceTraveled;
                            neighbor.DistanceToGoal = distanceTraveled + heuristic;
                            neighbor.Parent = currentNode;
                        }
                    }
                }

                // Closing the node after its neighbors are handled keeps it from being selected
                // again.
                _openList.Remove(currentNode);
                currentNode.InClosedList = true;
            }

            // Reached when the open list runs out or the start is blocked: no route.
            return false;
        }
    }
}
