/*
 * Builds console help text that explains how command-line arguments override configuration keys
 * flattened with colons. It shows usage with the running executable's name and appends the
 * configuration JSON passed in by the caller. The executable name comes from the current process,
 * and a dotnet host is shown as dotnet plus the entry file.
 */
namespace Privifen.UpdaterClient.WebHost.Common.Utility
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Text;

    /// <summary>
    /// A static class for generating the help command json output formatted.
    /// </summary>
    public static class HelpCommandFormatter
    {
        /// <summary>
        /// Formats the JSON output from the Help Command line argument with a flattened configuration.
        /// </summary>
        /// <param name="jsonConfiguration">The flattened JSON configuration.</param>
        /// <returns>The formatted output.</returns>
        public static string Format(string jsonConfiguration)
        {
            var sb = new StringBuilder();

            sb.AppendLine();
            sb.AppendLine("Description:");
            sb.AppendLine("\tWe can supply command-line arguments to override microservice's current configuration.");
            sb.AppendLine("\tConfiguration sections and keys are flattened with the use of a colon (:) to maintain the original hierarchical structure.");
            sb.AppendLine();
            sb.AppendLine("\t\tsection:key e.g. ServiceLocations:FusionBaseUri");
            sb.AppendLine();
            sb.AppendLine("\tThe value must follow an equals sign (=), or the key must have a prefix (-- or /) when the value follows a space.");
            sb.AppendLine();
            // {0,20} right-aligns the first column in 20 characters and {1,-20} left-aligns the
            // second; "No prefix" (9 characters) gets 11 leading spaces, and longer examples
            // simply run past the width.
            sb.AppendLine("\t\t" + string.Format("{0,20} | {1,-20}", "Key prefix", "Example"));
            sb.AppendLine("\t\t" + string.Format("{0,20} | {1,-20}", "----------------", "-----------------------------------------------"));
            sb.AppendLine("\t\t" + string.Format("{0,20} | {1,-20}", "No prefix", "CommandLineKey1=value1"));
            sb.AppendLine("\t\t" + string.Format("{0,20} | {1,-20}", "Two dashes(--)", "--CommandLineKey2=value2, --CommandLineKey2 value2"));
            sb.AppendLine("\t\t" + string.Format("{0,20} | {1,-20}", "Forward slash(/)", "/CommandLineKey3=value3, /CommandLineKey3 value3"));
            sb.AppendLine();

            var exeName = GetExecutableName();

            sb.AppendLine("Usage:");
            sb.AppendLine($"\t{exeName} [[--|/][section:]<key>[=]<argument>]");
            sb.AppendLine();
            sb.AppendLine("Example:");
            sb.AppendLine($"\t{exeName} ServiceLocations:FusionBaseUri=https://localhost:8811/");
            sb.AppendLine();
            sb.AppendLine("Current configuration:");
            sb.AppendLine(jsonConfiguration);
            sb.AppendLine();
            sb.AppendLine();
            sb.AppendLine("------- Scroll up for description and usage -------");

            return sb.ToString();
        }

        private static string GetExecutableName()
        {
            using (var process = Process.GetCurrentProcess())
            {
                // MainModule is the host executable, so under the dotnet host it is dotnet.exe
                // rather than the application itself.
                var filename = Path.GetFileName(process.MainModule.FileName);
                // The comparison ignores case, so DOTNET.EXE matches too.
                if (string.Equals(filename, "dotnet.exe", StringComparison.CurrentCultureIgnoreCase))
                {
                    // The first command-line argument holds the entry path, and only its file name
                    // is kept, e.g. dotnet Service.dll.
                    return $"dotnet {Path.GetFileName(Environment.GetCommandLineArgs()[0])}";
                }

                return filename;
            }
        }
    }
}
