// Stand-in for the CoBA service library's work items handed to its worker threads.
namespace Tizen.TV.Service.CoBA.Common
{
    public delegate object WorkerTask(object o);

    public delegate object TaskFunction(object o);
}
