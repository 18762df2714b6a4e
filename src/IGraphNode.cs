/*
 * Graph node that hands each neighbour of type T to a visitor callback.
 */
using System;

public interface IGraphNode<T>
{
    void VisitNeighbours(Action<T> neighbours);
}
