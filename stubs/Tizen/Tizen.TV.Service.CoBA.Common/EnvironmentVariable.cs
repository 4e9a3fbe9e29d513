// Stand-in for the CoBA service library's environment reader: the program's environment variables.
namespace Tizen.TV.Service.CoBA.Common
{
    public static class EnvironmentVariable
    {
        public static string GetEnvironmentVariable(string name) => global::System.Environment.GetEnvironmentVariable(name);
    }
}
