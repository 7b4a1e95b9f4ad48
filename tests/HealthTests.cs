/*
 * Checks the slugcat health rules that HPBar adds to the game's hooks, by making slugcats and
 * lizards through the Host base class and calling Die, Violence and Destroy on them. A death with
 * food left costs a pip instead, unless the slugcat has no food, has fallen below a room without
 * water, has drowned or is slated for deletion. Hits cost damage_config pips, while a blunt hit of
 * 1 or a stab of 0.5 only stuns. Tests that change HP_Config or room.water do so before making the
 * slugcat they check.
 */
using System;
using HPBarMod;
using UnityEngine;
using Xunit;

namespace HPBarTests
{
    public class HealthTests : Host
    {
        /// <summary>
        /// Every hit pushes by (3, 4) with no stun bonus; without an attacker the source chunk is
        /// null.
        /// </summary>
        private static void Hit(Creature target, Creature.DamageType type, float damage, Creature attacker = null)
        {
            target.Violence(attacker?.mainBodyChunk, new Vector2(3f, 4f), target.mainBodyChunk, null, type, damage, 0f);
        }

        [Fact]
        public void DeathSpendsAFoodPipUntilTheLast()
        {
            // With 2 pips the first Die is undone and costs one pip (2 to 1), and
            // permanentDamageTracking stays at 0.5; the second Die, with 1 pip left, goes through
            // and empties the stomach.
            Player slugcat = Slugcat(2);
            slugcat.playerState.permanentDamageTracking = 0.5;
            slugcat.Die();
            Assert.False(slugcat.dead);
            Assert.Equal(1, slugcat.playerState.foodInStomach);
            Assert.Equal(0.5, slugcat.playerState.permanentDamageTracking);
            slugcat.Die();
            Assert.True(slugcat.dead);
            Assert.Equal(0, slugcat.playerState.foodInStomach);
        }

        [Fact]
        public void DeathIsLetThroughWithoutFoodOutOfBoundsDrownedOrBeingDeleted()
        {
            // Each case is one reason the death goes through: an empty stomach, a body at y =
            // -600, drown at 1, or slated for deletion. In each of them the food count is left as
            // it was.
            var cases = new Action<Player>[]
            {
                slugcat => slugcat.playerState.foodInStomach = 0,
                slugcat => slugcat.bodyChunks[0].pos.y = -600f,
                slugcat => slugcat.drown = 1f,
                slugcat => slugcat.slatedForDeletetion = true,
            };
            foreach (Action<Player> setUp in cases)
            {
                Player slugcat = Slugcat(3);
                setUp(slugcat);
                int food = slugcat.playerState.foodInStomach;
                slugcat.Die();
                Assert.True(slugcat.dead);
                Assert.Equal(food, slugcat.playerState.foodInStomach);
            }

            room.water = true; // a fall into the room's water is not out of bounds
            Player swimmer = Slugcat(3);
            swimmer.bodyChunks[0].pos.y = -600f;
            swimmer.Die();
            Assert.False(swimmer.dead);
        }

        [Fact]
        public void StaggerOffClearsPermanentDamageOnDeathAndOnAHit()
        {
            HP_Config.stagger_config.Value = false;
            Player slugcat = Slugcat(3);
            slugcat.playerState.permanentDamageTracking = 0.5;
            slugcat.Die();
            Assert.Equal(0, slugcat.playerState.permanentDamageTracking);
            slugcat.playerState.permanentDamageTracking = 0.5;
            Hit(slugcat, Creature.DamageType.Stab, 1f);
            Assert.Equal(0, slugcat.playerState.permanentDamageTracking);
        }

        [Fact]
        public void AHitTakesTheDamageSettingInPipsAndKillsWithTheAttackersTagWhenTheFoodRunsOut()
        {
            // With 2 pips a hit and 3 food, the first bite leaves 1, and the second bite, with
            // fewer pips than the setting, kills and tags the lizard as the killer.
            HP_Config.damage_config.Value = 2;
            Player slugcat = Slugcat(3);
            Creature lizard = Lizard(20f);
            slugcat.airInLungs = 0.2f;
            Hit(slugcat, Creature.DamageType.Bite, 1f, lizard);
            Assert.Equal(1, slugcat.playerState.foodInStomach);
            Assert.Equal(new Vector2(3f, 4f), slugcat.mainBodyChunk.vel);
            // The hit also refills the air from 0.2 to 1, and the speed is exactly the (3, 4)
            // push.
            Assert.Equal(1f, slugcat.airInLungs);
            Assert.Equal(7, slugcat.stun); // (damage * 30 + stun bonus) / 4
            Assert.False(slugcat.dead);

            Hit(slugcat, Creature.DamageType.Bite, 1f, lizard);
            Assert.True(slugcat.dead);
            Assert.Same(lizard.abstractCreature, slugcat.killTag);
        }

        [Fact]
        public void BluntOrLightHitsOnlyStunAndStunOffLeavesTheSlugcatAwake()
        {
            Player slugcat = Slugcat(3);
            // A blunt hit of 1 and a stab of 0.5 leave all 3 pips, yet still stun.
            Hit(slugcat, Creature.DamageType.Blunt, 1f);
            Hit(slugcat, Creature.DamageType.Stab, 0.5f);
            Assert.Equal(3, slugcat.playerState.foodInStomach);
            Assert.True(slugcat.Stunned);

            // Set before the second slugcat is made, so a stab of 1 costs it a pip (3 to 2) but
            // leaves it unstunned.
            HP_Config.stun_config.Value = false;
            Player awake = Slugcat(3);
            Hit(awake, Creature.DamageType.Stab, 1f);
            Assert.Equal(2, awake.playerState.foodInStomach);
            Assert.False(awake.Stunned);
        }

        [Fact]
        public void WithoutFoodHurtBuildsByHalfTheDamageAndKillsAtOne()
        {
            // With no food a single stab of 1 does not kill; the second stab on the same slugcat
            // does, with the lizard's tag.
            Player slugcat = Slugcat(0);
            Player other = Slugcat(0);
            Creature lizard = Lizard(20f);
            Hit(slugcat, Creature.DamageType.Stab, 1f, lizard);
            Hit(other, Creature.DamageType.Stab, 1f); // each slugcat's hurt is its own
            Assert.False(slugcat.dead);
            Assert.False(other.dead);
            Hit(slugcat, Creature.DamageType.Stab, 1f, lizard);
            Assert.True(slugcat.dead);
            Assert.Same(lizard.abstractCreature, slugcat.killTag);
        }

        [Fact]
        public void ViolenceOnAnotherCreatureGoesOnToTheGamesOwn()
        {
            Creature lizard = Lizard(20f);
            // A lizard is not a Player, so the stab goes to the stub's own body: 1 - 0.4 leaves
            // 0.6 health, checked to 3 places.
            Hit(lizard, Creature.DamageType.Stab, 0.4f);
            Assert.Equal(0.6f, Health(lizard), 3);
            Assert.Equal(default(Vector2), lizard.mainBodyChunk.vel); // pushed by the mod's hook only when a slugcat
        }

        [Fact]
        public void ADestroyedSlugcatIsDeadWithItsFood()
        {
            Player slugcat = Slugcat(3);
            // Destroy marks the slugcat dead without spending any of its 3 pips.
            slugcat.Destroy();
            Assert.True(slugcat.dead);
            Assert.Equal(3, slugcat.playerState.foodInStomach);
        }

        [Fact]
        public void ANewSlugcatIsLighterWithoutRedsIllnessAndHasASpearOnBackSlot()
        {
            Player slugcat = Slugcat(0);
            // The body weight is 0.8 against 1 in SlugcatStats, and the spear-on-back slot belongs
            // to this slugcat.
            Assert.Equal(0.8f, slugcat.slugcatStats.bodyWeightFac);
            Assert.Null(slugcat.redsIllness);
            Assert.Same(slugcat, slugcat.spearOnBack.owner);
        }
    }
}
