// Stand-in for Rain World's game, world and rooms, not the game: what HPBar reads of them, rooms that keep
// the objects added to them and the sounds and noises made in them, effects that only need to be added to a
// room, and the vector helpers of RWCustom.Custom.
using System;
using System.Collections.Generic;
using RWCustom;
using UnityEngine;
using Random = UnityEngine.Random;

public class RainWorld
{
    public Options options = new Options();

    public RainWorld()
    {
        Custom.rainWorld = this;
    }

    public void OnModsInit()
    {
        On.RainWorld.RunOnModsInit(this, self => { });
    }
}

public class Options
{
    public bool friendlyFire;
}

public static class ModManager
{
    public static bool CoopAvailable;
}

public class RainWorldGame
{
    public object session;
    public RoomCamera[] cameras = { new RoomCamera() };
    private int lastID;

    public bool IsArenaSession => session is ArenaGameSession;

    public ArenaGameSession GetArenaGameSession => session as ArenaGameSession;

    public EntityID GetNewID()
    {
        return new EntityID(-1, ++lastID);
    }
}

public class RoomCamera
{
    public Vector2 pos;
}

public class ArenaGameSession
{
    public ChallengeMeta chMeta;
    public ArenaSitting arenaSitting = new ArenaSitting();
}

public class ChallengeMeta
{
    public bool oobProtect;
}

public class ArenaSitting
{
    public List<ArenaPlayer> players = new List<ArenaPlayer>();

    public class ArenaPlayer
    {
        public int parries;
    }
}

public struct EntityID
{
    public int spawner;
    public int number;

    public EntityID(int spawner, int number)
    {
        this.spawner = spawner;
        this.number = number;
    }
}

public struct WorldCoordinate
{
    public int room;
    public int x;
    public int y;
    public int abstractNode;

    public WorldCoordinate(int room, int x, int y, int abstractNode)
    {
        this.room = room;
        this.x = x;
        this.y = y;
        this.abstractNode = abstractNode;
    }
}

public class World
{
    public RainWorldGame game;
    public List<Room> rooms = new List<Room>();

    public World(RainWorldGame game)
    {
        this.game = game;
    }
}

public class Room
{
    public RainWorldGame game;
    public World world;
    public bool water;
    public bool waterInverted;
    public float defaultWaterLevel;
    public float gravity = 1f;
    public List<UpdatableAndDeletable> updateList = new List<UpdatableAndDeletable>();
    public List<PhysicalObject>[] physicalObjects = { new List<PhysicalObject>() };
    public List<SoundID> soundsPlayed = new List<SoundID>();
    public List<Noise.InGameNoise> noises = new List<Noise.InGameNoise>();
    public SocialEventRecognizer socialEventRecognizer = new SocialEventRecognizer();

    // A room of the world, in the world's game: its coordinates name it by its index in world.rooms.
    public Room(World world)
    {
        game = world.game;
        this.world = world;
        world.rooms.Add(this);
    }

    public void AddObject(UpdatableAndDeletable obj)
    {
        obj.room = this;
        updateList.Add(obj);
        if (obj is PhysicalObject physicalObject)
        {
            physicalObjects[0].Add(physicalObject);
        }
    }

    /// <summary>
    /// Both PlaySound overloads only record the sound's ID and ignore volume, pitch and loop; the
    /// game plays the sound.
    /// </summary>
    public void PlaySound(SoundID soundId, Vector2 pos, float vol = 1f, float pitch = 1f)
    {
        soundsPlayed.Add(soundId);
    }

    public void PlaySound(SoundID soundId, BodyChunk chunk, bool loop = false, float vol = 1f, float pitch = 1f)
    {
        soundsPlayed.Add(soundId);
    }

    /// <summary>
    /// The noise is only stored here, where in the game creatures in the room can hear it.
    /// </summary>
    public void InGameNoise(Noise.InGameNoise noise)
    {
        noises.Add(noise);
    }

    // The stand-in's rooms have no walls: two places see each other when they are in the same room.
    public bool VisualContact(WorldCoordinate a, WorldCoordinate b)
    {
        return a.room == b.room;
    }
}

public class SocialEventRecognizer
{
    // The creatures' social memory is not rebuilt: an attack is noted by nobody.
    public void WeaponAttack(PhysicalObject weapon, Creature thrower, Creature victim, bool hit)
    {
    }
}

public enum SoundID
{
    Fire_Spear_Explode,
    Big_Spider_Jump,
    Big_Spider_Spit,
    Big_Spider_Slash_Creature
}

public class Explosion
{
    public class ExplosionSmoke : Smoke.SmokeSystem
    {
        public ExplosionSmoke(Vector2 pos, Vector2 vel, float life)
        {
        }
    }

    public class ExplosionLight : UpdatableAndDeletable
    {
        public ExplosionLight(Vector2 pos, float rad, float alpha, int lifeTime, Color color)
        {
        }
    }
}

public class Spark : UpdatableAndDeletable
{
    public Spark(Vector2 pos, Vector2 vel, Color color, LizardGraphics lizard, int standardLifeTime, int exceptionalLifeTime)
    {
    }
}

public class ShockWave : UpdatableAndDeletable
{
    public ShockWave(Vector2 pos, float size, float intensity, int lifeTime, bool highLayer)
    {
    }
}

public class LizardGraphics
{
}

namespace Smoke
{
    public class SmokeSystem : UpdatableAndDeletable
    {
    }
}

namespace Noise
{
    public struct InGameNoise
    {
        public InGameNoise(Vector2 pos, float strength, PhysicalObject sourceObject, float interesting)
        {
        }
    }
}

namespace RWCustom
{
    public static class Custom
    {
        public static RainWorld rainWorld;

        public static float Dist(Vector2 a, Vector2 b) => (b - a).magnitude;

        public static Vector2 DirVec(Vector2 a, Vector2 b) => (b - a).normalized;

        // Degrees turn clockwise from straight up, so that DegToVec(AimFromOneVectorToAnother(a, b)) is DirVec(a, b).
        public static Vector2 DegToVec(float degrees)
        {
            double radians = degrees * Math.PI / 180.0;
            return new Vector2((float)Math.Sin(radians), (float)Math.Cos(radians));
        }

        public static float AimFromOneVectorToAnother(Vector2 a, Vector2 b) => (float)(Math.Atan2(b.x - a.x, b.y - a.y) * 180.0 / Math.PI);

        public static Vector2 RNV() => DegToVec(Random.value * 360f);
    }
}
