// Stands in for Steamworks.NET's SteamManager: Steam counts as running only when the local workshop folder is set.
using System;

/// <summary>Whether Steam is up. Here it is up exactly when WORKSHOP_STANDIN_FOLDER names a folder.</summary>
public static class SteamManager
{
    /// <summary>True when the environment variable WORKSHOP_STANDIN_FOLDER is set and not empty.</summary>
    public static bool Initialized
    {
        get { return !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WORKSHOP_STANDIN_FOLDER")); }
    }
}
