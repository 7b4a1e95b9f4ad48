// Stand-in for the On.* hooks that HookGen makes from the game: each event wraps the stand-in's own method,
// the hook added last running first, and the innermost orig is that method's own body.
using System;
using UnityEngine;

namespace On
{
    internal static class HookChain
    {
        public static TOrig Wrap<THook, TOrig>(THook hooks, TOrig body, Func<THook, TOrig, TOrig> bind) where THook : Delegate
        {
            if (hooks != null)
            {
                foreach (THook hook in hooks.GetInvocationList())
                {
                    body = bind(hook, body);
                }
            }
            return body;
        }
    }

    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);

        public static event hook_OnModsInit OnModsInit;

        internal static void RunOnModsInit(global::RainWorld self, orig_OnModsInit body)
        {
            HookChain.Wrap(OnModsInit, body, (hook, orig) => s => hook(orig, s))(self);
        }
    }

    public static class Player
    {
        public delegate void orig_ctor(global::Player self, AbstractCreature abstractCreature, World world);
        public delegate void hook_ctor(orig_ctor orig, global::Player self, AbstractCreature abstractCreature, World world);
        public delegate void orig_Die(global::Player self);
        public delegate void hook_Die(orig_Die orig, global::Player self);
        public delegate void orig_Update(global::Player self, bool eu);
        public delegate void hook_Update(orig_Update orig, global::Player self, bool eu);
        public delegate void orig_Destroy(global::Player self);
        public delegate void hook_Destroy(orig_Destroy orig, global::Player self);
        public delegate void orig_Collide(global::Player self, PhysicalObject otherObject, int myChunk, int otherChunk);
        public delegate void hook_Collide(orig_Collide orig, global::Player self, PhysicalObject otherObject, int myChunk, int otherChunk);

        public static event hook_ctor ctor;
        public static event hook_Die Die;
        public static event hook_Update Update;
        public static event hook_Destroy Destroy;
        public static event hook_Collide Collide;

        internal static void RunCtor(global::Player self, AbstractCreature abstractCreature, World world, orig_ctor body)
        {
            // The hooks run only after the Creature constructor and Player's field initializers,
            // even when a hook does work before calling orig. Under HookGen, orig is the whole
            // constructor, so code ahead of it sees an object not yet built.
            HookChain.Wrap(ctor, body, (hook, orig) => (s, a, w) => hook(orig, s, a, w))(self, abstractCreature, world);
        }

        internal static void RunDie(global::Player self, orig_Die body)
        {
            HookChain.Wrap(Die, body, (hook, orig) => s => hook(orig, s))(self);
        }

        internal static void RunUpdate(global::Player self, bool eu, orig_Update body)
        {
            HookChain.Wrap(Update, body, (hook, orig) => (s, e) => hook(orig, s, e))(self, eu);
        }

        internal static void RunDestroy(global::Player self, orig_Destroy body)
        {
            HookChain.Wrap(Destroy, body, (hook, orig) => s => hook(orig, s))(self);
        }

        internal static void RunCollide(global::Player self, PhysicalObject otherObject, int myChunk, int otherChunk, orig_Collide body)
        {
            HookChain.Wrap(Collide, body, (hook, orig) => (s, o, m, c) => hook(orig, s, o, m, c))(self, otherObject, myChunk, otherChunk);
        }
    }

    public static class Creature
    {
        public delegate void orig_Violence(global::Creature self, BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, PhysicalObject.Appendage.Pos hitAppendage, global::Creature.DamageType type, float damage, float stunBonus);
        public delegate void hook_Violence(orig_Violence orig, global::Creature self, BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, PhysicalObject.Appendage.Pos hitAppendage, global::Creature.DamageType type, float damage, float stunBonus);

        public static event hook_Violence Violence;

        internal static void RunViolence(global::Creature self, BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, PhysicalObject.Appendage.Pos hitAppendage, global::Creature.DamageType type, float damage, float stunBonus, orig_Violence body)
        {
            HookChain.Wrap(Violence, body, (hook, orig) => (s, a, d, h, p, t, dm, st) => hook(orig, s, a, d, h, p, t, dm, st))(self, source, directionAndMomentum, hitChunk, hitAppendage, type, damage, stunBonus);
        }
    }
}
