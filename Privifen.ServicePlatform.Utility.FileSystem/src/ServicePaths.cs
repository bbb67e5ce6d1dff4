/*
 * Builds a machine-wide data folder path by appending "Privifen" to the common application data
 * root, computed once on first property read and cached afterward.
 */
using System;

namespace Privifen.ServicePlatform.Utility.FileSystem;

/// <summary>
/// Path to root folders for services
/// </summary>
public static class ServicePaths
{
    /// <summary>
    /// C:\ProgramData\Privifen
    /// </summary>
    public static string PrivifenProgramDataFolderPath
    {
        get
        {
            // The first read runs the factory below; the default Lazy mode is thread-safe and
            // caches a thrown exception too, so later reads rethrow it.
            return lazyPrivifenProgramDataFolderPath.Value;
        }
    }
    private static readonly Lazy<string> lazyPrivifenProgramDataFolderPath =
        new Lazy<string>(() =>
        {
            String programDataRoot =
                System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            // An empty special-folder result falls back to the ProgramData environment variable.
            if (String.IsNullOrEmpty(programDataRoot))
            {
                programDataRoot = System.Environment.GetEnvironmentVariable("ProgramData");
            }
            if (String.IsNullOrEmpty(programDataRoot))
            {
                throw new InvalidOperationException(
                    "Both Environment.GetFolderPath and the ProgramData environment variable returned empty.");
            }
            return System.IO.Path.Combine(programDataRoot, "Privifen");
        });
}
