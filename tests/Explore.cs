using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class Explore
{
    readonly ITestOutputHelper log;
    public Explore(ITestOutputHelper log) { this.log = log; }

    void State(string what) {
        log.WriteLine($"-- {what} t={Time.time:0.00} score {Game.Ui.score} onscreen {ManagerEnamy.instance.enamyOnSceen.Count} free {ManagerEnamy.instance.tranformEnamy.Count}");
        foreach (var a in Game.Archers) log.WriteLine($"  archer {a.transform.position} cd {a.checkdie} die {a.isdie} item {a.haveitem} parts {string.Join(",", a.AllBody.Select(b => b ? b.name + (Vector2)b.transform.position : "x"))} groud {(a.groud ? ((Vector2)a.groud.transform.position).ToString() : "gone")}");
        foreach (var r in UnityEngine.Object.FindObjectsOfType<Enmayrun>()) log.WriteLine($"  runner {r.transform.position} cd {r.checkdie}");
        foreach (var p in UnityEngine.Object.FindObjectsOfType<FlyflowSin>()) log.WriteLine($"  pickup {p.tag} {p.transform.position}");
        if (Controil.instance) log.WriteLine($"  player {Controil.instance.checkDie} {Controil.instance.isdie}");
    }

    [Fact]
    public void Runner()
    {
        using Game g = new Game();
        g.Play();
        int spawns = 0;
        while (UnityEngine.Object.FindObjectsOfType<Enmayrun>().Length == 0 && Time.time < 100)
        {
            foreach (var a in Game.Archers.Where(a => !a.isdie)) { g.Hit(Game.Part(a, "H")); spawns++; }
            g.Wait(0.1f);
        }
        State("runner came after kills " + spawns);
        for (int i = 0; i < 20; i++) { g.Wait(0.5f); State("run"); log.WriteLine($"hp {Game.Ui.sliderHp.value} {Game.Ui.imgSlider.color} lose {Game.Ui.PaneLost.activeSelf} kills '{Game.Ui.txtDelayScore.text}' best '{Game.Ui.txtMaxScore.text}' btn {Game.Ui.btnPlay.activeSelf} scoreshown {Game.Ui.txtScore.gameObject.activeSelf}"); }
        g.Wait(5f);
        log.WriteLine($"hp {Game.Ui.sliderHp.value} {Game.Ui.imgSlider.color} lose {Game.Ui.PaneLost.activeSelf} kills '{Game.Ui.txtDelayScore.text}' best '{Game.Ui.txtMaxScore.text}' btn {Game.Ui.btnPlay.activeSelf}");
        Game.Ui.Replay();
        g.Wait(0.1f); State("replay");
        log.WriteLine($"hp {Game.Ui.sliderHp.value} {Game.Ui.imgSlider.color} lose {Game.Ui.PaneLost.activeSelf} btn {Game.Ui.btnPlay.activeSelf} isPlay {Game.Ui.isPlay} destroid {GameObject.FindGameObjectsWithTag("destroid").Length}");
        g.Wait(3f); State("replay+3");
        log.WriteLine($"hp {Game.Ui.sliderHp.value} {Game.Ui.imgSlider.color} isPlay {Game.Ui.isPlay} arrow {Controil.instance.arrchy.transform.position}");
        g.Drag(800, 500, 600, 400); g.Wait(0.5f);
        log.WriteLine(string.Join("\n", g.Output.Split('\n').Where(l => !l.Contains("Archy"))));
    }

    [Fact]
    public void Flow()
    {
        using Game g = new Game();
        g.Play();
        g.Wait(9.5f); State("9.9");
        g.Wait(0.6f); State("10.5");
        g.Wait(2f); State("12.5");
        g.Wait(3f); State("15.5");
        var a = Game.Archers[0];
        g.Hit(Game.Part(a, "Body")); State("hit1");
        g.Hit(Game.Part(a, "Body")); State("hit2");
        g.Wait(1.1f); State("+1.1");
        g.Wait(2.2f); State("+3.3");
        g.Wait(4f); State("+7.3");
        g.Wait(5f); State("+12.3");
        log.WriteLine(g.Output);
    }
}
