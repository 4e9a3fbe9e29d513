/*
 * Signature of a topology-change callback that takes one string argument.
 */
namespace MultiControlApp.Mediator
{
    public delegate void TopologyChangeEvent(string from);
}
