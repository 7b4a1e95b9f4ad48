/*
 * A BepInEx plugin that treats a slugcat's food pips as a health pool. Hooks on death, violence,
 * update, collision, destruction and construction wrap or replace the game's handling. While food
 * remains, damage and deaths consume food instead of killing. When the stomach is empty, damage
 * builds up a separate hurt level. The update hook also runs per-player timers for spitting,
 * biting, wall climbing and struggling, plus a jump and parry built on the player's own pyro
 * fields. Per-player state sits in a weak table that any hook fills lazily, and all tuning is read
 * from static HP_Config entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Permissions;
using System.Xml.Serialization;
using BepInEx;
using UnityEngine;
using RWCustom;
using Smoke;
using Noise;
using System.Runtime.CompilerServices;
using Random = UnityEngine.Random;

namespace HPBarMod
{
    /// <summary>
    /// Registers the class with BepInEx under a GUID, display name and version; BepInEx then calls
    /// OnEnable, which attaches every hook.
    /// </summary>
    [BepInPlugin("CydaDor.hpbar", "HPBar", "0.2")]
    public class hpbar : BaseUnityPlugin
    {
        /// <summary>
        /// Created in OnEnable and registered as the options interface at mod init. The hooks read
        /// HP_Config's static entries, not fields of this instance.
        /// </summary>
        public HP_Config HPConfig;
        /// <summary>
        /// Keyed weakly by Player, so entries disappear with the player and need no removal.
        /// GetOrCreateValue hands back a fresh PlayerData with default fields the first time any
        /// hook asks for a given player.
        /// </summary>
        private readonly ConditionalWeakTable<Player, PlayerData> playerData = new ConditionalWeakTable<Player, PlayerData>();

        // Each player's own charges, hurt, climbing and struggle: one player's moves and damage leave the others' alone.
        private class PlayerData
        {
            /// <summary>
            /// Update ticks since the last spit. It stops growing once above 299, so a spit is
            /// ready after 300 increments.
            /// </summary>
            public int spitcharge;
            /// <summary>
            /// Counted like an integer tick counter. A bite is ready once it exceeds 49, which
            /// takes 50 increments after a reset.
            /// </summary>
            public float biteCharge;
            /// <summary>
            /// Sum of halved, resistance-scaled damage taken while the stomach is empty. Reaching 1
            /// kills; a hit absorbed by food, or a cancelled death, resets it to 0.
            /// </summary>
            public float hurtLevel = 0;
            /// <summary>
            /// Ticks spent pushing up a wall. It is reduced while resting, and reaching 25 forces a
            /// stop.
            /// </summary>
            public int climbDuration = 0;
            /// <summary>
            /// Armed by Bite and read by PlayerCollideHook. It is cleared by the next contact with
            /// a creature or by releasing the bite key.
            /// </summary>
            public bool Biting = false;
            /// <summary>
            /// Number of key presses made while held by a non-player grabber. Reset to 0 on escape.
            /// </summary>
            public int struggleLevel = 0;
        }

        /// <summary>
        /// Builds the config first so the hooks never see a null instance. Each hook then receives
        /// the original method as orig and decides whether and when to call it.
        /// </summary>
        public void OnEnable()
        {
            HPConfig = new HP_Config();
            On.RainWorld.OnModsInit += this.RainworldOnModsInitHook;
            On.Player.Die += this.PlayerDieHook;
            On.Player.Update += this.PlayerUpdateHook;
            On.Player.Destroy += this.PlayerDestroyHook;
            On.Creature.Violence += this.CreatureViolenceHook;
            On.Player.Collide += this.PlayerCollideHook;
            On.Player.ctor += this.PlayerCtorHook;
        }

        /// <summary>
        /// Lets the game finish its own mod initialisation before registering the options interface
        /// under the id "hpbar".
        /// </summary>
        private void RainworldOnModsInitHook(On.RainWorld.orig_OnModsInit orig, RainWorld self)
        {
            orig(self);
            MachineConnector.SetRegisteredOI("hpbar", HPConfig);
        }

        /// <summary>
        /// Intercepts every death, including the Die calls made by this plugin's own hooks. A death
        /// is cancelled at the cost of one food pip unless the player is out of bounds, drowned,
        /// rain-killed or already gone.
        /// </summary>
        private void PlayerDieHook(On.Player.orig_Die orig, Player self)
        {
            // Out-of-bounds line is one unit above the negative room range. If the range is still
            // the default, the line is raised to no lower than -250 while wall climbing, otherwise
            // -500. Example: a range of 1000 gives -999, which becomes -500, or -250 on a wall.
            float outOfBoundsY = -self.bodyChunks[0].restrictInRoomRange + 1f;
            if (self.bodyChunks[0].restrictInRoomRange == self.bodyChunks[0].defaultRestrictInRoomRange)
            {
                if (self.bodyMode == Player.BodyModeIndex.WallClimb)
                {
                    outOfBoundsY = Mathf.Max(outOfBoundsY, -250f);
                }
                else
                {
                    outOfBoundsY = Mathf.Max(outOfBoundsY, -500f);
                }
            }
            // Falling below that line counts as out of bounds, unless the room has upright water
            // with a default level of at least -10, or an arena challenge turns on out-of-bounds
            // protection.
            bool outOfBounds = self.bodyChunks[0].pos.y < outOfBoundsY
            && !(self.room.water && !self.room.waterInverted
            && self.room.defaultWaterLevel >= -10)
            && !(self.room.game.IsArenaSession
            && self.room.game.GetArenaGameSession.chMeta != null
            && self.room.game.GetArenaGameSession.chMeta.oobProtect);

            // Food can only save the player when the stomach holds something, the room exists, and
            // neither drowning nor rain has reached 1.
            bool dieScenario = self.playerState.foodInStomach > 0
            && self.room != null
            && self.drown < 1f
            && self.rainDeath < 1f;

            // The culled check means a player whose graphics are culled always dies normally. When
            // food pays for the death, hurtLevel is cleared first so an empty-stomach hit later
            // starts fresh.
            if (dieScenario && !outOfBounds && !self.slatedForDeletetion && !self.dead && !self.graphicsModule.culled)
            {
                playerData.GetOrCreateValue(self).hurtLevel = 0;
                self.SubtractFood(1);

                // If that pip was the last one, the original death runs. Otherwise Die is skipped
                // entirely and the player lives on.
                if (self.playerState.foodInStomach == 0)
                {
                    orig(self);
                }
                else if (!HP_Config.stagger_config.Value)
                {
                    // With stagger disabled, the lasting damage the game tracks is wiped along
                    // with the cancelled death.
                    self.playerState.permanentDamageTracking = 0;
                }
            }
            else
            {
                orig(self);
            }
        }

        /// <summary>
        /// The original update runs first, so every ability below acts on this frame's body mode,
        /// input and position.
        /// </summary>
        private void PlayerUpdateHook(On.Player.orig_Update orig, Player self, bool eu)
        {
            orig(self, eu);
            PlayerData data = playerData.GetOrCreateValue(self);

            UnityEngine.Debug.Log("Update");

            // A struggle counts only on the frame some key goes down, while a non-player creature
            // holds the player and the player is alive.
            bool Struggle = Input.anyKeyDown && self.grabbedBy.Count > 0 && !(self.grabbedBy[0].grabber is Player) && !self.dead;

            if (Struggle)
            {

                // The press after the limit frees the player. Example: with a limit of 3, presses
                // one to three raise the level to 3, and the fourth press triggers the escape.
                int struggleLimit = HP_Config.struggle_config.Value;
                if (data.struggleLevel < struggleLimit)
                {
                    data.struggleLevel += 1;
                }
                else
                {
                    UnityEngine.Debug.Log("Struggle level " + data.struggleLevel + "/" + struggleLimit);
                    data.struggleLevel = 0;
                    UnityEngine.Debug.Log("Struggle level " + data.struggleLevel + "/" + struggleLimit);
                    // Zaps the first grabber with electric damage 0.2, pushing it away from the
                    // player at 5. Its stun bonus is 130 scaled by the midpoint between its stun
                    // resistance and 1. The grasp is then released.
                    self.grabbedBy[0].grabber.Violence(null, Custom.DirVec(self.firstChunk.pos, self.grabbedBy[0].grabber.bodyChunks[0].pos) * 5f, self.grabbedBy[0].grabber.bodyChunks[0], null, Creature.DamageType.Electric, 0.2f, 130f * Mathf.Lerp(self.grabbedBy[0].grabber.Template.baseStunResistance, 1f, 0.5f));
                    self.grabbedBy[0].Release();
                }
            }

            // The charge fills while the key is ignored. Once full, it stays full until the key is
            // held, and then Spit resets it. Slugpups never get this ability.
            if (HP_Config.SpitToggle.Value && !self.isSlugpup)
            {
                if (data.spitcharge > 299)
                {
                    if (Input.GetKey(HP_Config.SpitConfig.Value))
                    {
                        Spit(self);
                    }
                }
                else
                {
                    data.spitcharge++;
                }
            }

            // Same charge-then-fire pattern as spitting, but Bite only arms the attack; the damage
            // is dealt on the next creature contact.
            if (HP_Config.BiteToggle.Value && !self.isSlugpup)
            {
                if (data.biteCharge > 49)
                {
                    if (Input.GetKey(HP_Config.BiteConfig.Value))
                    {
                        Bite(self);
                    }
                }
                else
                {
                    data.biteCharge++;
                }

                // Letting go of the key before touching anything disarms the bite, so the key must
                // stay held until contact.
                if (!Input.GetKey(HP_Config.BiteConfig.Value) && data.Biting == true)
                {
                    data.Biting = false;
                }
            }

            if (HP_Config.ClimbToggle.Value && !self.isSlugpup)
            {
                WallClimbUpdate(self);
            }

            // Gives any non-pup slugcat an explosive jump and parry. It reuses the player's own
            // pyroJumpCounter, pyroJumpCooldown, pyroParryCooldown and pyroJumpped fields as its
            // heat counter and timers.
            if (HP_Config.PyroToggle.Value && !self.isSlugpup)
            {
                UnityEngine.Debug.Log("Start");
                // The ability input is a jump request with pickup held. Eating or mauling a
                // carcass blocks both the jump and the parry.
                bool Parry = self.wantToJump > 0 && self.input[0].pckp;
                bool wantobite = self.eatMeat >= 20 || self.maulTimer >= 15;
                // Heat level at which the counter cools faster, every 40 ticks instead of 60, and
                // smoke and sparks start showing.
                int jumplmt = 5;
                // Each use sets the cooldown to 150, so the first point of heat drops 150 ticks
                // later. After that, one point drops every 40 or 60 ticks.
                if (self.pyroJumpCounter > 0 && (self.Consious || self.dead))
                {
                    self.pyroJumpCooldown -= 1.0f;
                    if (self.pyroJumpCooldown <= 0.0f)
                    {
                        if (self.pyroJumpCounter >= jumplmt)
                        {
                            self.pyroJumpCooldown = 40f;
                        }
                        else
                        {
                            self.pyroJumpCooldown = 60f;
                        }
                        self.pyroJumpCounter -= 1;
                    }
                }

                // The parry timer counts down with no floor; only a value of 0 or below matters.
                self.pyroParryCooldown -= 1.0f;
                // At 5 or more heat, each update has a 25% chance of smoke and a 50% chance of a
                // spark as a visible warning.
                if (self.pyroJumpCounter >= jumplmt)
                {
                    if (Random.value < 0.25)
                        self.room.AddObject(new Explosion.ExplosionSmoke(self.mainBodyChunk.pos, Custom.RNV() * 2f * Random.value, 1f));
                    if (Random.value < 0.5)
                        self.room.AddObject(new Spark(self.mainBodyChunk.pos, Custom.RNV(), Color.white, null, 4, 8));
                }

                // Jump branch. The player must be airborne, must not have jumped since landing,
                // and must not be pressing down unless in zero-g or gravity is at most 0.1. They
                // must also be conscious, carry nothing on their back, and not be crawling,
                // climbing, swimming or in a shortcut.
                if (Parry
                    && !self.pyroJumpped
                    && self.canJump <= 0
                    && !wantobite && (self.input[0].y >= 0 || (self.input[0].y < 0 && (self.bodyMode == Player.BodyModeIndex.ZeroG || self.gravity <= 0.1f))) && (self.Consious
                    && self.bodyMode != Player.BodyModeIndex.Crawl
                    && self.bodyMode != Player.BodyModeIndex.CorridorClimb
                    && self.bodyMode != Player.BodyModeIndex.ClimbIntoShortCut
                    && (self.animation != Player.AnimationIndex.HangFromBeam
                    && self.animation != Player.AnimationIndex.ClimbOnBeam)
                    && self.bodyMode != Player.BodyModeIndex.WallClimb
                    && self.bodyMode != Player.BodyModeIndex.Swimming
                    && self.animation != Player.AnimationIndex.AntlerClimb
                    && self.animation != Player.AnimationIndex.VineGrab 
                    && self.animation != Player.AnimationIndex.ZeroGPoleGrab) && self.onBack == null)
                {
                    UnityEngine.Debug.Log("AfterIf");
                    // Blocks another jump until the reset at the end, which needs landing,
                    // unconsciousness or stun.
                    self.pyroJumpped = true;
                    self.pyroJumpDropLock = 40;
                    Vector2 pos = self.firstChunk.pos;
                    for (int index = 0; index < 8; ++index)
                        self.room.AddObject(new Explosion.ExplosionSmoke(pos, Custom.RNV() * 3f * Random.value, 1f));
                    self.room.AddObject(new Explosion.ExplosionLight(pos, 160f, 1f, 3, Color.white));
                    for (int index1 = 0; index1 < 10; ++index1)
                    {
                        Vector2 direction = Custom.RNV();
                        self.room.AddObject(new Spark(pos + direction * Random.value * 40f, direction * Mathf.Lerp(4f, 15f, Random.value), Color.white, null, 4, 18));
                    }
                    self.room.PlaySound(SoundID.Fire_Spear_Explode, pos, 0.2f + Random.value * 0.2f, 0.5f + Random.value * 1f);
                    // A loud noise over a radius of 8000 that nearby creatures can react to.
                    self.room.InGameNoise(new Noise.InGameNoise(pos, 8000f, self, 1f));

                    // Always 7: the heat at which each use starts to stun the player.
                    int maxJumps = Mathf.Max(1, 7);
                    // Without gravity, the jump follows the input on both axes. If the stick is
                    // neutral, each axis is re-rolled: 0 with chance 0.33, otherwise +1 or -1.
                    // This repeats until at least one axis is nonzero. Head and body get speeds of
                    // 9 and 8.
                    if (self.bodyMode == Player.BodyModeIndex.ZeroG || self.room.gravity == 0.0f || self.gravity == 0.0f)
                    {
                        float jumpX = self.input[0].x;
                        float jumpY = self.input[0].y;
                        while (jumpX == 0.0f && jumpY == 0.0f)
                        {
                            jumpX = Random.value <= 0.33 ? 0 : (Random.value <= 0.5 ? 1 : -1);
                            jumpY = Random.value <= 0.33 ? 0 : (Random.value <= 0.5 ? 1 : -1);
                        }
                        self.bodyChunks[0].vel.x = 9f * jumpX;
                        self.bodyChunks[0].vel.y = 9f * jumpY;
                        self.bodyChunks[1].vel.x = 8f * jumpX;
                        self.bodyChunks[1].vel.y = 8f * jumpY;
                        self.pyroJumpCooldown = 150f;
                        self.pyroJumpCounter += 1;
                    }
                    else
                    {
                        // With gravity, any sideways input first cancels falling and adds an
                        // upward 8 and 7. Neutral or up input then sets a fixed rise of 11 and 10,
                        // or 16 and 15 at 7 or more heat, which overwrites that boost. Sideways
                        // speed is 10 and 8 when holding up, otherwise 15 and 13.
                        if (self.input[0].x != 0)
                        {
                            self.bodyChunks[0].vel.y = Mathf.Min(self.bodyChunks[0].vel.y, 0.0f) + 8f;
                            self.bodyChunks[1].vel.y = Mathf.Min(self.bodyChunks[1].vel.y, 0.0f) + 7f;
                            self.jumpBoost = 6f;
                        }
                        if (self.input[0].x == 0 || self.input[0].y == 1)
                        {
                            if (self.pyroJumpCounter >= maxJumps)
                            {
                                self.bodyChunks[0].vel.y = 16f;
                                self.bodyChunks[1].vel.y = 15f;
                                self.jumpBoost = 10f;
                            }
                            else
                            {
                                self.bodyChunks[0].vel.y = 11f;
                                self.bodyChunks[1].vel.y = 10f;
                                self.jumpBoost = 8f;
                            }
                        }
                        if (self.input[0].y == 1)
                        {
                            self.bodyChunks[0].vel.x = 10f * self.input[0].x;
                            self.bodyChunks[1].vel.x = 8f * self.input[0].x;
                        }
                        else
                        {
                            self.bodyChunks[0].vel.x = 15f * self.input[0].x;
                            self.bodyChunks[1].vel.x = 13f * self.input[0].x;
                        }
                        self.animation = Player.AnimationIndex.Flip;
                        self.pyroJumpCounter += 1;
                        self.pyroJumpCooldown = 150f;
                        self.bodyMode = Player.BodyModeIndex.Default;
                    }

                    // The stun grows by 60 ticks per heat point above 6: heat 7 stuns for 60
                    // ticks, heat 9 for 180. Heat 10 kills through PyroDeath.
                    if (self.pyroJumpCounter >= maxJumps)
                    {

                        self.Stun(60 * (self.pyroJumpCounter - (maxJumps - 1)));
                    }
                    if (self.pyroJumpCounter >= 10)
                    {
                        self.PyroDeath();
                    }
                }
                else if (Parry && !self.submerged && !wantobite && self.input[0].y < 0 && self.Consious && self.pyroParryCooldown <= 0.0f)
                {
                    if (self.canJump <= 0)
                    {
                        self.pyroJumpped = true;
                        self.bodyChunks[0].vel.y = 8f;
                        self.bodyChunks[1].vel.y = 6f;
                        self.jumpBoost = 6f;
                        self.forceSleepCounter = 0;
                    }
                    // A parry costs 2 heat up to heat 5 and 1 heat above it. For example, heat 5
                    // becomes 7, which reaches the stun threshold below.
                    if (self.pyroJumpCounter <= jumplmt)
                        self.pyroJumpCounter += 2;
                    else
                        self.pyroJumpCounter += 1;

                    self.pyroParryCooldown = 40f;
                    self.pyroJumpCooldown = 150f;

                    Vector2 pos = self.firstChunk.pos;
                    for (int index = 0; index < 8; ++index)
                        self.room.AddObject(new Explosion.ExplosionSmoke(pos, Custom.RNV() * 5f * Random.value, 1f));
                    self.room.AddObject(new Explosion.ExplosionLight(pos, 160f, 1f, 3, Color.white));
                    for (int index1 = 0; index1 < 10; ++index1)
                    {
                        Vector2 direction = Custom.RNV();
                        self.room.AddObject(new Spark(pos + direction * Random.value * 40f, direction * Mathf.Lerp(4f, 30f, Random.value), Color.white, null, 4, 18));
                    }
                    self.room.AddObject(new ShockWave(pos, 200f, 0.2f, 6, false));
                    self.room.PlaySound(SoundID.Fire_Spear_Explode, pos, 0.3f + Random.value * 0.3f, 0.5f + Random.value * 2f);
                    self.room.InGameNoise(new Noise.InGameNoise(pos, 8000f, self, 1f));
                    // Scans every object in the room. Thrown weapons within 300 are collected for
                    // deflection. Other creatures within 200, and either within 60 or in line of
                    // sight, are tagged as killed by the player, stunned for 80 ticks and flung
                    // away at 30.
                    List<Weapon> weaponList = new List<Weapon>();
                    for (int index1 = 0; index1 < self.room.physicalObjects.Length; ++index1)
                    {
                        for (int index2 = 0; index2 < self.room.physicalObjects[index1].Count; ++index2)
                        {
                            if (self.room.physicalObjects[index1][index2] is Weapon)
                            {
                                Weapon physObj = self.room.physicalObjects[index1][index2] as Weapon;
                                if (physObj.mode == Weapon.Mode.Thrown && Custom.Dist(pos, physObj.firstChunk.pos) < 300f)
                                    weaponList.Add(physObj);
                            }
                            // In co-op without friendly fire, other non-NPC players are spared;
                            // every other creature can be hit.
                            bool canHit = !ModManager.CoopAvailable || Custom.rainWorld.options.friendlyFire || !(self.room.physicalObjects[index1][index2] is Player) || (self.room.physicalObjects[index1][index2] as Player).isNPC;
                            if (self.room.physicalObjects[index1][index2] is Creature && self.room.physicalObjects[index1][index2] != self && canHit)
                            {
                                var otherCreature = self.room.physicalObjects[index1][index2] as Creature;
                                if (Custom.Dist(pos, otherCreature.firstChunk.pos) < 200f && (Custom.Dist(pos, otherCreature.firstChunk.pos) < 60f || self.room.VisualContact(self.abstractCreature.pos, otherCreature.abstractCreature.pos)))
                                {
                                    self.room.socialEventRecognizer.WeaponAttack(null, self, otherCreature, true);
                                    otherCreature.SetKillTag(self.abstractCreature);
                                    if (otherCreature is Scavenger)
                                    {
                                        (otherCreature as Scavenger).HeavyStun(80);
                                    }
                                    else
                                    {
                                        otherCreature.Stun(80);
                                    }
                                    otherCreature.firstChunk.vel = Custom.DegToVec(Custom.AimFromOneVectorToAnother(pos, otherCreature.firstChunk.pos)) * 30f;
                                    // Tentacle plants are also made to drop everything they are
                                    // holding, so the parry frees anything they have caught.
                                    if (otherCreature is TentaclePlant)
                                    {
                                        for (int index3 = 0; index3 < otherCreature.grasps.Length; ++index3)
                                            otherCreature.ReleaseGrasp(index3);
                                    }
                                }
                            }
                        }
                    }
                    // In arena, one parry is counted on the first arena player's stats when at
                    // least one weapon was deflected.
                    if (weaponList.Count > 0 && self.room.game.IsArenaSession)
                    {
                        self.room.game.GetArenaGameSession.arenaSitting.players[0].parries++;
                    }
                    // Each deflected weapon stops being a thrown projectile, is sent straight away
                    // from the player at 20 and is given a random spin.
                    for (int index = 0; index < weaponList.Count; ++index)
                    {
                        weaponList[index].ChangeMode(Weapon.Mode.Free);
                        weaponList[index].firstChunk.vel = Custom.DegToVec(Custom.AimFromOneVectorToAnother(pos, weaponList[index].firstChunk.pos)) * 20f;
                        weaponList[index].SetRandomSpin();
                    }
                    // The same penalty scale as the jump: stun above 6 heat, death at 10.
                    int maxJumps = Mathf.Max(1, 7);

                    if (self.pyroJumpCounter >= maxJumps)
                    {

                        self.Stun(60 * (self.pyroJumpCounter - (maxJumps - 1)));
                    }
                    if (self.pyroJumpCounter >= 10)
                    {
                        self.PyroDeath();
                    }
                }
                // Landing, unconsciousness or stun re-enables the jump for the next time in the
                // air.
                if (self.canJump > 0 || !self.Consious || self.Stunned)
                {
                    self.pyroJumpped = false;
                }
            }
        }

        /// <summary>
        /// Only consumes the charge and arms the bite. PlayerCollideHook deals the damage on the
        /// next contact with a creature.
        /// </summary>
        private void Bite(Player self)
        {
            PlayerData data = playerData.GetOrCreateValue(self);
            data.biteCharge = 0f;

            data.Biting = true;

            self.room.PlaySound(SoundID.Big_Spider_Jump, self.mainBodyChunk, false, 0.5f, 1f);
        }

        /// <summary>
        /// Fires a dart maggot from the player's body. By default it flies in the facing direction;
        /// with aiming enabled, it flies toward the mouse. The player also receives a push of five
        /// times the shot direction.
        /// </summary>
        private void Spit(Player self)
        {
            Vector2 Dir;
            Dir.y = 0f;
            Dir.x = self.flipDirection;
            if (HP_Config.SpitAimToggle.Value == true)
            {
                // Converts the screen mouse position to room space by adding the first camera's
                // position, then takes the vector from the body to that point.
                Vector2 look = -(self.mainBodyChunk.pos - new Vector2(Input.mousePosition.x + (self.room.game.cameras[0].pos.x), Input.mousePosition.y + (self.room.game.cameras[0].pos.y)));

                // Clamping to length 0.03 and multiplying by 20 caps the aim vector at 0.6. A
                // far-off mouse gives a 0.6-long direction, and a point 0.01 away stays at 0.2.
                Dir = Vector2.ClampMagnitude(look, 0.03f) * 20f;
            }

            self.mainBodyChunk.vel += Dir * 5f;

            playerData.GetOrCreateValue(self).spitcharge = 0;

            // A new maggot object is created in the player's room at the player's tile and
            // realized there, so it has a body that can be shot.
            var maggot = new AbstractPhysicalObject(self.room.world, AbstractPhysicalObject.AbstractObjectType.DartMaggot, null, self.abstractCreature.pos, self.room.game.GetNewID());
            maggot.RealizeInRoom();

            (maggot.realizedObject as DartMaggot).Shoot(self.mainBodyChunk.pos, Dir, self);

            self.room.PlaySound(SoundID.Big_Spider_Spit, self.mainBodyChunk);
        }

        /// <summary>
        /// After the original teardown, the player is also killed. That call passes through
        /// PlayerDieHook, which runs the original Die when the player is already slated for
        /// deletion.
        /// </summary>
        private void PlayerDestroyHook(On.Player.orig_Destroy orig, Player self)
        {
            orig(self);
            Debug.Log("Died to being destroyed");
            self.Die();
        }

        /// <summary>
        /// Replaces the game's violence handling for living players; the original is called only
        /// for other creatures and dead players. Knockback on the hit chunk is momentum divided by
        /// mass, capped at length 10.
        /// </summary>
        private void CreatureViolenceHook(On.Creature.orig_Violence orig, Creature self, BodyChunk source, Vector2? directionAndMomentum, BodyChunk hitChunk, PhysicalObject.Appendage.Pos hitAppendage, Creature.DamageType type, float damage, float stunBonus)
        {
            if (self is Player && (!self.dead))
            {
                PlayerData data = playerData.GetOrCreateValue(self as Player);
                if (directionAndMomentum != null)
                {
                    if (hitChunk != null)
                    {
                        hitChunk.vel += Vector2.ClampMagnitude(directionAndMomentum.Value / hitChunk.mass, 10f);
                    }
                    else if (hitAppendage != null && this is PhysicalObject.IHaveAppendages)
                    {
                        (this as PhysicalObject.IHaveAppendages).ApplyForceOnAppendage(hitAppendage, directionAndMomentum.Value);
                    }
                }
                // Halved damage feeds hurtLevel. Stun is (damage × 30 + stunBonus) / 4. Example:
                // damage 1 and bonus 0 give 7.5, and the health multiplier below raises that to at
                // least 11.25.
                float effectiveDamage = damage / 2f;
                float stunDamage = (damage * 30f + stunBonus) / 4f;

                if (self.State is HealthState)
                {
                    // Only with a HealthState: the stun is multiplied by 1.5, plus up to 1 more at
                    // random as health falls from 0.5 toward 0.
                    stunDamage *= 1.5f + Mathf.InverseLerp(0.5f, 0f, (self.State as HealthState).health) * UnityEngine.Random.value;
                }

                // Each resistance only divides when it is positive, so zero entries leave the
                // value unchanged instead of dividing by zero.
                if (self.Template.damageRestistances[(int)type, 0] > 0f)
                {
                    effectiveDamage /= self.Template.damageRestistances[(int)type, 0];
                }

                if (self.Template.damageRestistances[(int)type, 1] > 0f)
                {
                    stunDamage /= self.Template.damageRestistances[(int)type, 1];
                }

                // With stun enabled, the result is truncated to whole ticks. Example: 11.25 gives
                // 11.
                if (HP_Config.stun_config.Value == true)
                {
                    self.Stun((int)stunDamage);
                }

                // Blunt hits and hits of 0.5 or less only knock back and stun. Anything else costs
                // food, or hurt when the stomach is empty.
                if (type != Creature.DamageType.Blunt && damage > 0.5f)
                {
                    // The hit costs the configured number of food pips and refills the lungs. If
                    // that empties the stomach, the source creature gets the kill and Die runs.
                    // The player then dies because PlayerDieHook lets empty-stomach deaths
                    // through.
                    if ((self as Player).playerState.foodInStomach > 0)
                    {
                        data.hurtLevel = 0;
                        (self as Player).SubtractFood(HP_Config.damage_config.Value);
                        (self as Player).airInLungs = 1f;

                        if (HP_Config.stagger_config.Value == false)
                        {
                            (self as Player).playerState.permanentDamageTracking = 0;
                        }

                        if ((self as Player).playerState.foodInStomach <= 0)
                        {
                            if (source != null && source.owner is Creature)
                            {
                                self.SetKillTag((source.owner as Creature).abstractCreature);
                            }
                            Debug.Log("Died to violent damage without food");
                            self.Die();
                        }
                    }
                    else
                    {
                        // Example: with no resistance, a hit of damage 1 adds 0.5, so a second
                        // such hit reaches 1 and kills.
                        data.hurtLevel += effectiveDamage;
                        if (data.hurtLevel >= 1f)
                        {
                            if (source != null && source.owner is Creature)
                            {
                                self.SetKillTag((source.owner as Creature).abstractCreature);
                            }
                            Debug.Log("Died to hurt level");
                            self.Die();
                        }
                    }
                }
            }
            else
            {
                orig(self, source, directionAndMomentum, hitChunk, hitAppendage, type, damage, stunBonus);
            }
        }

        /// <summary>
        /// Every player is built with a body weight factor of 0.8 when stats exist, no illness, the
        /// jump ready, and a holder for carrying a spear on the back.
        /// </summary>
        private void PlayerCtorHook(On.Player.orig_ctor orig, Player self, AbstractCreature abstractCreature, World world)
        {
            orig(self, abstractCreature, world);
            if (self.slugcatStats != null)
            {
                self.slugcatStats.bodyWeightFac = 0.8f;
            }

            self.redsIllness = null;

            self.pyroJumpped = false;

            self.spearOnBack = new Player.SpearOnBack(self);
            EntityID ID = world.game.GetNewID();
            float PearlTimer = UnityEngine.Random.Range(0f, 10f);
        }

        /// <summary>
        /// Runs before the original collision, so an armed bite lands on the first creature
        /// touched. Any creature contact disarms it, even with a dead one, but only living targets
        /// are hurt.
        /// </summary>
        private void PlayerCollideHook(On.Player.orig_Collide orig, Player self, PhysicalObject otherObject, int myChunk, int otherChunk)
        {
            PlayerData data = playerData.GetOrCreateValue(self);
            if (data.Biting)
            {
                if (otherObject is Creature)
                {
                    if (data.Biting == true)
                    {
                        if (!(otherObject as Creature).dead)
                        {
                            Vector2 Dir;
                            Dir.y = 0f;
                            Dir.x = self.flipDirection;

                            // Lunges 12 units forward in the facing direction, adds speed 2, and
                            // gains a quarter food pip per bite.
                            self.mainBodyChunk.pos += Dir * 12f;
                            self.mainBodyChunk.vel += Dir * 2f;

                            self.AddQuarterFood();

                            // Bite damage 0.5 with stun bonus 30 is aimed from the player toward
                            // the chunk that was touched. It then shows 8 sparks, since the lerp
                            // with t of 1 yields 8.
                            self.room.PlaySound(SoundID.Big_Spider_Slash_Creature, self.firstChunk.pos);

                            (otherObject as Creature).Violence(self.firstChunk, Custom.DirVec(self.firstChunk.pos, otherObject.bodyChunks[otherChunk].pos) * 5f, otherObject.bodyChunks[otherChunk], null, Creature.DamageType.Bite, 0.5f, 30f);

                            for (int index = 0; index < (int)Mathf.Lerp(4f, 8f, 1f); ++index)
                            {
                                self.room.AddObject(new Spark(self.bodyChunks[0].pos, Custom.RNV() * Mathf.Lerp(4f, 14f, Random.value), new Color(0.7f, 0.7f, 1f), null, 8, 14));
                            }
                        }
                        data.Biting = false;
                    }
                }
            }

            orig(self, otherObject, myChunk, otherChunk);
        }

        /// <summary>
        /// Called each update while climbing is enabled, and acts only in wall-climb mode. Holding
        /// up lifts the body with an upward speed that shrinks as climbDuration grows: Lerp from 7
        /// toward -1 by 0.04 per tick. Tick 1 gives 6.68; tick 24 gives -0.68.
        /// </summary>
        private void WallClimbUpdate(Player self)
        {
            PlayerData data = playerData.GetOrCreateValue(self);
            if (self.bodyMode == Player.BodyModeIndex.WallClimb)
            {
                self.animation = Player.AnimationIndex.DownOnFours;
                if (data.climbDuration < 25)//how long you can climb for, in 1/40 of a second
                {
                    if (self.input[0].y > 0) //move up
                    {
                        data.climbDuration += 1;
                        self.mainBodyChunk.vel.y = Mathf.Lerp(7 * self.input[0].y, -1f, 0.04f * data.climbDuration);
                    }
                    else //stop moving and regained "stamina"
                    {
                        // Resting lowers the count by 1 and caps it at 10, so after a rest at
                        // least 15 more climbing ticks remain.
                        data.climbDuration = Mathf.Clamp(data.climbDuration - 1, 0, 10);
                    }
                }
                else //cooldown before you can climb again
                {
                    // Reaching 25 resets the count and stops vertical movement for that tick, so
                    // climbing can resume right after.
                    data.climbDuration = 0;
                    self.mainBodyChunk.vel.y = 0f;
                }
            }
        }// Used to keep players on walls. Limits time you can climb.
    }
}
