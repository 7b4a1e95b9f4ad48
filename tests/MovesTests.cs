/*
 * Exercises the plug-in's slugcat moves by driving Player.Update through Host's Frames with held
 * keys, then checking the room's update list, sounds, health, stun and velocities. The moves
 * covered are struggling free, spitting a dart maggot, biting, wall climbing, pyro jumping and
 * parrying. Host's constructor gives each test a fresh room and options at their defaults, so a
 * test changes only the switches it sets. Frames sets the keys before every update, so a key named
 * in a call is held for that whole call and released by the next call that leaves it out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HPBarMod;
using UnityEngine;
using Xunit;

namespace HPBarTests
{
    public class MovesTests : Host
    {
        /// <summary>
        /// Sets jump, pickup and the given vertical input directly on the slugcat's newest input
        /// frame rather than through keys. The tests below use y of 0 for a pyro jump and y of -1
        /// for the parry. It must be called before the Frames call that should see it.
        /// </summary>
        private static void PyroInput(Player slugcat, int y)
        {
            slugcat.wantToJump = 1;
            slugcat.input[0].pckp = true;
            slugcat.input[0].y = y;
        }

        /// <summary>
        /// Counts the dart maggots in the room's update list, so spits are totalled over the whole
        /// test rather than over one Frames call.
        /// </summary>
        private int Maggots()
        {
            return room.updateList.OfType<DartMaggot>().Count();
        }

        [Fact]
        public void PressingPastTheStruggleLimitShocksTheGrabberAndBreaksTheGrab()
        {
            // With a limit of 3, the five held frames of a count as one press, then d and a make
            // three, and the next d is the fourth, one past the limit.
            HP_Config.struggle_config.Value = 3;
            Player slugcat = Slugcat(3);
            Creature lizard = Lizard(20f);
            lizard.Grab(slugcat, 0);
            Frames(slugcat, 5, "a"); // a key held counts once
            Frames(slugcat, 1, "d");
            Frames(slugcat, 1, "a");
            // Three presses reach the limit without passing it, so the lizard still holds the
            // slugcat.
            Assert.Single(slugcat.grabbedBy);

            Frames(slugcat, 1, "d");
            Assert.Empty(slugcat.grabbedBy);
            Assert.Null(lizard.grasps[0]);
            Assert.Equal(0.8f, Health(lizard), 3); // an electric hit of 0.2
            Assert.True(lizard.Stunned);
        }

        [Fact]
        public void ASlugcatHeldByAnotherPlayerDoesNotBreakFree()
        {
            // At a limit of 0 the two presses below are already past it, so a grab that still
            // holds shows that the grabber being another slugcat keeps it.
            HP_Config.struggle_config.Value = 0;
            Player slugcat = Slugcat(3);
            Slugcat(3).Grab(slugcat, 0);
            Frames(slugcat, 1, "a");
            Frames(slugcat, 1, "d");
            Assert.Single(slugcat.grabbedBy);
        }

        [Fact]
        public void AChargedSpitShootsADartMaggotAtTheMouse()
        {
            Player slugcat = Slugcat(3);
            Player other = Slugcat(3);
            Input.mousePosition = new Vector2(0f, 100f); // straight above the slugcat, with the camera at 0, 0
            // Three hundred idle frames build the spit charge before the key is first pressed.
            Frames(slugcat, 300);
            Frames(other, 1, "r"); // each slugcat's charge is its own
            Frames(slugcat, 1, "r");
            DartMaggot maggot = Assert.Single(room.updateList.OfType<DartMaggot>());
            Assert.Same(slugcat, maggot.shotBy);
            // Aiming straight up leaves the maggot no sideways speed, and the test expects the
            // slugcat itself to gain upward speed too.
            Assert.Equal(0f, maggot.firstChunk.vel.x);
            Assert.True(maggot.firstChunk.vel.y > 0f);
            Assert.True(slugcat.mainBodyChunk.vel.y > 0f);
            Assert.Contains(SoundID.Big_Spider_Spit, room.soundsPlayed);
        }

        [Fact]
        public void WithAimOffSpitGoesTheWayTheSlugcatFacesThenWaitsForAFullChargeAndNotAtAllWhenOff()
        {
            // With aim off the mouse is not used, so flipDirection of -1 should send the maggot
            // left with no vertical speed.
            HP_Config.SpitAimToggle.Value = false;
            Player slugcat = Slugcat(3);
            slugcat.flipDirection = -1;
            Frames(slugcat, 300);
            Frames(slugcat, 1, "r");
            // The key stays held through these 300 frames, and the charge rebuilt since the shot
            // is not yet full, so there is still only one maggot; the next held frame fires the
            // second.
            Frames(slugcat, 300, "r");
            DartMaggot maggot = Assert.Single(room.updateList.OfType<DartMaggot>());
            Assert.True(maggot.firstChunk.vel.x < 0f);
            Assert.Equal(0f, maggot.firstChunk.vel.y);
            Frames(slugcat, 1, "r");
            Assert.Equal(2, Maggots());

            // Switching spit off mid-test: 301 more held frames, more than were needed for a shot
            // above, add no maggot.
            HP_Config.SpitToggle.Value = false;
            Frames(slugcat, 301, "r");
            Assert.Equal(2, Maggots());
        }

        [Fact]
        public void AReadiedBiteLungesFeedsAndHurtsTheNextLivingCreatureTouched()
        {
            Player slugcat = Slugcat(3);
            Creature lizard = Lizard(20f);
            // Fifty frames without the key come before the press that readies the bite and plays
            // the jump sound.
            Frames(slugcat, 50);
            Frames(slugcat, 1, "e");
            Assert.Contains(SoundID.Big_Spider_Jump, room.soundsPlayed);
            Slugcat(3).Collide(lizard, 0, 0); // another slugcat's touch is no bite
            slugcat.Collide(lizard, 0, 0);
            // The test expects the lunge to leave the slugcat at x 12 moving at 2 toward the
            // lizard at x 20, with one quarter food point gained and the lizard at half health.
            Assert.Equal(12f, slugcat.mainBodyChunk.pos.x);
            Assert.Equal(2f, slugcat.mainBodyChunk.vel.x);
            Assert.Equal(1, slugcat.playerState.quarterFoodPoints);
            Assert.Equal(0.5f, Health(lizard), 3);
            slugcat.Collide(lizard, 0, 0); // one bite a press
            Assert.Equal(0.5f, Health(lizard), 3);
        }

        [Fact]
        public void ABiteSparesTheDeadAndIsCancelledWhenTheKeyIsLetGo()
        {
            Player slugcat = Slugcat(3);
            Creature corpse = Lizard(20f);
            Creature lizard = Lizard(20f);
            // The dead lizard is touched first, and neither it nor the living lizard touched after
            // it loses health from this readied bite.
            corpse.dead = true;
            Frames(slugcat, 50);
            Frames(slugcat, 1, "e");
            slugcat.Collide(corpse, 0, 0);
            slugcat.Collide(lizard, 0, 0);
            Assert.Equal(1f, Health(corpse));
            Assert.Equal(1f, Health(lizard));

            Frames(slugcat, 50, "e"); // charging again
            // A touch while the key is still held for charging, before the next press, is no bite.
            slugcat.Collide(lizard, 0, 0);
            Frames(slugcat, 1, "e");
            Assert.Equal(2, room.soundsPlayed.Count(sound => sound == SoundID.Big_Spider_Jump));
            // One frame with the key let go cancels the readied bite, so the touch after it
            // neither hurts nor feeds.
            Frames(slugcat, 1);
            slugcat.Collide(lizard, 0, 0);
            Assert.Equal(1f, Health(lizard));
            Assert.Equal(0, slugcat.playerState.quarterFoodPoints);
        }

        [Fact]
        public void WallClimbLiftsForAtMost25FramesWithSlowingSpeedAndRestRegainsStamina()
        {
            Player slugcat = Slugcat(3);
            // The first frame in wall climb with no vertical input is expected to drop the slugcat
            // to DownOnFours.
            slugcat.bodyMode = Player.BodyModeIndex.WallClimb;
            Frames(slugcat, 1);
            Assert.Equal(Player.AnimationIndex.DownOnFours, slugcat.animation);
            // Up is set once here, and the test relies on it staying set for the 26 frames below.
            slugcat.input[0].y = 1;
            var speeds = new List<float>();
            for (int frame = 0; frame < 26; frame++)
            {
                Frames(slugcat, 1);
                speeds.Add(slugcat.mainBodyChunk.vel.y);
            }
            // The expected lift starts at 6.68, slows every frame to -1 on the 25th frame, and the
            // 26th gives 0.
            Assert.Equal(6.68f, speeds[0], 3);
            Assert.Equal(-1f, speeds[24], 3);
            Assert.True(speeds.Take(24).Zip(speeds.Skip(1), (before, after) => after < before).All(slower => slower));
            Assert.Equal(0f, speeds[25]); // out of stamina

            // Ten more frames pulling up with no stamina left, then five frames resting with up
            // released.
            Frames(slugcat, 10);
            slugcat.input[0].y = 0;
            Frames(slugcat, 5);
            slugcat.input[0].y = 1;
            Frames(slugcat, 1);
            Assert.Equal(5.08f, slugcat.mainBodyChunk.vel.y, 3); // the sixth frame's speed, not the sixteenth's
        }

        [Fact]
        public void JumpWithPickupInTheAirMakesOnePyroJump()
        {
            Player slugcat = Slugcat(3);
            // Two frames with the pyro input are expected to make exactly one jump: a Flip, upward
            // speed 11, ten sparks, one explosion light, the explode sound and one noise.
            PyroInput(slugcat, 0);
            Frames(slugcat, 2);
            Assert.Equal(Player.AnimationIndex.Flip, slugcat.animation);
            Assert.Equal(11f, slugcat.bodyChunks[0].vel.y);
            Assert.Equal(1, slugcat.pyroJumpCounter);
            Assert.Equal(10, room.updateList.OfType<Spark>().Count());
            Assert.Single(room.updateList.OfType<Explosion.ExplosionLight>());
            Assert.Contains(SoundID.Fire_Spear_Explode, room.soundsPlayed);
            Assert.Single(room.noises);
        }

        [Fact]
        public void TheSeventhPyroJumpInARowStunsAndTheTenthKills()
        {
            Player slugcat = Slugcat(0);
            Player doomed = Slugcat(0); // no food to spend on the death
            // Each counter is one short of its threshold, so the single jump below is the seventh
            // or the tenth in a row.
            slugcat.pyroJumpCounter = 6;
            doomed.pyroJumpCounter = 9;
            foreach (Player jumper in new[] { slugcat, doomed })
            {
                jumper.pyroJumpCooldown = 100f;
                PyroInput(jumper, 0);
                Frames(jumper, 1);
            }
            // The seventh jump stuns for 60 frames but leaves the slugcat alive, while the tenth
            // kills.
            Assert.Equal(7, slugcat.pyroJumpCounter);
            Assert.Equal(60, slugcat.stun);
            Assert.False(slugcat.dead);
            Assert.True(doomed.dead);
        }

        [Fact]
        public void ThePyroCounterCoolsDownOverTheFrames()
        {
            Player slugcat = Slugcat(3);
            slugcat.pyroJumpCounter = 2;
            // From a count of 2, the test expects one step down after 60 frames and the next after
            // just one more.
            Frames(slugcat, 60);
            Assert.Equal(1, slugcat.pyroJumpCounter);
            Frames(slugcat, 1);
            Assert.Equal(0, slugcat.pyroJumpCounter);
        }

        [Fact]
        public void AParryStunsAndThrowsBackCreaturesNearAndKnocksThrownWeaponsInRangeLoose()
        {
            // Builds a spear in flight at the given x on the same line as the slugcat, so the
            // parry's reach can be checked on weapons.
            Weapon Spear(float x)
            {
                var spear = new Weapon(new AbstractPhysicalObject(world, AbstractPhysicalObject.AbstractObjectType.Spear, null, new WorldCoordinate(0, 0, 0, -1), game.GetNewID()));
                room.AddObject(spear);
                spear.mode = Weapon.Mode.Thrown;
                spear.firstChunk.pos = new Vector2(x, 0f);
                return spear;
            }
            Player slugcat = Slugcat(3);
            // Lizards at 100 and 500 and spears at 250 and 400 bracket the parry's reach: the near
            // ones are hit and the far ones left alone.
            Creature near = Lizard(100f);
            Creature far = Lizard(500f);
            Weapon inRange = Spear(250f);
            Weapon outOfRange = Spear(400f);
            // A y of -1 with jump and pickup makes a parry, which is expected to add 2 to the
            // counter and lift by 8 rather than 11.
            PyroInput(slugcat, -1);
            Frames(slugcat, 1);
            Assert.Equal(2, slugcat.pyroJumpCounter);
            Assert.Equal(8f, slugcat.bodyChunks[0].vel.y);
            Assert.Single(room.updateList.OfType<ShockWave>());
            // The near lizard is stunned for 80 frames, thrown at speed 30 and tagged with the
            // slugcat as its killer.
            Assert.Equal(80, near.stun);
            Assert.Equal(30f, near.firstChunk.vel.x, 3);
            Assert.Same(slugcat.abstractCreature, near.killTag);
            Assert.Equal(0, far.stun);
            // The spear in range is knocked loose with speed 20, while the spear past it keeps
            // flying.
            Assert.Equal(Weapon.Mode.Free, inRange.mode);
            Assert.Equal(20f, inRange.firstChunk.vel.x, 3);
            Assert.Equal(Weapon.Mode.Thrown, outOfRange.mode);
        }

        [Fact]
        public void ASlugcatThatCrawlsClimbsSwimsOrStandsDoesNotPyroJump()
        {
            // Each case puts a fresh slugcat in one state that blocks a pyro jump: crawling, on a
            // beam, swimming, or standing with canJump at 5.
            var cases = new Action<Player>[]
            {
                slugcat => slugcat.bodyMode = Player.BodyModeIndex.Crawl,
                slugcat => slugcat.animation = Player.AnimationIndex.ClimbOnBeam,
                slugcat => slugcat.bodyMode = Player.BodyModeIndex.Swimming,
                slugcat => slugcat.canJump = 5,
            };
            foreach (Action<Player> setUp in cases)
            {
                Player slugcat = Slugcat(3);
                PyroInput(slugcat, 0);
                // setUp runs after PyroInput, so the blocking state is what the frame sees.
                setUp(slugcat);
                Frames(slugcat, 1);
                Assert.Equal(0, slugcat.pyroJumpCounter);
            }
        }

        [Fact]
        public void EachMoveDoesNothingWithItsSwitchOff()
        {
            HP_Config.SpitToggle.Value = false;
            HP_Config.BiteToggle.Value = false;
            HP_Config.ClimbToggle.Value = false;
            HP_Config.PyroToggle.Value = false;
            Player slugcat = Slugcat(3);
            // 301 frames holding both the spit and bite keys, past a full spit charge, then a pyro
            // input, then one wall-climb frame pulling up.
            Frames(slugcat, 301, "r", "e");
            PyroInput(slugcat, 0);
            Frames(slugcat, 1);
            slugcat.bodyMode = Player.BodyModeIndex.WallClimb;
            slugcat.input[0].y = 1;
            Frames(slugcat, 1);
            Assert.Empty(room.soundsPlayed); // no spit, no bite readied, no pyro jump
            Assert.Equal(0, slugcat.pyroJumpCounter);
            // With the climb switch off, the wall-climb frame neither sets DownOnFours nor lifts
            // the slugcat.
            Assert.Equal(Player.AnimationIndex.None, slugcat.animation);
            Assert.Equal(0f, slugcat.mainBodyChunk.vel.y);
        }
    }
}
