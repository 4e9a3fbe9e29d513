// Stand-in for the SAF event handler of the event mediator.
namespace Tizen.TV.Service.Flux.SAF
{
    public delegate void _EventHandler(object data = null);
}
