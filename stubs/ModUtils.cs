// A small working replacement for the mod utility library, written from the plug-in's calls.
using System;
using System.Linq;

namespace EquinoxsModUtils
{
    /// <summary>
    /// The game's two moments as events, and look-ups by display name in GameDefines.instance.
    /// </summary>
    public static class ModUtils
    {
        public static event EventHandler GameDefinesLoaded;
        public static event EventHandler GameLoaded;

        /// <summary>
        /// Called by the host once the game's defines have loaded.
        /// </summary>
        public static void RaiseGameDefinesLoaded()
        {
            GameDefinesLoaded?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Called by the host once a save has loaded.
        /// </summary>
        public static void RaiseGameLoaded()
        {
            GameLoaded?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Returns the resource with exactly this display name, or null.
        /// </summary>
        public static ResourceInfo GetResourceInfoByName(string name)
        {
            return GameDefines.instance.resources.FirstOrDefault(resource => resource.displayName == name);
        }

        /// <summary>
        /// Returns the unlock with exactly this display name, or null.
        /// </summary>
        public static Unlock GetUnlockByName(string name)
        {
            return GameDefines.instance.unlocks.FirstOrDefault(unlock => unlock.displayName == name);
        }

        /// <summary>
        /// Logs a warning naming the thing when it is null.
        /// </summary>
        public static void NullCheck(object obj, string name)
        {
            if (obj == null)
            {
                Console.WriteLine("[Warning:EquinoxsModUtils] " + name + " is null");
            }
        }
    }
}
