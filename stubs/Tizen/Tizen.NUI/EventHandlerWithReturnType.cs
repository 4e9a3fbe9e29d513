// Stand-in for NUI's event handler that returns whether the event was consumed.
namespace Tizen.NUI
{
    public delegate R EventHandlerWithReturnType<T, U, R>(T source, U e);
}
