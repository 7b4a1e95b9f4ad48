// Stand-in for BepInEx, the plug-in loader that Rain World runs mods in: the plug-in attribute and base class,
// and a loader that makes each plug-in of an assembly and starts it as Unity starts a component.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID;
        public string Name;
        public string Version;

        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
    }

    public static class Chainloader
    {
        public static List<BaseUnityPlugin> Load(Assembly assembly)
        {
            var plugins = new List<BaseUnityPlugin>();
            foreach (Type type in assembly.GetTypes())
            {
                if (type.GetCustomAttribute<BepInPlugin>() == null)
                {
                    continue;
                }
                var plugin = (BaseUnityPlugin)Activator.CreateInstance(type);
                foreach (string message in new[] { "Awake", "OnEnable" })
                {
                    type.GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(plugin, null);
                }
                plugins.Add(plugin);
            }
            return plugins;
        }
    }
}

namespace BepInEx.Logging
{
    // Here so that the namespace HP_Config names in its usings exists.
    public class ManualLogSource
    {
    }
}
