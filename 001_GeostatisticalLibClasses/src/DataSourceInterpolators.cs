/*
 * Samples point records from a KrigingData table into Kpoint objects, indexes them in a quadtree,
 * records their X, Y and value extents, and hands the points, tree and extent to a SearchData for
 * neighbour lookups. CreatePointsK must run first because it creates the quadtree and replaces
 * extent. npoints counts the sampled points, not the source rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace GeostatisticalLib.Classes
{
    public class DataSourceInterpolators
    {
        #region const
        /// <summary>
        /// Inputs with at least this many rows are cut down to exactly this many randomly chosen
        /// rows.
        /// </summary>
        private const int LIMIT = 5000;
        #endregion

        #region constructor

        public DataSourceInterpolators(KrigingData data, int idField)
        {
            this.CreatePointsK(data, idField);
            Search = new SearchData(this.Kpoints, this.quadTree, extent);
        }

        #endregion

        #region Methods

        public SearchData GetSearch()
        {
            return Search;
        }

        /// <summary>
        /// Below LIMIT this returns 0..count-1 in order. Otherwise it draws LIMIT distinct indices
        /// in random order, removing each pick from the pool so none repeats. Example: count 12000
        /// gives 5000 indices, and count 0 gives an empty list. The Random has no fixed seed, so
        /// the sample can differ between runs.
        /// </summary>
        public List<int> SelectRandom(int count)
        {
            var list = Enumerable.Range(0, count).ToList();

            if (count < LIMIT)
                return list;

            var ret = new List<int>();
            var rand = new Random();

            while (list.Count > 0 && ret.Count < LIMIT)
            {
                var randIndex = rand.Next(list.Count);

                ret.Add(list[randIndex]);
                list.RemoveAt(randIndex);
            }

            return ret;
        }

        #endregion

        #region Private methods

        private void CreatePointsK(KrigingData shapeLayer, int idField)
        {
            quadTree = new QuadTree();

            Stat my = new Stat(false), mx = new Stat(false), mz = new Stat(false);
            var indexes = this.SelectRandom(shapeLayer.Rows.Count);

            npoints = indexes.Count();
            
            for (var i = 0; i < indexes.Count; ++i)
            {
                var index = indexes[i];
                var klayer = (PointF)shapeLayer.Rows[index]["Coordinate"];
                var c = new Kpoint(klayer.X, klayer.Y, Convert.ToDouble(shapeLayer.Rows[index][idField]), index);
                
                this.Kpoints.Add(c);
                quadTree.Insert(klayer.X, klayer.Y, c);

                my += new Stat(klayer.Y);
                mx += new Stat(klayer.X);
                mz += new Stat(c.W);
            }

            // extentZ becomes {min value, max value} and extent becomes {minX, minY, maxX, maxY},
            // replacing the six-entry default.
            extentZ = new double[] { mz.Min, mz.Max };
                       
            extent = new double[] { mx.Min, my.Min, mx.Max, my.Max };
        }


        #endregion

        #region Properties
        public List<Kpoint> Kpoints { get; set; } = new List<Kpoint>();

        public double[] extent { get; set; } = new double[]
        {
            double.MaxValue, double.MaxValue, double.MaxValue,
            -double.MaxValue, -double.MaxValue, -double.MaxValue
        };

        public double[] extentZ { get; set; } = new double[] { double.MaxValue, -double.MaxValue };

        public SearchData Search { get; set; }

        public QuadTree quadTree { get; set; }

        public int npoints { get; private set; }

        public int np { get; set; }

        #endregion
    }
}
