/*
 * Builds the mod's Remix options menu and exposes its settings to the rest of the mod. The
 * constructor binds eleven configurables, with their keys and defaults, into this interface's
 * config and stores each one in a public static field, so other code reads the current values
 * through those statics. Initialize then lays out a single tab in which every slider, checkbox and
 * text box is tied to one of those configurables, and the game persists any edits made there. The
 * statics stay null until a constructor has run, so the interface must be created before any of
 * them is read.
 */
using BepInEx.Logging;
using Menu;
using Menu.Remix.MixedUI;
using RWCustom;

namespace HPBarMod
{
	public class HP_Config : OptionInterface
	{
		/// <summary>
		/// Holds the most recently constructed interface, because the constructor overwrites it
		/// each time.
		/// </summary>
		public static HP_Config instance;
		/// <summary>
		/// These control fields are assigned only in Initialize, so they stay null until the menu
		/// has been built.
		/// </summary>
		private OpSlider dmg;
		private OpSlider strug;
		private OpCheckBox stagger;
		private OpCheckBox stun;
		/// <summary>
		/// These static settings are reassigned by every constructor call and read their current
		/// value from the config they were bound to.
		/// </summary>
		public static Configurable<int> damage_config;
		public static Configurable<int> struggle_config;
		public static Configurable<bool> stagger_config;
		public static Configurable<bool> stun_config;
		private OpTextBox bite_button;
		private OpTextBox spit_button;
		private OpCheckBox bite_enable;
		private OpCheckBox spit_enable;
		private OpCheckBox spit_aim_enable;
		private OpCheckBox climb_enable;
		private OpCheckBox pyro_enable;
		/// <summary>
		/// The keybinds are stored as free text with defaults "e" and "r"; nothing here checks that
		/// the text names a real key.
		/// </summary>
		public static Configurable<string> BiteConfig;
		public static Configurable<string> SpitConfig;
		public static Configurable<bool> BiteToggle;
		public static Configurable<bool> SpitToggle;
		public static Configurable<bool> SpitAimToggle;
		public static Configurable<bool> ClimbToggle;
		public static Configurable<bool> PyroToggle;
		public HP_Config()
		{
			instance = this;
			// Each key string is the name the value is saved under, so renaming a key stops a
			// previously saved value from being picked up and the default is used instead.
			damage_config = this.config.Bind<int>("dmg", 1, new ConfigurableInfo("", null, ""));
			struggle_config = this.config.Bind<int>("strug", 25, new ConfigurableInfo("", null, ""));
			stagger_config = this.config.Bind<bool>("stagger", true, new ConfigurableInfo("", null, ""));
			stun_config = this.config.Bind<bool>("stun", true, new ConfigurableInfo("", null, ""));
			BiteConfig = this.config.Bind<string>("bite_button", "e", new ConfigurableInfo("", null, ""));
			SpitConfig = this.config.Bind<string>("spit_button", "r", new ConfigurableInfo(null, null, ""));
			BiteToggle = this.config.Bind<bool>("bite_enable", true, new ConfigurableInfo("", null, ""));
			SpitToggle = this.config.Bind<bool>("spit_enable", true, new ConfigurableInfo("", null, ""));
			SpitAimToggle = this.config.Bind<bool>("spit_aim_enable", true, new ConfigurableInfo("", null, ""));
			ClimbToggle = this.config.Bind<bool>("climb_enable", true, new ConfigurableInfo("", null, ""));
			PyroToggle = this.config.Bind<bool>("pyro_enable", true, new ConfigurableInfo("", null, ""));
		}
		public override void Initialize()
		{
			UnityEngine.Debug.Log("HPConfig initialize");
			base.Initialize();
			// This replaces the tab array with a single tab, so every element below shares one
			// page and the positions in the calls that follow are coordinates on that page.
			this.Tabs = new OpTab[]
			{
				new OpTab(this, "Overview")
			};
			OpLabel label_titlesub = new OpLabel(new UnityEngine.Vector2(300f, 600f), new UnityEngine.Vector2(1f, 1f), "Live a little longer", FLabelAlignment.Center, true, null);
			OpLabel label_menu_struglimit = new OpLabel(new UnityEngine.Vector2(200f, 550f), new UnityEngine.Vector2(1f, 1f), "Struggle Limit", FLabelAlignment.Center, true, null);
			// The slider is created before its range is set; its min and max are assigned further
			// down in the method.
			this.strug = new OpSlider(HP_Config.struggle_config, new UnityEngine.Vector2(150f, 520f), 100, false)
			{
				description = "Changes number of inputs needed to struggle free."
			};
			OpLabel label_menu_stagger = new OpLabel(new UnityEngine.Vector2(200f, 450f), new UnityEngine.Vector2(1f, 1f), "Stagger", FLabelAlignment.Center, true, null);
			this.stagger = new OpCheckBox(HP_Config.stagger_config, new UnityEngine.Vector2(200f, 420f))
			{
				description = "After being speared, the player will occationally stagger."
			};
			OpLabel label_menu_stun = new OpLabel(new UnityEngine.Vector2(200f, 350f), new UnityEngine.Vector2(1f, 1f), "Stun", FLabelAlignment.Center, true, null);
			this.stun = new OpCheckBox(HP_Config.stun_config, new UnityEngine.Vector2(200f, 320f))
			{
				description = "Disable to prevent being stunned by damage"
			};
			OpLabel label_menu_damage = new OpLabel(new UnityEngine.Vector2(200f, 250f), new UnityEngine.Vector2(1f, 1f), "Damage from Violence", FLabelAlignment.Center, true, null);
			this.dmg = new OpSlider(HP_Config.damage_config, new UnityEngine.Vector2(150f, 220f), 100, false)
			{
				description = "Changes damage taken from violence (spears will do 1 more than this, bombs may do a multiplier of this, but are unpredictable)"
			};
			OpLabel label_menu_bite_enable = new OpLabel(new UnityEngine.Vector2(400f, 550f), new UnityEngine.Vector2(1f, 1f), "Bite Toggle", FLabelAlignment.Center, true, null);
			this.bite_enable = new OpCheckBox(HP_Config.BiteToggle, new UnityEngine.Vector2(350f, 520f))
			{
				description = "Enable Bite"
			};
			this.bite_button = new OpTextBox(HP_Config.BiteConfig, new UnityEngine.Vector2(400f, 520f), 33f)
			{
				description = "Keybind Bite"
			};
			OpLabel label_menu_spit_enable = new OpLabel(new UnityEngine.Vector2(400f, 450f), new UnityEngine.Vector2(1f, 1f), "Spit", FLabelAlignment.Center, true, null);
			this.spit_enable = new OpCheckBox(HP_Config.SpitToggle, new UnityEngine.Vector2(350f, 420f))
			{
				description = "Enable Spit"
			};
			this.spit_button = new OpTextBox(HP_Config.SpitConfig, new UnityEngine.Vector2(400f, 420f), 33f)
			{
				description = "Keybind Spit"
			};
			// The spit-aim checkbox has no label of its own and is placed at x 450, to the right
			// of the spit keybind box on the same row.
			this.spit_aim_enable = new OpCheckBox(HP_Config.SpitAimToggle, new UnityEngine.Vector2(450f, 420f))
			{
				description = "Aim spit to cursor?"
			};
			OpLabel label_menu_climb_enable = new OpLabel(new UnityEngine.Vector2(200f, 150f), new UnityEngine.Vector2(1f, 1f), "Climb Toggle", FLabelAlignment.Center, true, null);
			this.climb_enable = new OpCheckBox(HP_Config.ClimbToggle, new UnityEngine.Vector2(200f, 120f))
			{
				description = "Enable Wall Climbing"
			};
			OpLabel label_menu_pyro_enable = new OpLabel(new UnityEngine.Vector2(400f, 150f), new UnityEngine.Vector2(1f, 1f), "Pyro Jump Toggle", FLabelAlignment.Center, true, null);
			this.pyro_enable = new OpCheckBox(HP_Config.PyroToggle, new UnityEngine.Vector2(400f, 120f))
			{
				description = "Enable Pyro Jump for everyone"
			};
			// The damage slider is limited to 0 to 10 and the struggle slider to 0 to 100; the
			// defaults of 1 and 25 both fall inside these limits.
			this.dmg.max = 10;
			this.dmg.min = 0;
			this.strug.max = 100;
			this.strug.min = 0;
			// Only the elements added here are shown, and each control is listed exactly once, so
			// a control that is created but left out of this list never appears in the menu.
			this.Tabs[0].AddItems(new UIelement[]
			{
				label_titlesub,
				label_menu_struglimit,
				label_menu_stagger,
				label_menu_stun,
				label_menu_damage,
				label_menu_bite_enable,
				label_menu_spit_enable,
				label_menu_climb_enable,
				label_menu_pyro_enable,
				this.dmg,
				this.strug,
				this.stagger,
				this.stun,
				this.bite_enable,
				this.bite_button,
				this.spit_enable,
				this.spit_button,
				this.climb_enable,
				this.pyro_enable,
				this.spit_aim_enable,
			});
		}
		/// <summary>
		/// Adds no behaviour of its own and only passes the update on to the base interface.
		/// </summary>
		public override void Update()
		{
			base.Update();
		}
	}
}
