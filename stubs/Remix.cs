// Stand-in for Remix, Rain World's options menus for mods, not the menu itself: options that bind settings,
// a registry that keeps each mod's options under its id, and tabs that keep the controls added to them.
using System.Collections.Generic;
using Menu.Remix.MixedUI;
using UnityEngine;

public class OptionInterface
{
    public ConfigHolder config = new ConfigHolder();
    public OpTab[] Tabs;

    public virtual void Initialize()
    {
    }

    public virtual void Update()
    {
    }

    public class ConfigHolder
    {
        public Configurable<T> Bind<T>(string key, T defaultValue, ConfigurableInfo info)
        {
            return new Configurable<T>(key, defaultValue, info);
        }
    }
}

public class ConfigurableInfo
{
    public string description;

    /// <summary>
    /// The acceptable argument is dropped, so nothing limits a bound value, unlike Remix, which
    /// keeps a value inside its acceptable range or list.
    /// </summary>
    public ConfigurableInfo(string description, object acceptable, string autoTab)
    {
        this.description = description;
    }
}

public abstract class ConfigurableBase
{
    public string key;

    public abstract object BoxedValue { get; }
}

public class Configurable<T> : ConfigurableBase
{
    public T Value;

    public Configurable(string key, T defaultValue, ConfigurableInfo info)
    {
        this.key = key;
        Value = defaultValue;
    }

    public override object BoxedValue => Value;
}

public static class MachineConnector
{
    private static readonly Dictionary<string, OptionInterface> registered = new Dictionary<string, OptionInterface>();

    public static void SetRegisteredOI(string modID, OptionInterface oi)
    {
        registered[modID] = oi;
    }

    public static OptionInterface GetRegisteredOI(string modID)
    {
        return registered.TryGetValue(modID, out OptionInterface oi) ? oi : null;
    }
}

public enum FLabelAlignment
{
    Center,
    Left,
    Right
}

namespace Menu.Remix.MixedUI
{
    public class OpTab
    {
        public string name;
        public List<UIelement> items = new List<UIelement>();

        public OpTab(OptionInterface owner, string name)
        {
            this.name = name;
        }

        public void AddItems(params UIelement[] elements)
        {
            items.AddRange(elements);
        }
    }

    public class UIelement
    {
        public string description;
    }

    public class UIconfig : UIelement
    {
        public ConfigurableBase cfg;

        public UIconfig(ConfigurableBase cfg)
        {
            this.cfg = cfg;
        }
    }

    public class OpLabel : UIelement
    {
        public string text;

        public OpLabel(Vector2 pos, Vector2 size, string text, FLabelAlignment alignment, bool bigText, object textParams)
        {
            this.text = text;
        }
    }

    public class OpSlider : UIconfig
    {
        public int min;
        public int max;

        /// <summary>
        /// Position, length and orientation are ignored and min and max stay 0, where Remix takes a
        /// slider's bounds from its configurable's acceptable range.
        /// </summary>
        public OpSlider(Configurable<int> config, Vector2 pos, int length, bool vertical) : base(config)
        {
        }
    }

    public class OpCheckBox : UIconfig
    {
        public OpCheckBox(Configurable<bool> config, Vector2 pos) : base(config)
        {
        }
    }

    public class OpTextBox : UIconfig
    {
        public OpTextBox(ConfigurableBase config, Vector2 pos, float sizeX) : base(config)
        {
        }
    }
}
