using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using log4net;
using SVD.Extensions;

[assembly: InternalsVisibleTo("Tests")]

namespace App
{
    static class Program
    {
        /// <summary>
        /// The id under which the activation window keeps the trial date.
        /// </summary>
        internal const int AppId = 1;

        public static readonly ILog Log = LogManager.GetLogger(typeof(Program));
        public static readonly ExtensionManager Extensions = new ExtensionManager();
        public static readonly ContainerSettings Config = LoadConfig();

        [STAThread]
        static void Main()
        {
            log4net.Config.XmlConfigurator.Configure();
            using (ActivationForm activation = new ActivationForm(AppId, "SVD"))
            {
                if (activation.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
            }
            Application.Run(new VideoListForm());
        }

        /// <summary>
        /// Reads the accounts, gives every extension that has none an enabled one, and saves them.
        /// </summary>
        static ContainerSettings LoadConfig()
        {
            ContainerSettings config = new ContainerSettings();
            // Assigned even when there is one: Mono reads the empty default as a new list, and saves
            // such a list only once it is assigned.
            config.Settings = config.Settings ?? new AccountList();
            foreach (IExtensionContract extension in Extensions.Extensions)
            {
                if (config.Settings.FindAccount(extension.UID) == null)
                {
                    config.Settings.AddAccount(extension.UID, true);
                }
            }
            config.Save();
            return config;
        }
    }
}
