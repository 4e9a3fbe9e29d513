// Stand-in for the set-up wizard's activity registry: a package's Factory adds its activities to the
// version manager; the wizard loads the package DLL from the program's own folder, creates
// "Tizen.TV.Service.Wizard.Activity.Factory" and forks the activity it asks for.
using System.Collections.Generic;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.Wizard
{
    public delegate WizardActivity DelegateFork();

    public interface IWizardActivityFactory
    {
        bool GetWizardActivity(ref WizardActivityVersionManager wvm);
    }

    public class WizardActivityAgent
    {
        public WizardActivityAgent(DelegateFork fork, int version)
        {
            Fork = fork;
            Version = version;
        }

        public DelegateFork Fork { get; }

        public int Version { get; }
    }

    public class WizardActivityVersionManager
    {
        private readonly Dictionary<string, WizardActivityAgent> agents = new Dictionary<string, WizardActivityAgent>();

        /// <summary>An id can be added once.</summary>
        public bool Add(string activityId, WizardActivityAgent agent, string doxygen)
        {
            if (string.IsNullOrEmpty(activityId) || agent == null || agents.ContainsKey(activityId)) return false;
            agents[activityId] = agent;
            return true;
        }

        public WizardActivityAgent Get(string activityId) => agents.TryGetValue(activityId, out WizardActivityAgent agent) ? agent : null;
    }

    public static class WizardActivityLoader
    {
        /// <summary>The package's activities, as its Factory registers them; null when the DLL or Factory is missing.</summary>
        public static WizardActivityVersionManager Load(string dllName)
        {
            var factory = PlugInLoader.Create(dllName, "Tizen.TV.Service.Wizard.Activity.Factory", typeof(IWizardActivityFactory)) as IWizardActivityFactory;
            if (factory == null) return null;
            var wvm = new WizardActivityVersionManager();
            return factory.GetWizardActivity(ref wvm) ? wvm : null;
        }
    }
}
