// Stand-in for Steamworks.NET's SteamManager: the platform client is not rebuilt and no platform is
// talked to; the in-memory Steamworks stand-in is always ready.

/// <summary>
/// Keeps the Steam client running for the game.
/// </summary>
public static class SteamManager
{
    public static bool Initialized
    {
        get { return true; }
    }
}
