using System;
using System.IO;
using Microsoft.Win32;

namespace MiveTra.DigitalFactory.FileWatcher.UI
{
    public class AutostartManager
    {
        private readonly string SubKeyAutostart;
        private readonly string AppEnvironment;
        private readonly string AppDirectory;

        private readonly string InitialStartCheckFilePath;

        private const string ApplicationNameBase = "FentavanFileAgent";
        private const string PrdEnvironmentKey = "PRD";

        private readonly string _command;

        public AutostartManager(string appDirectory, string appEnvironment, string subKeyAutostart)
        {
            // backwards compatibility: PRD adds no environment name suffix
            appEnvironment = string.Equals(appEnvironment, PrdEnvironmentKey, StringComparison.OrdinalIgnoreCase)
                ? string.Empty
                : appEnvironment;

            // Already empty for PRD, so the PRD environment maps to the bare value name
            // "FentavanFileAgent".
            AppEnvironment = appEnvironment;
            SubKeyAutostart = subKeyAutostart;
            // The executable path is quoted so a directory with spaces stays one argument; the
            // trailing "autostart" argument is passed at logon.
            _command = "\"" + Path.Combine(appDirectory, "FENTAVAN File Agent.exe") + "\" autostart";
            AppDirectory = appDirectory;
            // The presence of this file marks that the first-run registration has already
            // happened.
            InitialStartCheckFilePath = Path.Combine(appDirectory, "initialStart.txt");
        }

        public void SetAutostart(bool enable, string env = null)
        {
            if (string.IsNullOrEmpty(env))
            {
                env = AppEnvironment;
            }

            SetAutostart(enable, SubKeyAutostart, env, _command);
        }

        public bool GetAutostartEnabled()
        {
            // Throws a NullReferenceException if the subkey does not exist, because OpenSubKey
            // then returns null.
            using var key = Registry.CurrentUser.OpenSubKey(SubKeyAutostart, true);

            // Only the presence of the value counts; its command is not compared with this
            // installation's command.
            var value = key.GetValue(ApplicationNameBase + AppEnvironment);
            if (value != null)
            {
                return true;
            }

            return false;
        }

        public void SetInitialAutostart()
        {
            // Runs only once per application directory; later starts keep whatever autostart
            // choice the user has set since.
            if (File.Exists(InitialStartCheckFilePath))
            {
                return;
            }

            // ensure single autostart registration per machine
            if (!string.Equals(AppEnvironment, PrdEnvironmentKey, StringComparison.OrdinalIgnoreCase))
            {
                using var key = Registry.CurrentUser.OpenSubKey(SubKeyAutostart, true);

                var value = key.GetValue(ApplicationNameBase) as string;
                // The bare "FentavanFileAgent" entry is removed when its command contains this
                // environment's name; a PRD command lacks the suffix and is left in place.
                if (!string.IsNullOrEmpty(value) && value.IndexOf(ApplicationNameBase + AppEnvironment, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    // if there is any autostart registered for this application with the same environment remove it
                    SetAutostart(false, PrdEnvironmentKey);
                }
            }

            SetAutostart(true);

            // write initial start file into application folder
            if (!Directory.Exists(AppDirectory))
            {
                Directory.CreateDirectory(AppDirectory);
            }
            // The file is created empty; only its existence matters.
            using (var sw = File.Create(InitialStartCheckFilePath))
            { }
        }

        /// <summary>
        /// Sets the autostart.
        /// </summary>
        /// <param name="enable">if set to <c>true</c> [enable].</param>
        /// <param name="subKeyAutostart">The registry sub key below the current user holding the autostart entries.</param>
        /// <param name="env"> Hotfix = "HF", or whatever. Set to null for "transparence mode".</param>
        /// <param name="value">The command registered for the autostart.</param>
        public static void SetAutostart(bool enable, string subKeyAutostart, string env = null, string value = null)
        {
            // PRD maps to the unsuffixed name, so "PRD", null and empty all address the value
            // "FentavanFileAgent".
            if (string.Equals(env, PrdEnvironmentKey, StringComparison.OrdinalIgnoreCase))
            {
                env = string.Empty;
            }

            var name = ApplicationNameBase + env;

            using var key = Registry.CurrentUser.OpenSubKey(subKeyAutostart, true);

            if (enable)
            {
                // When called without a value argument, value is null, and RegistryKey.SetValue
                // throws on a null value.
                key.SetValue(name, value);
            }
            else
            {
                // Disabling an entry that is not registered is not treated as an error.
                key.DeleteValue(name, false);
            }
        }
    }
}
