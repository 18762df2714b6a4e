/*
 * Stand-in for the framework's Svelto.ES node contracts, which the code only names: a node and
 * the root that holds nodes.
 */
namespace Svelto.ES
{
    public interface INode
    {
    }

    public interface INodeEnginesRoot
    {
    }
}
