/*
 * Stores a growing list of 3D nodes and evaluates a cubic Hermite curve between neighbouring
 * nodes, using Catmull-Rom style tangents. UpdateTangents computes tangents incrementally; it must
 * run after nodes are added and before Interpolate uses a leg. TrimExcess drops leading legs while
 * keeping node and tangent indices aligned.
 */
using System;
using System.Collections.Generic;
using Mogre;

namespace Seltalia.MogreUtil.Interpolation
{
    public class OpenSpline
    {
        private List<Vector3> nodes;
        private List<Vector3> tangents;
        private int tangentsCalculatedTill = -1;

        #region CONSTRUCTION / DESTRUCTION

        public OpenSpline()
        {
            this.nodes = new List<Vector3>();
        }

        #endregion
        
        #region PUBLIC METHODS
		
        public void Add(Vector3 node)
        {
            this.nodes.Add(node);
        }

        public void UpdateTangents()
        {
            if (this.tangents == null)
            {
                this.tangents = new List<Vector3>();
                // The first tangent is half the first chord, so the first call needs at least two
                // nodes.
                this.tangents.Add((this.nodes[1] - this.nodes[0]) * 0.5f);
				this.tangentsCalculatedTill = 0;
            }
            // Resumes after the last computed tangent; the newest node gets none yet because its
            // central difference needs a successor.
            for (int i = this.tangentsCalculatedTill + 1; i < this.nodes.Count - 1; i++)
            {
                Vector3 tangent = (this.nodes[i + 1] - this.nodes[i - 1]) * 0.5f;
				// A near-zero central difference, as when a node's two neighbours coincide, reuses
				// the previous tangent.
				if (tangent.SquaredLength < 0.00001f && i > 0)
                    tangent = this.tangents[i - 1];
                this.tangents.Add(tangent);
            }
            this.tangentsCalculatedTill = this.tangents.Count - 1;
        }

        public Int32 NumCalculatedLegs
        {
            get
            {
                // Highest leg index whose two tangents both exist: with 5 nodes the tangents cover
                // indices 0..3, so this yields 2.
                return this.tangentsCalculatedTill - 1;
            }
        }

        public Vector3 LastNode
        {
            get
            {
                return this.nodes[this.nodes.Count - 1];
            }
        }

        public void TrimExcess(Int32 leg)
        {
            if (leg == 0)
                return;
            // Removes leading nodes and their tangents together and shifts the counter, so old leg
            // n becomes leg n - leg.
            this.nodes.RemoveRange(0, leg);
            this.tangents.RemoveRange(0, leg);
            this.tangentsCalculatedTill -= leg;
        }
		
        #endregion
        
        #region CORE
        
        public Vector3 Interpolate(Int32 leg, Single p)
        {
            Vector3 p0 = this.nodes[leg];
            Vector3 p1 = this.nodes[leg + 1];
            Vector3 m0 = this.tangents[leg];
            Vector3 m1 = this.tangents[leg + 1];

            float pp = p * p;
            float ppp = pp * p;

            // Cubic Hermite basis for p in [0,1]: p = 0 returns p0 exactly and p = 1 returns p1.
            float h00 = 2 * ppp - 3 * pp + 1;
            float h10 = -2 * ppp + 3 * pp;
            float h01 = ppp - 2 * pp + p;
            float h11 = ppp - pp;

            return p0 * h00 + m0 * h01 + p1 * h10 + m1 * h11;
        }
		
        #endregion
    }
}
