// A plain stand-in for the BepInEx mod loader: only the members that the plug-in uses.
using System;
using System.Reflection;

namespace BepInEx
{
    /// <summary>
    /// Names a plug-in for the mod loader.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string guid, string name, string version)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>
    /// The base of every plug-in; its Logger is named after the plug-in's [BepInPlugin] name.
    /// </summary>
    public abstract class BaseUnityPlugin
    {
        protected BaseUnityPlugin()
        {
            Logger = new Logging.ManualLogSource(GetType().GetCustomAttribute<BepInPlugin>().Name);
        }

        protected Logging.ManualLogSource Logger { get; }
    }
}

namespace BepInEx.Logging
{
    /// <summary>
    /// A named log source that writes its lines to the console.
    /// </summary>
    public class ManualLogSource
    {
        private readonly string sourceName;

        public ManualLogSource(string sourceName)
        {
            this.sourceName = sourceName;
        }

        public void LogInfo(object data)
        {
            Console.WriteLine("[Info   :" + sourceName + "] " + data);
        }
    }
}
