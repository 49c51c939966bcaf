using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The scene that play builds, with its own PlayerPrefs file and a fixed seed, driven as a player
/// drives it. Disposing it fails the test if a script threw.
/// </summary>
public sealed class Game : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;
    readonly string ownPrefs;

    /// <summary>A new PlayerPrefs file of its own, unless prefs names one to start from.</summary>
    public Game(string prefs = null)
    {
        PlayerPrefs.file = prefs ?? (ownPrefs = NewFile());
        Console.SetOut(output);
        Scene.Load(7);
    }

    public static string NewFile() => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
    public string Output => output.ToString();
    public static Uimanager Ui => Uimanager.instance;
    public static EnamyShoot[] Archers => UnityEngine.Object.FindObjectsOfType<EnamyShoot>();
    public void Wait(float seconds) => Engine.Run(seconds);

    /// <summary>Play, then close the first-run tutorial.</summary>
    public void Play()
    {
        Ui.OnPlay();
        Wait(0.4f);
        Ui.OpPlayOnHowPlay();
    }

    /// <summary>Press at one screen pixel, drag to the other, release there.</summary>
    public void Drag(float x1, float y1, float x2, float y2)
    {
        Engine.Mouse(x1, y1, true);
        Engine.Step();
        Engine.Mouse(x2, y2);
        Engine.Step();
        Engine.Mouse(x2, y2, false);
        Engine.Step();
    }

    /// <summary>One of the player's arrows, flying left into the part from just beside it.</summary>
    public void Hit(GameObject part, bool dieAll = false)
    {
        GameObject arrow = UnityEngine.Object.Instantiate(Controil.instance.arrchypreabfab, part.transform.position + new Vector3(0.55f, 0, 0), Quaternion.LookRotation(-Vector3.right));
        arrow.GetComponent<Rigidbody2D>().velocity = new Vector2(-5, 0);
        arrow.GetComponent<Arrow>().inshot = true;
        arrow.transform.GetChild(0).GetComponent<AchyCollision>().dieAll = dieAll;
        Engine.Step();
        Engine.Step();
    }

    /// <summary>Runs frames until an archer that is alive (and fits) is on screen.</summary>
    public EnamyShoot WaitForArcher(Func<EnamyShoot, bool> fits = null)
    {
        for (int i = 0; i < 5000; i++, Engine.Step())
        {
            EnamyShoot archer = Archers.FirstOrDefault(a => !a.isdie && (fits == null || fits(a)));
            if (archer) return archer;
        }
        throw new Exception("no archer came");
    }

    /// <summary>A runner, sent as ManagerEnamy sends one.</summary>
    public static Enmayrun SendRunner()
    {
        GameObject runner = UnityEngine.Object.Instantiate(ManagerEnamy.instance.enamyMove, ManagerEnamy.instance.enamyMovePosition.position, Quaternion.identity);
        runner.transform.eulerAngles = new Vector3(0, -20, 0);
        return runner.GetComponent<Enmayrun>();
    }

    public int Count(string text) => Output.Split('\n').Count(l => l.Trim() == text);

    public static GameObject Part(Component root, string name) => root.transform.Cast<Transform>().First(t => t.name == name).gameObject;

    public void Dispose()
    {
        Console.SetOut(console);
        if (ownPrefs != null) File.Delete(ownPrefs);
        Assert.Empty(Engine.errors);
    }
}
