// The host's part, on the stand-in of the game in stubs/: BepInEx loads the plug-in from hpbar.dll, Rain World
// runs OnModsInit, Remix opens the options, then a slugcat is put in a room, held, freed and hit.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using Menu.Remix.MixedUI;
using UnityEngine;

namespace HPBarExample
{
    public static class Program
    {
        public static void Main()
        {
            Console.WriteLine("1. BepInEx loads plugins/hpbar.dll");
            // Chainloader has already run Awake and OnEnable on each plug-in type it made; Single
            // throws unless hpbar.dll holds exactly one.
            BaseUnityPlugin plugin = Chainloader.Load(Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "hpbar.dll"))).Single();
            BepInPlugin info = plugin.GetType().GetCustomAttribute<BepInPlugin>();
            Console.WriteLine($"   loaded {info.Name} {info.Version} ({info.GUID}) and ran its OnEnable");

            Console.WriteLine("2. Rain World runs OnModsInit; 3. Remix opens the options registered under \"hpbar\"");
            // Making a RainWorld also sets Custom.rainWorld; OnModsInit runs every hook added to
            // On.RainWorld.OnModsInit before its empty body.
            new RainWorld().OnModsInit();
            OptionInterface options = MachineConnector.GetRegisteredOI("hpbar");
            options.Initialize();
            foreach (OpTab tab in options.Tabs)
            {
                Console.WriteLine($"   {options.GetType().Name}, tab \"{tab.name}\":");
                foreach (UIelement item in tab.items)
                {
                    // Only a slider prints its range; other items add nothing.
                    string range = item is OpSlider slider ? $" ({slider.min} to {slider.max})" : "";
                    // An item that is not a UIconfig is cast to OpLabel, which throws for any
                    // other kind of element.
                    Console.WriteLine(item is UIconfig control
                        ? $"     {item.GetType().Name} {control.cfg.key} = {control.cfg.BoxedValue}{range}: {item.description}"
                        : $"     OpLabel \"{((OpLabel)item).text}\"");
                }
            }

            Console.WriteLine("4. A slugcat with 3 food pips is put in a room");
            var game = new RainWorldGame();
            var world = new World(game);
            var room = new Room(world);
            // Room 0 in the coordinate is the room made just above, the first one added to
            // world.rooms. The Player gets two body chunks, and its constructor chain gives it a
            // PlayerState.
            var slugcat = new Player(new AbstractCreature(world, new CreatureTemplate(), new WorldCoordinate(0, 5, 5, -1), game.GetNewID()), world);
            room.AddObject(slugcat);
            // Set after construction, because the constructor replaces State with a new
            // PlayerState whose food starts at 0.
            slugcat.playerState.foodInStomach = 3;
            Console.WriteLine($"   body weight factor {slugcat.slugcatStats.bodyWeightFac}, Red's illness: {slugcat.redsIllness != null}, spear-on-back slot: {slugcat.spearOnBack != null}");

            Console.WriteLine("5. A lizard grabs it, and it presses a new key in each frame until it is free");
            var lizard = new Creature(new AbstractCreature(world, new CreatureTemplate(), new WorldCoordinate(0, 6, 5, -1), game.GetNewID()), world);
            room.AddObject(lizard);
            lizard.Grab(slugcat, 0);
            int frames = 0;
            // Stops once nothing holds the slugcat, or after 100 frames. The keys alternate
            // between "a" and "d", so no two frames in a row press the same key.
            while (slugcat.grabbedBy.Count > 0 && frames < 100)
            {
                Input.SetKeys(frames++ % 2 == 0 ? "a" : "d");
                slugcat.Update(false);
            }
            Console.WriteLine($"   free after {frames} frames; the lizard is stunned for {lizard.stun} frames and holds nothing: {lizard.grasps.All(grasp => grasp == null)}");

            Console.WriteLine("6. The lizard bites it (damage 1)");
            slugcat.Violence(lizard.mainBodyChunk, new Vector2(0f, 3f), slugcat.mainBodyChunk, null, Creature.DamageType.Bite, 1f, 0f);
            Console.WriteLine($"   food {slugcat.playerState.foodInStomach}, stunned for {slugcat.stun} frames, pushed to {slugcat.mainBodyChunk.vel}, dead: {slugcat.dead}");

            Console.WriteLine("7. It dies twice");
            // Each Die runs through the Player.Die hooks, so one call may cost food rather than
            // kill; the print after each call shows which.
            for (int i = 0; i < 2; i++)
            {
                slugcat.Die();
                Console.WriteLine($"   food {slugcat.playerState.foodInStomach}, dead: {slugcat.dead}");
            }
        }
    }
}
