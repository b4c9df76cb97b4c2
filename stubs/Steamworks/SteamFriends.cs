// Stand-in for Steamworks.NET's SteamFriends: the local user's name from a setting; written for this
// project, not the library's code.
using System;

namespace Steamworks
{
    public static class SteamFriends
    {
        /// <summary>The environment variable STANDIN_STEAM_USER, else "Player".</summary>
        public static string GetPersonaName()
        {
            string name = Environment.GetEnvironmentVariable("STANDIN_STEAM_USER");
            return string.IsNullOrEmpty(name) ? "Player" : name;
        }
    }
}
