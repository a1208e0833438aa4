using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does the host's part, as Unity would: builds one scene in code the way a scene file holds it,
/// then runs frames at 30 a second and prints what the scripts do. It holds no game logic.
/// </summary>
public static class Program {

    /// <summary>
    /// An object at a world position, under parent if given. It starts inactive, so that its
    /// scripts are set as the Inspector would before the caller activates it, as a scene load does.
    /// </summary>
    public static GameObject Place(string name, Vector3 at, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.parent = parent;
        go.transform.position = at;
        return go;
    }

    public static Point AddPoint(GameObject route, Vector3 at, Point.Transition gait, Point.Anim anim, float stayTime)
    {
        Point point = Place("Point", at, route == null ? null : route.transform).AddComponent<Point>();
        point.ArrivePointAnim = gait;
        point.PlayAnimation = anim;
        point.stayTime = stayTime;
        point.gameObject.SetActive(true);
        return point;
    }

    public static PlayerScript AddPlayer(Vector3 at, float health)
    {
        GameObject go = Place("Player", at);
        go.tag = "MainCamera";
        go.AddComponent<Camera>();
        go.AddComponent<MouseLook>();
        PlayerScript player = go.AddComponent<PlayerScript>();
        player.playerCurrentHealth = health;
        go.SetActive(true);
        return player;
    }

    /// <summary>An NPC with its parts: an Animator on a child, a PointerTargetTag child above it and an indicator.</summary>
    public static PrisonerBehaviour AddNpc(string name, Vector3 at, GameObject route, Action<PrisonerBehaviour> inspector)
    {
        GameObject go = Place(name, at);
        go.AddComponent<EnemyScript>();
        go.AddComponent<NavMeshAgent>();
        go.AddComponent<CapsuleCollider>();
        Place("Model", at, go.transform).AddComponent<Animator>().gameObject.SetActive(true);
        Place(PrisonerBehaviour.PointerTargetTag, at + new Vector3(0, 2, 0), go.transform).SetActive(true);
        PrisonerBehaviour npc = go.AddComponent<PrisonerBehaviour>();
        npc.TargetGO = route;
        npc.Indicator = new Texture();
        npc.IndicatorDimension = new Vector2(32, 32);
        inspector(npc);
        go.SetActive(true);
        return npc;
    }

    /// <summary>Gives an NPC a gun: canShoot, a muzzle flash in front of it and a fire sound.</summary>
    public static void Arm(PrisonerBehaviour npc)
    {
        npc.canShoot = true;
        npc.shootDamage = 5;
        npc.MuzzleFlash = Place("MuzzleFlash", npc.transform.position + new Vector3(0, 1, 1), npc.transform);
        npc.fireSound = npc.gameObject.AddComponent<AudioSource>();
    }

    /// <summary>An enemy soldier tagged "enemy" under parent, with a blood decal on a child.</summary>
    public static GameObject AddSoldier(Vector3 at, Transform parent)
    {
        GameObject soldier = Place("Soldier", at, parent);
        soldier.tag = "enemy";
        soldier.AddComponent<EnemySoldierScript>();
        soldier.AddComponent<CapsuleCollider>();
        GameObject holder = Place("Blood", at, soldier.transform);
        bloodSpillScript blood = holder.AddComponent<bloodSpillScript>();
        blood.bloodSpill = Place("BloodDecal", at, holder.transform);
        blood.bloodSpill.AddComponent<tk2dSprite>();
        blood.bloodSpill.SetActive(true);
        holder.SetActive(true);
        soldier.SetActive(true);
        return soldier;
    }

    public static GameObject AddBomb(Vector3 at)
    {
        GameObject bomb = Place("Bomb", at);
        bomb.AddComponent<AudioSource>();
        bomb.AddComponent<bombHit>();
        bomb.SetActive(true);
        return bomb;
    }

    public static void Main()
    {
        PlayerScript player = AddPlayer(new Vector3(0, 2, -20), 100);

        GameObject patrol = new GameObject("PatrolRoute");
        AddPoint(patrol, new Vector3(0, 0, 8), Point.Transition.STAND, Point.Anim.WAVE, 1);
        AddPoint(patrol, new Vector3(8, 0, 8), Point.Transition.RUN, Point.Anim.POINT, 1);
        AddPoint(patrol, new Vector3(8, 0, 2), Point.Transition.SNEAK, Point.Anim.WARNING, 1);
        Point panicPoint = AddPoint(null, new Vector3(-12, 0, 0), Point.Transition.RUN, Point.Anim.SCARED, 60);
        PrisonerBehaviour guard = AddNpc("Guard", Vector3.zero, patrol, npc => npc.PanicPoint = panicPoint);

        GameObject walls = new GameObject("WallRoute");
        AddPoint(walls, new Vector3(20, 0, 30), Point.Transition.CAUTIOUSWALK, Point.Anim.SHRUG, 1);
        AddPoint(walls, new Vector3(30, 0, 30), Point.Transition.CLIMBING, Point.Anim.DUCK, 1);
        AddPoint(walls, new Vector3(30, 0, 20), Point.Transition.CROUCHWALK, Point.Anim.CONVERSATION, 1);
        Point shootPoint = AddPoint(null, new Vector3(20, 0, 10), Point.Transition.RUN, Point.Anim.DOTHING, 60);
        PrisonerBehaviour shooter = AddNpc("Shooter", new Vector3(20, 0, 20), walls, npc => {
            Arm(npc);
            npc.ShootPoint = shootPoint;
        });

        GameObject cell = new GameObject("CellRoute");
        AddPoint(cell, new Vector3(-20, 0, 40), Point.Transition.STAND, Point.Anim.DOTHING, 100);
        PrisonerBehaviour victim = AddNpc("Victim", new Vector3(-20, 0, 40), cell,
            npc => npc.gameObject.AddComponent<Point>().PlayAnimation = Point.Anim.STAB);
        GameObject yard = new GameObject("YardRoute");
        AddPoint(yard, new Vector3(-5, 0, 40), Point.Transition.STAND, Point.Anim.TALK, 100);
        PrisonerBehaviour prisoner = AddNpc("Prisoner", new Vector3(-5, 0, 40), yard, npc => {
            npc.GetComponent<EnemyScript>().isCivilian = true;
            npc.enemyTarget = victim.transform;
            npc.AttackAfterTime = 15;
            npc.HitEnemyTime = 1;
        });

        PrisonerBehaviour vehicle = AddNpc("Vehicle", new Vector3(12, 0, -8), null, npc => {
            npc.IsVehicleEnemy = true;
            Arm(npc);
        });

        GameObject soldier = AddSoldier(new Vector3(5, 0, 30), new GameObject("Enemies").transform);
        bloodSpillScript blood = soldier.GetComponentInChildren<bloodSpillScript>();
        GameObject bomb = AddBomb(new Vector3(5, 0, 30));

        PrisonerBehaviour[] npcs = { guard, shooter, victim, prisoner, vehicle };
        Dictionary<string, Func<float>> healths = npcs.ToDictionary(npc => npc.gameObject.name, npc => (Func<float>)(() => npc.GetComponent<EnemyScript>().currentHealth));
        healths["Player"] = () => player.playerCurrentHealth;
        healths["Soldier"] = () => soldier.GetComponent<EnemyScript>().currentHealth;
        Dictionary<string, float> seen = healths.ToDictionary(h => h.Key, h => h.Value());
        int[] states = new int[npcs.Length];
        int frame = 0;
        Action watch = () => {
            for (int i = 0; i < npcs.Length; i++)
            {
                int state = npcs[i].GetComponentInChildren<Animator>().GetInteger("State");
                if (state != states[i])
                    Say("{0}: State {1} -> {2} at {3}", npcs[i].gameObject.name, states[i], state, npcs[i].transform.position);
                states[i] = state;
            }
            foreach (KeyValuePair<string, Func<float>> health in healths)
            {
                if (health.Value() != seen[health.Key])
                    Say("{0}: health {1} -> {2}", health.Key, seen[health.Key], health.Value());
                seen[health.Key] = health.Value();
            }
            if (++frame % 90 == 0)
            {
                Say("indicator arrows drawn at: {0}", string.Join(" ", GUI.drawn.Select(d => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", d.position.x, d.position.y))));
                Say("blood decal scale {0}", blood.bloodSpill.transform.localScale);
            }
        };

        Say("Begin pressed");
        Constants.BeginPressed = true;
        RunFor(12, watch);
        Say("The player fires");
        player.GetComponent<MouseLook>().TriggerPanic();
        Say("The soldier enters the bomb's trigger; enemy units remaining: {0}", LMC.g_enemyUnitsRemaining);
        bomb.SendMessage("OnTriggerEnter", soldier.GetComponent<Collider>());
        Say("bomb sound playing: {0}; enemy units remaining: {1}", bomb.GetComponent<AudioSource>().isPlaying, LMC.g_enemyUnitsRemaining);
        blood.spillBlood(soldier.transform);
        Say("blood spilt at {0}, laid flat facing {1}, sprite scale {2}", blood.bloodSpill.transform.position,
            blood.bloodSpill.transform.forward, blood.bloodSpill.GetComponent<tk2dSprite>().scale.x);
        RunFor(18, watch);
    }

    static void RunFor(float seconds, Action watch)
    {
        for (int i = 0; i < seconds * 30; i++)
        {
            Engine.RunFrame(1f / 30);
            watch();
        }
    }

    static void Say(string format, params object[] args)
    {
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "t={0,5:F2}  ", Time.time) + string.Format(CultureInfo.InvariantCulture, format, args));
    }
}
