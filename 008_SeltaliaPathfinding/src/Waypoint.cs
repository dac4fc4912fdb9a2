/*
 * Stores one stop on a path: its position, arrival tick, node type and, when built from a node,
 * that source node. RemoveWeight and Dispose both release the weight the source node holds for the
 * arrival tick, and a waypoint without a source node does nothing there. Serialize and the
 * BinaryReader constructor write and read the same fixed record, without the source node.
 */
using System;
using System.IO;
using Mogre;

namespace Seltalia.Pathfinding
{
    [Serializable]
    public class Waypoint : IDisposable
    {
        private long arrival_Time;
        public long ArrivalTime { get { return arrival_Time; } set { arrival_Time = value; } }
        private Vector3 pos;
        public Vector3 Position { get { return pos; } }
        public NodeType Node_type;
        private LogicNode source;
        public LogicNode SourceNode { get { return source; } }

        /**
         * Create waypoint
         */ 
        public Waypoint(LogicNode src, long t)
        {
            source = src;
            pos = src.Position;
            arrival_Time = t;
            Node_type = src.m_nt;
        }

        /// <summary>
        /// Off-grid waypoints have no source node, so removing weight does nothing for them.
        /// </summary>
        public Waypoint(Vector3 out_of_grid_pos, long t)
        {
            source = null;
            pos = out_of_grid_pos;
            arrival_Time = t;
            Node_type = NodeType.OUT_OF_GRID;
        }

        /**
         * Remove the weight this waypoint put on its source node at the arrival time
         */ 
        internal void RemoveWeight()
        {
            if (source != null)
                source.RemoveWeight(arrival_Time);
        }

        /**
         * Serialize
         */
        public void Serialize(BinaryWriter OutStream)
        {
            // Record layout: Int64 arrival time, then the three Single coordinates x, y and z,
            // then the node type as an Int32; the BinaryReader constructor reads them in the same
            // order.
            OutStream.Write(arrival_Time);
            OutStream.Write(pos.x);
            OutStream.Write(pos.y);
            OutStream.Write(pos.z);
            OutStream.Write((int)Node_type);        
        }

        /**
         * Constructor for loading end nodes from Serialization.
         */ 
        public Waypoint(BinaryReader InStream)
        {
            //Currently Not saving index info
            arrival_Time = InStream.ReadInt64();
            pos = new Vector3();
            pos.x = InStream.ReadSingle();
            pos.y = InStream.ReadSingle();
            pos.z = InStream.ReadSingle();
            Node_type = (NodeType)InStream.ReadInt32();

            // A loaded waypoint has no source node, so PathObject resolves it through the node map
            // or builds a new node.
            source = null;
        }
        
        /**
         * Interface implementations
         * 
         * Dispose: remove the weight from the source node
         */ 
        public void Dispose()
        {
            if (source != null)
                source.RemoveWeight(arrival_Time);
        }
    }
}
