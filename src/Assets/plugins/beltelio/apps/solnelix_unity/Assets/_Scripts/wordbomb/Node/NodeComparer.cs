/*
 * Orders nodes by FieldX ascending, and within one FieldX by FieldY descending; for example, (1,5)
 * comes before (1,2), which comes before (2,9).
 */
using System.Collections.Generic;

/// <summary>
/// ノード比較用
/// </summary>
public class NodeComparer : IComparer<NodeController>
{
    public int Compare(NodeController node1, NodeController node2)
    {
        if (node1.FieldX != node2.FieldX)
        {
            return node1.FieldX - node2.FieldX;
        }

        return node2.FieldY - node1.FieldY;
    }
}
