using System;
using System.Collections.Generic;
using System.Linq;

namespace GeostatisticalLib.Classes
{
    /// <summary>
    /// Point quadtree: each node holds a sample and splits the plane into four quadrants at it.
    /// </summary>
    public class QuadTree
    {
        private class Node
        {
            public double X, Y;
            public Kpoint P;
            public Node[] Kids = new Node[4];
        }

        private Node root;

        // Bit 0: x at or right of the node; bit 1: y at or above it.
        private static int Quadrant(Node n, double x, double y)
        {
            return (x >= n.X ? 1 : 0) + (y >= n.Y ? 2 : 0);
        }

        public void Insert(double x, double y, Kpoint p)
        {
            var node = new Node { X = x, Y = y, P = p };
            if (root == null) { root = node; return; }
            for (var n = root; ;)
            {
                var q = Quadrant(n, x, y);
                if (n.Kids[q] == null) { n.Kids[q] = node; return; }
                n = n.Kids[q];
            }
        }

        /// <summary>
        /// Up to count samples nearest to (x, y), nearest first, leaving out those skip rejects.
        /// </summary>
        public List<Kpoint> Nearest(double x, double y, int count, Func<Kpoint, bool> skip)
        {
            var best = new List<KeyValuePair<double, Kpoint>>();
            Visit(root, x, y, count, skip, best, double.NegativeInfinity, double.PositiveInfinity,
                double.NegativeInfinity, double.PositiveInfinity);
            return best.Select(b => b.Value).ToList();
        }

        // best is kept sorted by squared distance; branches whose box lies farther than the count-th best are pruned.
        private void Visit(Node n, double x, double y, int count, Func<Kpoint, bool> skip,
            List<KeyValuePair<double, Kpoint>> best, double x0, double x1, double y0, double y1)
        {
            if (n == null) return;
            double bx = Math.Max(Math.Max(x0 - x, x - x1), 0), by = Math.Max(Math.Max(y0 - y, y - y1), 0);
            if (best.Count == count && bx * bx + by * by > best[count - 1].Key) return;

            if (!skip(n.P))
            {
                var d = (n.X - x) * (n.X - x) + (n.Y - y) * (n.Y - y);
                var i = best.FindIndex(b => b.Key > d);
                best.Insert(i < 0 ? best.Count : i, new KeyValuePair<double, Kpoint>(d, n.P));
                if (best.Count > count) best.RemoveAt(count);
            }

            // The quadrant holding (x, y) first, the diagonal one last.
            var q = Quadrant(n, x, y);
            for (var k = 0; k < 4; k++)
            {
                var c = q ^ k;
                Visit(n.Kids[c], x, y, count, skip, best, (c & 1) != 0 ? n.X : x0, (c & 1) != 0 ? x1 : n.X,
                    (c & 2) != 0 ? n.Y : y0, (c & 2) != 0 ? y1 : n.Y);
            }
        }
    }

    /// <summary>
    /// Neighbour search for the estimators: the nearest samples through the quadtree.
    /// </summary>
    public class SearchData
    {
        /// <summary>Most neighbours an estimate uses.</summary>
        public const int MaxNeighbours = 16;

        private readonly QuadTree tree;

        public SearchData(List<Kpoint> points, QuadTree tree, double[] extent)
        {
            this.tree = tree;
        }

        /// <summary>
        /// The nearest samples to (x, y); with include false, samples at exactly (x, y) are left out.
        /// </summary>
        public void ListPointAvailables(out List<Kpoint> points, double x, double y, bool include)
        {
            points = tree.Nearest(x, y, MaxNeighbours, p => !include && p.X == x && p.Y == y);
        }
    }
}
