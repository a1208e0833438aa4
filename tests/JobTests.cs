/*
 * Drives NPC patrols, attacks, shooting, off-screen indicators, blood decals and bombs through the
 * engine's frame loop at 30 frames per second, then reads back animator states, agent speeds,
 * transforms, GUI draws and health. The constructor resets the engine and all static game flags
 * before each test, and test parallelization is disabled because these statics are shared. Tests
 * build their scenes with Program helpers, advance time with Run or single frames, and measure
 * results with State and YawOff.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job run through the frame loop in a scene built as the example builds it. Every test starts
/// from a scene that holds only the player, with Begin pressed.
/// </summary>
public class JobTests {

    /// <summary>
    /// Tests use this to raise PlayerFire through its MouseLook and to read playerCurrentHealth
    /// after NPC shots.
    /// </summary>
    readonly PlayerScript player;

    public JobTests()
    {
        // xUnit makes a new instance per test, so this runs first each time and keeps one test's
        // scene from leaking into the next.
        Engine.Reset();
        player = Program.AddPlayer(new Vector3(0, 2, -20), 100);
        Constants.BeginPressed = true;
        // These are statics, so a test that paused or failed would otherwise leave them set for
        // the next one.
        Constants.isGameOver = Constants.LevelFail = Constants.MenuFromPause = Methods.isPausedVar = false;
        // Cleared so the bomb test's count starts from the soldier it adds.
        LMC.g_enemyUnitsRemaining = 0;
    }

    static void Run(float seconds)
    {
        // Runs seconds × 30 steps of 1/30 s each, so Run(0.5f) advances 15 frames and Run(8)
        // advances 240.
        for (int i = 0; i < seconds * 30; i++)
            Engine.RunFrame(1f / 30);
    }

    static int State(PrisonerBehaviour npc)
    {
        // Reads the integer "State" parameter of the first Animator in the NPC or its children;
        // tests compare it against expected integers only.
        return npc.GetComponentInChildren<Animator>().GetInteger("State");
    }

    /// <summary>An NPC on a route of one point where it stands, doing nothing there for long.</summary>
    static PrisonerBehaviour Standing(string name, Vector3 at, Action<PrisonerBehaviour> inspector)
    {
        // The route holds one point at the NPC's own spot with a wait of 100, so the NPC stays put
        // for as long as any test runs.
        GameObject post = new GameObject(name + "Post");
        Program.AddPoint(post, at, Point.Transition.STAND, Point.Anim.DOTHING, 100);
        // inspector is handed to AddNpc so each test can set fields on the new NPC.
        return Program.AddNpc(name, at, post, inspector);
    }

    /// <summary>How far, in degrees of yaw, t turns away from facing along direction.</summary>
    static float YawOff(Transform t, Vector3 direction)
    {
        // AngleDiff measures across the 0/360 wrap, so a yaw of 359 against 1 counts as 2 degrees
        // off. Tests pass a position as the direction only when the turning object stands at the
        // origin.
        return Constants.AngleDiff(t.rotation.eulerAngles.y, Quaternion.LookRotation(direction).eulerAngles.y);
    }

    [Fact]
    public void PatrolWalksEachPointWithItsGaitPlaysItsAnimationAndWraps()
    {
        // With Begin not pressed, a full second passes and the NPC must not have moved at all.
        Constants.BeginPressed = false;
        GameObject route = new GameObject("Route");
        // Six points at x = 10, 20 … 60, each pairing one gait with one animation and a 0.5 s
        // wait.
        Point.Transition[] gaits = { Point.Transition.STAND, Point.Transition.RUN, Point.Transition.SNEAK, Point.Transition.CAUTIOUSWALK, Point.Transition.CLIMBING, Point.Transition.CROUCHWALK };
        Point.Anim[] anims = { Point.Anim.HITTOFACE, Point.Anim.TALK, Point.Anim.SHRUG, Point.Anim.HOSTAGE, Point.Anim.CONVERSATION, Point.Anim.DOTHING };
        for (int i = 0; i < gaits.Length; i++)
            Program.AddPoint(route, new Vector3(10 * i + 10, 0, 0), gaits[i], anims[i], 0.5f);
        PrisonerBehaviour npc = Program.AddNpc("Guard", Vector3.zero, route, n => { });
        NavMeshAgent agent = npc.GetComponent<NavMeshAgent>();
        CapsuleCollider collider = npc.GetComponent<CapsuleCollider>();

        Run(1);
        Assert.Equal(0, Vector3.Distance(npc.transform.position, Vector3.zero));

        Constants.BeginPressed = true;
        // A state is logged only when it differs from the previous one, so held states count once.
        // legs keeps the agent speed and collider shape seen on the latest entry to each state.
        List<int> states = new List<int> { State(npc) };
        Dictionary<int, (float speed, float radius, float z)> legs = new Dictionary<int, (float, float, float)>();
        for (int frame = 0; frame < 40 * 30; frame++)
        {
            Engine.RunFrame(1f / 30);
            if (State(npc) != states.Last())
            {
                states.Add(State(npc));
                legs[State(npc)] = (agent.speed, collider.radius, collider.center.z);
            }
        }
        // The tail 1, 2, 1, 19 repeats the head, which shows the route wraps back to the first
        // point after the sixth.
        Assert.Equal(new[] { 1, 2, 1, 19, 7, 1, 12, 6, 1, 13, 3, 1, 23, 5, 1, 25, 4, 1, 2, 1, 19 }, states.Take(21));
        Assert.Equal((3.5f, 0.5f, 0f), legs[2]);
        Assert.Equal((5f, 0.5f, 0f), legs[7]);
        // Only this state shows a slower agent and a smaller, forward-shifted capsule.
        Assert.Equal((1.75f, 0.3f, 0.26f), legs[6]);
        Assert.Equal((3.5f, 0.5f, 0f), legs[3]);
    }

    [Fact]
    public void WaveAtTheLastPointOfALoopFacesAlongThatPoint()
    {
        GameObject route = new GameObject("Route");
        Program.AddPoint(route, new Vector3(10, 0, 0), Point.Transition.STAND, Point.Anim.DOTHING, 0.5f);
        Program.AddPoint(route, new Vector3(20, 0, 0), Point.Transition.STAND, Point.Anim.WAVE, 100);
        PrisonerBehaviour npc = Program.AddNpc("Guard", Vector3.zero, route, n => { });

        Run(8);
        Assert.Equal(10, State(npc));
        // The WAVE point's rotation is never set, so its forward is +Z and the NPC must end up
        // facing that way.
        Assert.True(YawOff(npc.transform, Vector3.forward) < 1);
    }

    [Fact]
    public void AttackerChasesTheFrozenVictimStrikesThenDealsTheFinalBlow()
    {
        int fired = 0;
        MouseLook.FireAction count = () => fired++;
        // PlayerFire is static, so the counter is removed at the end of the test to keep it out of
        // later tests.
        MouseLook.PlayerFire += count;
        // The Point on the victim itself carries the STAB animation.
        PrisonerBehaviour victim = Standing("Victim", Vector3.zero, n => n.gameObject.AddComponent<Point>().PlayAnimation = Point.Anim.STAB);
        PrisonerBehaviour attacker = Standing("Prisoner", new Vector3(20, 0, 0), n => {
            n.GetComponent<EnemyScript>().isCivilian = true;
            n.enemyTarget = victim.transform;
            n.AttackAfterTime = 1;
            n.HitEnemyTime = 1;
        });

        Run(1.1f);
        Assert.Equal(26, State(victim));
        Assert.Equal(0, victim.GetComponent<NavMeshAgent>().speed);
        Assert.Equal(2, State(attacker));
        // Steps until the attacker first raises PlayerFire, capped at 300 frames (10 s).
        for (int frame = 0; frame < 300 && fired == 0; frame++)
            Engine.RunFrame(1f / 30);
        // The attacker stops just short of the victim at the origin, between 4.8 and 5 units away.
        Assert.InRange(Vector3.Distance(attacker.transform.position, Vector3.zero), 4.8f, 5f);
        // The victim is at the origin, so the attacker's position is also the direction from
        // victim to attacker.
        Assert.True(YawOff(victim.transform, attacker.transform.position) < 1);
        Assert.Contains(State(attacker), new[] { 14, 15, 17 });
        Run(1.5f);
        Assert.Equal(18, State(attacker));
        MouseLook.PlayerFire -= count;
    }

    [Fact]
    public void HitFromFrontTurnsTheEnemyTargetThenTheStayTimeRuns()
    {
        GameObject route = new GameObject("Route");
        Program.AddPoint(route, new Vector3(10, 0, 0), Point.Transition.STAND, Point.Anim.HITFROMFRONT, 2);
        Program.AddPoint(route, new Vector3(60, 0, 0), Point.Transition.STAND, Point.Anim.DOTHING, 100);
        PrisonerBehaviour victim = Standing("Victim", new Vector3(10, 0, 10), n => { });
        PrisonerBehaviour guard = Program.AddNpc("Guard", Vector3.zero, route, n => {
            n.enemyTarget = victim.transform;
            n.AttackAfterTime = 1000;
        });

        // Steps until the guard reaches state 21, capped at 300 frames.
        for (int frame = 0; frame < 300 && State(guard) != 21; frame++)
            Engine.RunFrame(1f / 30);
        // Eight seconds outlasts the point's 2-second stay, so the check comes after the guard has
        // moved on toward the point at x = 60.
        Run(8);
        Assert.Equal(2, State(guard));
    }

    [Fact]
    public void PlayerFireSendsTheShooterToShootAndThePanickerToItsPanicPoint()
    {
        // A null parent gives a free-standing point that belongs to no route.
        Point shootPoint = Program.AddPoint(null, new Vector3(0, 0, 20), Point.Transition.RUN, Point.Anim.DOTHING, 100);
        PrisonerBehaviour shooter = Standing("Shooter", Vector3.zero, n => {
            Program.Arm(n);
            n.ShootPoint = shootPoint;
        });
        Point panicPoint = Program.AddPoint(null, new Vector3(-20, 0, 0), Point.Transition.CLIMBING, Point.Anim.WAVE, 100);
        // A yaw of 90 turns the point's forward to +X, which the panicker's facing is checked
        // against at the end.
        panicPoint.transform.rotation = Quaternion.Euler(0, 90, 0);
        PrisonerBehaviour panicker = Standing("Panicker", new Vector3(-40, 0, 0), n => n.PanicPoint = panicPoint);
        Run(0.5f);

        player.GetComponent<MouseLook>().TriggerPanic();
        Engine.RunFrame(1f / 30);
        // A single frame after the fire, the shooter already has speed 5, the same speed logged
        // for state 7 in the patrol test.
        Assert.Equal((7, 5f), (State(shooter), shooter.GetComponent<NavMeshAgent>().speed));
        Assert.Equal(5, State(panicker));

        for (int frame = 0; frame < 300 && State(shooter) != 28; frame++)
            Engine.RunFrame(1f / 30);
        Assert.True(shooter.MuzzleFlash.activeSelf);
        Assert.True(shooter.fireSound.isPlaying);
        // 100 to 95 is one shot of 5 damage; the second shot later brings health to 90.
        Assert.Equal(95, player.playerCurrentHealth);
        Run(0.6f);
        Assert.Equal(27, State(shooter));
        Assert.False(shooter.MuzzleFlash.activeSelf);
        Run(0.5f);
        Assert.Equal(90, player.playerCurrentHealth);

        player.GetComponent<MouseLook>().TriggerPanic();
        Run(8);
        // After a repeated fire the shooter keeps switching between its two shooting states.
        Assert.Contains(State(shooter), new[] { 27, 28 });
        Assert.Equal(10, State(panicker));
        Assert.True(YawOff(panicker.transform, new Vector3(1, 0, 0)) < 1);
    }

    [Fact]
    public void VehicleShootsAtOnceOnEachPlayerFireAndTurnsToTheTarget()
    {
        // The player stands on +X, level with the vehicle at the origin, so it can be used as the
        // facing direction.
        player.transform.position = new Vector3(20, 2, 0);
        PrisonerBehaviour vehicle = Program.AddNpc("Vehicle", Vector3.zero, null, n => {
            n.IsVehicleEnemy = true;
            Program.Arm(n);
        });
        Run(1);

        player.GetComponent<MouseLook>().TriggerPanic();
        player.GetComponent<MouseLook>().TriggerPanic();
        // Both fires are raised with no frame between them, yet health is already 90: each fire
        // shoots at once for 5, and 2 × 5 = 10.
        Assert.Equal(28, State(vehicle));
        Assert.Equal(90, player.playerCurrentHealth);
        Run(2.5f);
        Assert.Equal(80, player.playerCurrentHealth);
        Assert.True(YawOff(vehicle.transform, player.transform.position) < 1);
        // The vehicle turns toward its target but never leaves the origin.
        Assert.Equal(0, Vector3.Distance(vehicle.transform.position, Vector3.zero));
    }

    [Fact]
    public void ShootingStopsWhenTheTargetsHealthReachesZero()
    {
        PrisonerBehaviour target = Standing("Target", new Vector3(0, 0, 20), n => n.GetComponent<EnemyScript>().currentHealth = 2);
        PrisonerBehaviour vehicle = Program.AddNpc("Vehicle", Vector3.zero, null, n => {
            n.IsVehicleEnemy = true;
            Program.Arm(n);
            // With 1 damage per shot, the target's 2 health runs out after two hits.
            n.shootDamage = 1;
            n.ShootingTarget = target.transform;
        });
        Run(0.1f);

        player.GetComponent<MouseLook>().TriggerPanic();
        Run(4);
        Assert.Equal(0, target.GetComponent<EnemyScript>().currentHealth);
        Assert.False(vehicle.isShooting);
        // Shots go to ShootingTarget, so the player's health stays untouched.
        Assert.Equal(100, player.playerCurrentHealth);
    }

    [Fact]
    public void IndicatorIsDrawnTowardAnOffScreenEnemy()
    {
        player.transform.position = new Vector3(0, 2, 0);
        PrisonerBehaviour guard = Standing("Guard", new Vector3(40, 0, 10), n => { });

        Engine.RunFrame(1f / 30);
        (Rect position, Texture image) arrow = Assert.Single(GUI.drawn);
        Assert.Equal(400 + 187.5f - 16, arrow.position.x, 3);
        Assert.Equal(300 - 16, arrow.position.y, 3);
        // The drawn texture is the guard's own Indicator object.
        Assert.Same(guard.Indicator, arrow.image);
    }

    [Fact]
    public void IndicatorIsNotDrawnForACivilianOrWhilePaused()
    {
        player.transform.position = new Vector3(0, 2, 0);
        // Guard on +X and civilian on −X; the single draw lands right of x = 400, so it is the
        // guard's.
        Standing("Guard", new Vector3(40, 0, 10), n => { });
        Standing("Civilian", new Vector3(-40, 0, 10), n => n.GetComponent<EnemyScript>().isCivilian = true);

        Engine.RunFrame(1f / 30);
        Assert.True(Assert.Single(GUI.drawn).position.x > 400);
        Methods.isPausedVar = true;
        Engine.RunFrame(1f / 30);
        // Nothing is drawn while paused, even though the guard is still off screen.
        Assert.Empty(GUI.drawn);
    }

    [Fact]
    public void SpilledBloodLiesFlatUnderTheGrandparentAndGrows()
    {
        GameObject enemies = new GameObject("Enemies");
        bloodSpillScript blood = Program.AddSoldier(new Vector3(5, 0, 5), enemies.transform).GetComponentInChildren<bloodSpillScript>();
        Engine.RunFrame(1f / 30);
        // Before any spill, the decal has zero scale.
        Assert.Equal(0, Vector3.Distance(blood.bloodSpill.transform.localScale, Vector3.zero));

        GameObject spot = new GameObject("Spot");
        spot.transform.position = new Vector3(3, 1, 7);
        blood.spillBlood(spot.transform);
        Transform decal = blood.bloodSpill.transform;
        // The decal is reparented to the soldier's grandparent, the Enemies object.
        Assert.Same(enemies.transform, decal.parent);
        Assert.Equal(0, Vector3.Distance(decal.position, spot.transform.position), 4);
        // A forward with y of −1 points straight down, so the decal lies flat at the spot.
        Assert.Equal(-1, decal.forward.y, 4);
        Assert.Equal(0.02f, blood.bloodSpill.GetComponent<tk2dSprite>().scale.x);
        Run(1);
        // After one second the decal is partway between zero and its final size.
        Assert.InRange(decal.localScale.x, 0.01f, 0.3f);
        Run(5.1f);
        foreach (float axis in new[] { decal.localScale.x, decal.localScale.y, decal.localScale.z })
            Assert.InRange(axis, 0.4f, 0.8f);
    }

    [Fact]
    public void BombKillsAnEnemyThatEntersAndPlaysItsSound()
    {
        GameObject soldier = Program.AddSoldier(new Vector3(5, 0, 5), null);
        GameObject bomb = Program.AddBomb(new Vector3(5, 0, 5));
        // One frame is enough for the soldier to be counted in g_enemyUnitsRemaining.
        Engine.RunFrame(1f / 30);
        Assert.Equal(1, LMC.g_enemyUnitsRemaining);

        // SendMessage calls OnTriggerEnter directly, so no physics step is involved.
        bomb.SendMessage("OnTriggerEnter", soldier.GetComponent<Collider>());
        Assert.True(bomb.GetComponent<AudioSource>().isPlaying);
        Assert.False(soldier.GetComponent<EnemyScript>().IsAlive);
        Assert.Equal(0, LMC.g_enemyUnitsRemaining);
    }

    [Fact]
    public void BombOnlySoundsForAColliderNotTaggedEnemy()
    {
        GameObject soldier = Program.AddSoldier(new Vector3(5, 0, 5), null);
        soldier.tag = "Untagged";
        GameObject bomb = Program.AddBomb(new Vector3(5, 0, 5));

        bomb.SendMessage("OnTriggerEnter", soldier.GetComponent<Collider>());
        Assert.True(bomb.GetComponent<AudioSource>().isPlaying);
        // The sound still plays, but an untagged collider takes no damage.
        Assert.Equal(100, soldier.GetComponent<EnemyScript>().currentHealth);
    }

    [Fact]
    public void AngleDiffIsMeasuredAcrossTheWrap()
    {
        // The result is the smaller unsigned gap, the same in both orders: 2, not 358.
        Assert.Equal(2, Constants.AngleDiff(359, 1), 3);
        Assert.Equal(2, Constants.AngleDiff(1, 359), 3);
        Assert.Equal(40, Constants.AngleDiff(10, 50), 3);
    }
}
