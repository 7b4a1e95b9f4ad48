// The host's side for the tests, on the stand-in of the game in stubs/: the plug-in loaded once for the run, as
// BepInEx loads it (HookGen's hooks are static events), and a room for each test to put slugcats and creatures in.
using System.Linq;
using BepInEx;
using HPBarMod;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HPBarTests
{
    public abstract class Host
    {
        protected static readonly hpbar Plugin;
        protected readonly RainWorldGame game = new RainWorldGame();
        protected readonly World world;
        protected readonly Room room;

        static Host()
        {
            // A second load would subscribe the hooks again to the same static events, so each
            // hook would run twice.
            Plugin = (hpbar)Chainloader.Load(typeof(hpbar).Assembly).Single();
        }

        protected Host()
        {
            world = new World(game);
            room = new Room(world);
            new HP_Config(); // each test starts from the options' defaults
            // Input is static, so the keys left from the previous test are cleared.
            Input.SetKeys();
        }

        protected AbstractCreature Spawn()
        {
            // Room 0 is this test's own room, because each test builds a new world and this is its
            // first room.
            return new AbstractCreature(world, new CreatureTemplate(), new WorldCoordinate(0, 0, 0, -1), game.GetNewID());
        }

        protected Player Slugcat(int food)
        {
            var slugcat = new Player(Spawn(), world);
            room.AddObject(slugcat);
            slugcat.playerState.foodInStomach = food;
            return slugcat;
        }

        protected Creature Lizard(float x)
        {
            var lizard = new Creature(Spawn(), world);
            room.AddObject(lizard);
            // Slugcats stay at 0, 0, so x is the lizard's distance from them.
            lizard.mainBodyChunk.pos = new Vector2(x, 0f);
            return lizard;
        }

        protected static float Health(Creature creature)
        {
            return ((HealthState)creature.State).health;
        }

        // Frames of Player.Update with these keys held in each.
        protected static void Frames(Player slugcat, int count, params string[] keys)
        {
            for (int i = 0; i < count; i++)
            {
                Input.SetKeys(keys);
                slugcat.Update(false);
            }
        }
    }
}
