/*
 * A link between two vertices on consecutive levels, checked once in the constructor: the first
 * vertex is on level N and the second on N+1.
 */
using System;

namespace RENSAVIK.TopologyMap.Logic
{
    public class Edge
    {
        public Edge(Vertice first, Vertice second)
        {
            if (first == null || second == null)
            {
                throw new ApplicationException("Both vertices should be set");
            }
            // Order matters: a pair on levels (2, 3) is accepted, while (3, 2) or (2, 4) throws.
            if (first.Level + 1 != second.Level)
            {
                throw new ApplicationException("Edge should connect near levels");
            }
            First = first;
            Second = second;
        }

        public Vertice First { get; private set; }
        public Vertice Second { get; private set; }

        public bool HasVertice(Vertice vertice)
        {
            if (vertice == null)
            {
                throw new ApplicationException("Vertice can not be null");
            }
            return First == vertice || Second == vertice;
        }
    }
}
