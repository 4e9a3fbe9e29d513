// Stand-in for the TV UI framework's Component: the kind of view a list's bridge creates and binds.
namespace Tizen.TV.FLUX.Component
{
    public class Component : ComponentBase
    {
    }
}
