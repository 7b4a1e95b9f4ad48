/*
 * Checks the options screen end to end: OnModsInit registers the plug-in's options under the
 * "hpbar" id, and Initialize builds a single tab. The test expects that tab's controls to carry
 * the default values and slider ranges, which hold because Host's constructor resets the options
 * first.
 */
using System.Collections.Generic;
using System.Linq;
using Menu.Remix.MixedUI;
using Xunit;

namespace HPBarTests
{
    public class OptionsTests : Host
    {
        [Fact]
        public void OnModsInitRegistersTheOptionsAndInitializeBuildsTheirTab()
        {
            new RainWorld().OnModsInit();
            OptionInterface options = MachineConnector.GetRegisteredOI("hpbar");
            Assert.Same(Plugin.HPConfig, options);

            options.Initialize();
            OpTab tab = Assert.Single(options.Tabs);
            Assert.Equal(9, tab.items.OfType<OpLabel>().Count());
            Dictionary<string, UIconfig> controls = tab.items.OfType<UIconfig>().ToDictionary(control => control.cfg.key);
            // Keys are the config keys the controls are looked up by, and values are compared
            // boxed, so each must match in type as well as value.
            var defaults = new Dictionary<string, object>
            {
                ["dmg"] = 1, ["strug"] = 25, ["stagger"] = true, ["stun"] = true, ["bite_button"] = "e", ["spit_button"] = "r",
                ["bite_enable"] = true, ["spit_enable"] = true, ["spit_aim_enable"] = true, ["climb_enable"] = true, ["pyro_enable"] = true,
            };
            Assert.Equal(defaults, controls.ToDictionary(pair => pair.Key, pair => pair.Value.cfg.BoxedValue));
            var damage = (OpSlider)controls["dmg"];
            var struggle = (OpSlider)controls["strug"];
            // The damage slider is expected to run from 0 to 10 and the struggle slider from 0 to
            // 100.
            Assert.Equal((0, 10, 0, 100), (damage.min, damage.max, struggle.min, struggle.max));
        }
    }
}
