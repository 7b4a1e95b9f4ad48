// Stand-in for Rain World's objects and creatures, not the game: bodies that keep their positions and speeds
// without physics, grabs, stuns, damage and death, the slugcat's food, and the methods that HPBar hooks, each
// running its On.* hooks around the stand-in's own body.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class UpdatableAndDeletable
{
    public Room room;
    public bool slatedForDeletetion;

    public virtual void Update(bool eu)
    {
    }

    public virtual void Destroy()
    {
        slatedForDeletetion = true;
    }
}

public class AbstractPhysicalObject
{
    public World world;
    public AbstractObjectType type;
    public PhysicalObject realizedObject;
    public WorldCoordinate pos;
    public EntityID ID;

    public AbstractPhysicalObject(World world, AbstractObjectType type, PhysicalObject realizedObject, WorldCoordinate pos, EntityID ID)
    {
        this.world = world;
        this.type = type;
        this.realizedObject = realizedObject;
        this.pos = pos;
        this.ID = ID;
    }

    public Room Room => world.rooms[pos.room];

    // Realizes the object and puts it into the room its coordinate names.
    public void RealizeInRoom()
    {
        if (type == AbstractObjectType.DartMaggot)
        {
            Room.AddObject(new DartMaggot(this));
        }
    }

    public enum AbstractObjectType
    {
        Creature,
        Spear,
        DartMaggot
    }
}

public class AbstractCreature : AbstractPhysicalObject
{
    public CreatureTemplate creatureTemplate;

    public AbstractCreature(World world, CreatureTemplate creatureTemplate, WorldCoordinate pos, EntityID ID) : base(world, AbstractObjectType.Creature, null, pos, ID)
    {
        this.creatureTemplate = creatureTemplate;
    }
}

public class CreatureTemplate
{
    public float baseStunResistance = 1f;
    public float[,] damageRestistances = new float[Enum.GetValues(typeof(Creature.DamageType)).Length, 2];
}

public class PhysicalObject : UpdatableAndDeletable
{
    public AbstractPhysicalObject abstractPhysicalObject;
    public BodyChunk[] bodyChunks;
    public List<Creature.Grasp> grabbedBy = new List<Creature.Grasp>();
    public GraphicsModule graphicsModule = new GraphicsModule();
    public float gravity = 0.9f;

    // Realizes the abstract object; as in the game, it has no room until the room adds it.
    public PhysicalObject(AbstractPhysicalObject abstractPhysicalObject, int chunks = 1)
    {
        this.abstractPhysicalObject = abstractPhysicalObject;
        abstractPhysicalObject.realizedObject = this;
        bodyChunks = Enumerable.Range(0, chunks).Select(i => new BodyChunk(this)).ToArray();
    }

    public BodyChunk firstChunk => bodyChunks[0];

    public virtual void Collide(PhysicalObject otherObject, int myChunk, int otherChunk)
    {
    }

    public class Appendage
    {
        public class Pos
        {
        }
    }

    public interface IHaveAppendages
    {
        void ApplyForceOnAppendage(Appendage.Pos pos, Vector2 momentum);
    }
}

public class GraphicsModule
{
    public bool culled;
}

public class BodyChunk
{
    public PhysicalObject owner;
    public Vector2 pos;
    public Vector2 vel;
    public float mass = 1f;
    public float restrictInRoomRange = 1000f;
    public float defaultRestrictInRoomRange = 1000f;

    public BodyChunk(PhysicalObject owner)
    {
        this.owner = owner;
    }
}

public class Weapon : PhysicalObject
{
    public Mode mode;
    public float rotationSpeed;

    public Weapon(AbstractPhysicalObject abstractPhysicalObject) : base(abstractPhysicalObject)
    {
    }

    public void ChangeMode(Mode newMode)
    {
        mode = newMode;
    }

    public void SetRandomSpin()
    {
        rotationSpeed = Random.Range(-50f, 50f);
    }

    public enum Mode
    {
        Free,
        Thrown
    }
}

public class DartMaggot : PhysicalObject
{
    public Creature shotBy;

    public DartMaggot(AbstractPhysicalObject abstractPhysicalObject) : base(abstractPhysicalObject)
    {
    }

    public void Shoot(Vector2 pos, Vector2 dir, Creature shotBy)
    {
        firstChunk.pos = pos;
        firstChunk.vel = dir * 40f;
        this.shotBy = shotBy;
    }
}

public class CreatureState
{
}

public class HealthState : CreatureState
{
    public float health = 1f;
}

public class PlayerState : CreatureState
{
    public int foodInStomach;
    public int quarterFoodPoints;
    public double permanentDamageTracking;
}

public class Creature : PhysicalObject
{
    public AbstractCreature abstractCreature;
    public CreatureState State = new HealthState();
    public Grasp[] grasps = new Grasp[2];
    public AbstractCreature killTag;
    public bool dead;
    public int stun;

    public Creature(AbstractCreature abstractCreature, World world, int chunks = 1) : base(abstractCreature, chunks)
    {
        this.abstractCreature = abstractCreature;
    }

    public CreatureTemplate Template => abstractCreature.creatureTemplate;

    public BodyChunk mainBodyChunk => bodyChunks[0];

    public bool Stunned => stun > 0;

    public bool Consious => !dead && !Stunned;

    public override void Update(bool eu)
    {
        if (stun > 0)
        {
            stun--;
        }
    }

    public void Stun(int st)
    {
        stun = Math.Max(stun, st);
    }

    public virtual void Die()
    {
        dead = true;
    }

    public void SetKillTag(AbstractCreature killer)
    {
        killTag = killer;
    }

    public void Grab(PhysicalObject obj, int graspUsed)
    {
        grasps[graspUsed] = new Grasp(this, obj, graspUsed);
        obj.grabbedBy.Add(grasps[graspUsed]);
    }

    public void ReleaseGrasp(int grasp)
    {
        grasps[grasp]?.Release();
    }

    public void Violence(BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, PhysicalObject.Appendage.Pos hitAppendage, DamageType type, float damage, float stunBonus)
    {
        On.Creature.RunViolence(this, source, directionAndMomentum, hitChunk, hitAppendage, type, damage, stunBonus, OwnViolence);
    }

    // The game's own violence, plainly: the damage comes off a creature's health, and it is stunned.
    private static void OwnViolence(Creature self, BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, PhysicalObject.Appendage.Pos hitAppendage, DamageType type, float damage, float stunBonus)
    {
        // Unlike Rain World's Creature.Violence, which scales the damage and stun by the
        // template's damageRestistances and baseStunResistance, this stub ignores both: a 0.4 stab
        // takes 0.4 off health and stuns for 12 frames.
        if (self.State is HealthState healthState)
        {
            healthState.health -= damage;
        }
        self.Stun((int)(damage * 30f + stunBonus));
    }

    public enum DamageType
    {
        Blunt,
        Stab,
        Bite,
        Water,
        Explosion,
        Electric
    }

    public class Grasp
    {
        public Creature grabber;
        public PhysicalObject grabbed;
        public int graspUsed;

        public Grasp(Creature grabber, PhysicalObject grabbed, int graspUsed)
        {
            this.grabber = grabber;
            this.grabbed = grabbed;
            this.graspUsed = graspUsed;
        }

        public void Release()
        {
            grabber.grasps[graspUsed] = null;
            grabbed.grabbedBy.Remove(this);
        }
    }
}

public class Scavenger : Creature
{
    public Scavenger(AbstractCreature abstractCreature, World world) : base(abstractCreature, world)
    {
    }

    public void HeavyStun(int st)
    {
        Stun(st);
    }
}

public class TentaclePlant : Creature
{
    public TentaclePlant(AbstractCreature abstractCreature, World world) : base(abstractCreature, world)
    {
    }
}

public class SlugcatStats
{
    public float bodyWeightFac = 1f;
}

public class RedsIllness
{
}

public class Player : Creature
{
    public BodyModeIndex bodyMode;
    public AnimationIndex animation;
    public InputPackage[] input = new InputPackage[10];
    public SlugcatStats slugcatStats;
    public RedsIllness redsIllness;
    public SpearOnBack spearOnBack;
    public Player onBack;
    public bool isSlugpup;
    public bool isNPC;
    public bool submerged;
    public bool pyroJumpped;
    public float drown;
    public float rainDeath;
    public float airInLungs = 1f;
    public float jumpBoost;
    public float pyroJumpCooldown;
    public float pyroParryCooldown;
    public int flipDirection = 1;
    public int wantToJump;
    public int canJump;
    public int eatMeat;
    public int maulTimer;
    public int forceSleepCounter;
    public int pyroJumpCounter;
    public int pyroJumpDropLock;

    public Player(AbstractCreature abstractCreature, World world) : base(abstractCreature, world, 2)
    {
        On.Player.RunCtor(this, abstractCreature, world, (self, a, w) =>
        {
            self.State = new PlayerState();
            self.slugcatStats = new SlugcatStats();
        });
    }

    public PlayerState playerState => State as PlayerState;

    public void SubtractFood(int sub)
    {
        playerState.foodInStomach = Math.Max(0, playerState.foodInStomach - sub);
    }

    public void AddQuarterFood()
    {
        if (++playerState.quarterFoodPoints == 4)
        {
            playerState.quarterFoodPoints = 0;
            playerState.foodInStomach++;
        }
    }

    public void PyroDeath()
    {
        Die();
    }

    public override void Die()
    {
        On.Player.RunDie(this, self => base.Die());
    }

    public override void Destroy()
    {
        On.Player.RunDestroy(this, self => base.Destroy());
    }

    public override void Update(bool eu)
    {
        On.Player.RunUpdate(this, eu, (self, e) => base.Update(e));
    }

    public override void Collide(PhysicalObject otherObject, int myChunk, int otherChunk)
    {
        On.Player.RunCollide(this, otherObject, myChunk, otherChunk, (self, o, m, c) => base.Collide(o, m, c));
    }

    public struct InputPackage
    {
        public int x;
        public int y;
        public bool pckp;
    }

    public class SpearOnBack
    {
        public Player owner;

        public SpearOnBack(Player owner)
        {
            this.owner = owner;
        }
    }

    public enum BodyModeIndex
    {
        Default,
        Crawl,
        CorridorClimb,
        ClimbIntoShortCut,
        WallClimb,
        Swimming,
        ZeroG
    }

    public enum AnimationIndex
    {
        None,
        Flip,
        DownOnFours,
        HangFromBeam,
        ClimbOnBeam,
        AntlerClimb,
        VineGrab,
        ZeroGPoleGrab
    }
}
