// Test helpers: a fresh game in each test, host/ commands with their output, and the way into a
// battle or a room of a given kind.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
    /// <summary>
    /// The game and the engine keep their state in statics: every static field of both goes back
    /// to its first value, Random is seeded, and scene 0 is loaded afresh.
    /// </summary>
    public static void Fresh(int seed = 1)
    {
        foreach (Assembly assembly in new[] { typeof(GameStarter).Assembly, typeof(Engine).Assembly })
        {
            foreach (Type type in assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!field.IsLiteral && !field.IsInitOnly)
                    {
                        field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                    }
                }
                if (type.TypeInitializer != null)
                {
                    // Reflection no longer re-runs a static constructor; a call from IL does.
                    var init = new DynamicMethod("init", null, Type.EmptyTypes, typeof(Game).Module, true);
                    ILGenerator il = init.GetILGenerator();
                    il.Emit(OpCodes.Call, type.TypeInitializer);
                    il.Emit(OpCodes.Ret);
                    init.Invoke(null, null);
                }
            }
        }
        UnityEngine.Random.InitState(seed);
        Host.Start();
    }

    /// <summary>
    /// Runs host/ commands and returns what they printed; a script exception fails the test.
    /// </summary>
    public static string Play(params string[] commands)
    {
        TextWriter console = System.Console.Out;
        var output = new StringWriter();
        System.Console.SetOut(output);
        try
        {
            foreach (string command in commands)
            {
                Host.Run(command);
            }
        }
        finally
        {
            System.Console.SetOut(console);
        }
        Assert.DoesNotContain("Exception:", output.ToString());
        return output.ToString();
    }

    /// <summary>
    /// From the title through the hub into the cave, on its generated map.
    /// </summary>
    public static void EnterCave(int seed = 1)
    {
        Fresh(seed);
        Play("click ConfirmButton", "trigger enter Player cave", "key F", "click ConfirmButton", "frames 2");
    }

    /// <summary>
    /// Enters Room1_1 made a room of the given type.
    /// </summary>
    public static void EnterRoom(string type)
    {
        BattleHandler.GetLv1Room("Room1_1").SetRoomType(type);
        Play("click Room1_1", "frames 2");
    }

    /// <summary>
    /// A battle in Room1_1 against the named monster, the room typed to match it.
    /// </summary>
    public static void Battle(string monster, int seed = 1)
    {
        EnterCave(seed);
        BattleHandler.normalMonsters = new[] { monster };
        BattleHandler.advancedMonsters = new[] { monster };
        BattleHandler.bossMonsters = new[] { monster };
        EnterRoom(monster == "OOCMagicBook" ? "Boss" : new[] { "NorthWellShield", "AmberShadowServer", "ShadowStoneEngraver" }.Contains(monster) ? "AdvancedBattle" : "NormalBattle");
    }

    public static GameObject Find(string name) => GameObject.Find(name);

    public static string Text(string name) => Find(name).GetComponent<TMPro.TextMeshProUGUI>().text;

    /// <summary>
    /// The canvas that SwapCanvas put in front.
    /// </summary>
    public static string Front() => new[] { "MapLevel1", "BattleRoom", "SpringRoom", "SpecialRoom" }
        .Single(name => Find(name).GetComponent<Canvas>().sortingOrder == 1);

    /// <summary>
    /// A seed with which the next draws of Random pass check; used to pick a branch that turns on chance.
    /// </summary>
    public static void SeedFor(Func<bool> check)
    {
        int seed = Enumerable.Range(0, 10000).First(s => { UnityEngine.Random.InitState(s); return check(); });
        UnityEngine.Random.InitState(seed);
    }
}
