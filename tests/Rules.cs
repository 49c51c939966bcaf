/*
 * Tests that drive a Game harness through play, mouse input, frame steps, waits and arrow hits,
 * then check the state the game exposes through Game.Ui, Controil.instance, ManagerEnamy.instance
 * and the enemies themselves. Each test builds its own Game in a using block so that it is
 * disposed at the end. Checks cover shot speed and string limits, spawn timing, hit results by
 * body part, the kills counter, saving the best score and when full-screen ads appear.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules and branches that the game rests on.</summary>
public class Rules
{
    [Fact]
    public void TheShotSpeedIsHeldToOneToElevenAndTheStringToFourTenths()
    {
        using Game g = new Game();
        g.Play();
        // A drag of only five pixels must still give the lowest speed of 1.
        g.Drag(800, 500, 795, 500);
        Assert.Equal(1, Controil.instance.speed);
        g.Wait(0.2f);
        // Pressing far to the lower right and then dragging to the opposite corner pulls as far as
        // the input allows, so the string's z stops at -0.4 and the release gives the top speed of
        // 11.
        Engine.Mouse(1500, 900, true);
        Engine.Step();
        Engine.Mouse(100, 100);
        Engine.Step();
        Assert.Equal(-0.4f, Controil.instance.ob.localPosition.z);
        Engine.Mouse(100, 100, false);
        Engine.Step();
        Assert.Equal(11, Controil.instance.speed);
    }

    [Fact]
    public void SpawnsComeAtLeastASecondApartAndAtMostFiveAtOnce()
    {
        using Game g = new Game();
        g.Play();
        Game.Ui.score = 40;
        g.WaitForArcher();
        g.Wait(0.5f);
        // Once the first archer is up, one more appears each second, so after n seconds there are
        // n archers, for n from 2 to 5.
        for (int n = 2; n <= 5; n++)
        {
            g.Wait(1);
            Assert.Equal(n, Game.Archers.Length);
        }
        // Three more seconds add none, because the count is held at five.
        g.Wait(3);
        Assert.Equal(5, Game.Archers.Length);
        Assert.Single(ManagerEnamy.instance.tranformEnamy);
    }

    [Fact]
    public void TheHeadKillsAtOnceAndTheFeetAreOnlyKnockedLoose()
    {
        using Game g = new Game();
        g.Play();
        EnamyShoot first = g.WaitForArcher();
        GameObject feet = Game.Part(first, "CH");
        g.Hit(feet);
        Assert.Equal(1, first.checkdie);
        Assert.False(first.isdie);
        Assert.False(feet.GetComponent<BoxCollider2D>().enabled);
        Assert.True(feet.GetComponent<Rigidbody2D>());
        // The feet part's single child has its first grandchild turned off after the hit.
        Assert.False(feet.transform.Cast<Transform>().Single().GetChild(0).GetChild(0).gameObject.activeSelf);
        // The filter makes sure the head shot lands on a different archer from the one already hit
        // in the feet.
        EnamyShoot second = g.WaitForArcher(a => a != first);
        g.Hit(Game.Part(second, "H"));
        Assert.Equal(1, second.checkdie);
        Assert.True(second.isdie);
        Assert.Equal(1, Game.Ui.score);
    }

    [Fact]
    public void AFourthHitStartsTheClearingAtOnce()
    {
        using Game g = new Game();
        g.Play();
        EnamyShoot archer = g.WaitForArcher();
        // After these three hits the archer's cung is not yet in AllBody.
        foreach (string part in new[] { "Body", "Body", "H" }) g.Hit(Game.Part(archer, part));
        Assert.DoesNotContain(archer.cung, archer.AllBody);
        // The fourth hit takes checkdie to 4 and puts cung into AllBody.
        g.Hit(Game.Part(archer, "Body"));
        Assert.Equal(4, archer.checkdie);
        Assert.Contains(archer.cung, archer.AllBody);
        Assert.Equal(1, Game.Ui.score);
    }

    [Fact]
    public void ADieAllArrowAddsSixOnARunnerAndKillsAnArcherAtOnce()
    {
        using Game g = new Game();
        g.Play();
        Enmayrun runner = Game.SendRunner();
        g.Wait(1);
        // The true argument fires the die-all arrow the test name refers to, and one such hit sets
        // the runner's checkdie to 6.
        g.Hit(Game.Part(runner, "Body"), true);
        Assert.Equal(6, runner.checkdie);
        EnamyShoot archer = g.WaitForArcher();
        g.Hit(Game.Part(archer, "Body"), true);
        Assert.True(archer.isdie);
        Assert.Equal(2, archer.checkdie);
        // A score of 2 counts the runner and the archer.
        Assert.Equal(2, Game.Ui.score);
    }

    /// <summary>The texts the kills counter shows, in order, on a loss at that score.</summary>
    static List<string> Counted(int score)
    {
        using Game g = new Game();
        Game.Ui.score = score;
        Game.Ui.OnLost();
        List<string> shown = new List<string>();
        // Steps up to 250 frames and keeps each non-empty text only when it differs from the last
        // one kept.
        for (int i = 0; i < 250; i++, Engine.Step())
            if (Game.Ui.txtDelayScore.text != "" && shown.LastOrDefault() != Game.Ui.txtDelayScore.text) shown.Add(Game.Ui.txtDelayScore.text);
        return shown;
    }

    [Fact]
    public void KillsCountUpOneByOneUnderFifteenElseInFifteenStepsThenExactly()
    {
        Assert.Equal(Enumerable.Range(1, 14).Select(i => i + " kills"), Counted(14));
        // For 37 the step is 37 / 15 = 2 in integer division, so the counter shows 2, 4 … 28 over
        // 14 steps and then the exact 37.
        Assert.Equal(Enumerable.Range(1, 14).Select(i => 2 * i + " kills").Append("37 kills"), Counted(37));
    }

    [Fact]
    public void ANewBestIsSavedAndALowerScoreIsNot()
    {
        string prefs = Game.NewFile();
        // Seeds the prefs file with a best score of 5.
        File.WriteAllLines(prefs, new[] { "scoreMax=5", "Sound=1", "Howplay=1" });
        using (Game g = new Game(prefs))
        {
            Game.Ui.score = 3;
            Game.Ui.OnLost();
            g.Wait(3);
            Assert.Equal("5 is your Best Score!", Game.Ui.txtMaxScore.text);
            Assert.Equal(0, g.Count("sound: newBest"));
            Assert.False(Game.Ui.GetComponent<Animator>().GetBool("newBest"));
            Game.Ui.score = 9;
            Game.Ui.OnLost();
            g.Wait(3);
            Assert.Equal("9 is your New Best!", Game.Ui.txtMaxScore.text);
            Assert.Equal(1, g.Count("sound: newBest"));
            Assert.True(Game.Ui.GetComponent<Animator>().GetBool("newBest"));
        }
        // After the game is disposed, the file holds the new best of 9.
        Assert.Contains("scoreMax=9", File.ReadAllLines(prefs));
        File.Delete(prefs);
    }

    [Fact]
    public void AnAdShowsOnEverySecondLossFromTenKillsAndAfterARandomOneToFourLosses()
    {
        using Game g = new Game();
        // Picks the first seed whose first Next(1, 5) call returns 4, so the random draw is fixed.
        int seed = Enumerable.Range(0, 100).First(s => new System.Random(s).Next(1, 5) == 4);
        Game.Ui.rnd = new System.Random(seed);
        List<int> ads = new List<int>();
        foreach (int score in new[] { 0, 10, 10, 9, 0 })
        {
            int before = g.Count("ad: full-screen ad");
            Game.Ui.score = score;
            Game.Ui.OnLost();
            g.Wait(2.1f);
            // Records how many ads each loss produced, taken as the rise in the logged ad count.
            ads.Add(g.Count("ad: full-screen ad") - before);
        }
        Assert.Equal(new[] { 1, 1, 0, 0, 1 }, ads);
    }
}
