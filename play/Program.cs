using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host: loads the scene, then runs it from commands on standard input, one a line, in frames
/// of 0.02 s. An optional argument seeds Random.
/// </summary>
public static class Program
{
    const string Usage = "commands: down X Y | move X Y | up X Y (mouse at screen pixel X Y of 1600 x 1000, 0 0 bottom left) | wait S | click play|sound|howplay|replay | state";

    public static void Main(string[] args)
    {
        Scene.Load(args.Length > 0 ? int.Parse(args[0]) : (int?)null);
        Console.WriteLine(Usage);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (!Run(words)) Console.WriteLine(Usage);
        }
    }

    static bool Run(string[] words)
    {
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
        bool mouse = numbers.Length == 2 && !numbers.Any(float.IsNaN);
        switch (words[0])
        {
            case "down" when mouse: Engine.Mouse(numbers[0], numbers[1], true); Engine.Step(); return true;
            case "move" when mouse: Engine.Mouse(numbers[0], numbers[1]); Engine.Step(); return true;
            case "up" when mouse: Engine.Mouse(numbers[0], numbers[1], false); Engine.Step(); return true;
            case "wait" when numbers.Length == 1 && numbers[0] >= 0: Engine.Run(numbers[0]); return true;
            case "state" when words.Length == 1: State(); return true;
            case "click" when words.Length == 2:
                Uimanager ui = Uimanager.instance;
                switch (words[1])
                {
                    case "play": ui.OnPlay(); return true;
                    case "sound": ui.SetSound(); return true;
                    case "howplay": Click(ui.GetComponent<Animator>().GetBool("hpl"), ui.OpPlayOnHowPlay); return true;
                    case "replay": Click(ui.btnPlay.activeInHierarchy, ui.Replay); return true;
                }
                return false;
        }
        return false;
    }

    /// <summary>A button is clicked only while it is on screen.</summary>
    static void Click(bool shown, Action click)
    {
        if (shown) click();
        else Console.WriteLine("that button is not on screen");
    }

    static string OnOff(bool on) => on ? "on" : "off";

    /// <summary>What the screen shows.</summary>
    static void State()
    {
        Uimanager ui = Uimanager.instance;
        Animator animator = ui.GetComponent<Animator>();
        Console.WriteLine($"score {ui.txtScore.text} ({(ui.txtScore.gameObject.activeInHierarchy ? "shown" : "hidden")}) | hp {ui.sliderHp.value} {ui.imgSlider.color} | lose panel {OnOff(ui.PaneLost.activeSelf)} | kills \"{ui.txtDelayScore.text}\" | best \"{ui.txtMaxScore.text}\" | play button {OnOff(ui.btnPlay.activeInHierarchy)} | tutorial {OnOff(animator.GetBool("hpl"))} | newBest {OnOff(animator.GetBool("newBest"))} | sound {OnOff(ui.setSound.transform.GetChild(0).gameObject.activeSelf)}");
        if (Controil.instance) Console.WriteLine($"player {(Controil.instance.isdie ? "dead" : "alive")} checkDie {Controil.instance.checkDie}");
        foreach (EnamyShoot a in UnityEngine.Object.FindObjectsOfType<EnamyShoot>())
            Console.WriteLine($"archer {(Vector2)a.transform.position} checkdie {a.checkdie} {(a.isdie ? "dead" : "alive")}{(a.haveitem ? " item" : "")}");
        foreach (Enmayrun r in UnityEngine.Object.FindObjectsOfType<Enmayrun>())
            Console.WriteLine($"runner {(Vector2)r.transform.position} checkdie {r.checkdie}");
        foreach (FlyflowSin p in UnityEngine.Object.FindObjectsOfType<FlyflowSin>())
            Console.WriteLine($"pickup {p.tag} {(Vector2)p.transform.position}");
        foreach (Arrow a in UnityEngine.Object.FindObjectsOfType<Arrow>().Where(a => a.inshot && a.GetComponent<Rigidbody2D>()))
            Console.WriteLine($"arrow {(Vector2)a.transform.position} v {a.GetComponent<Rigidbody2D>().velocity}");
        foreach (BallLauncher b in UnityEngine.Object.FindObjectsOfType<BallLauncher>().Where(b => b.inshow && b.enabled))
            Console.WriteLine($"enemy arrow {(Vector2)b.transform.position} v {b.ball.velocity}");
    }
}
