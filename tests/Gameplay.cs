/*
 * Drives the built scene through the Game helper, one test per player action. The tests assert on
 * object state, on PlayerPrefs file lines and on the "sound:" and "ad:" lines the scripts print to
 * the captured console. Each test owns its Game in a using block, so disposing it restores the
 * console, deletes any PlayerPrefs file it made itself and fails the test if a script threw. Timed
 * behaviour is pinned between two waits, one just short of the expected moment and one just past
 * it. Tests that pass their own prefs path reuse it across two Game instances to check what
 * persists, then delete it themselves.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One short test for each thing a player does, through the scene that play builds.</summary>
public class Gameplay
{
    /// <summary>
    /// Relies on the implicit Vector3 to Vector2 conversion, which drops z so a 3D offset can be
    /// compared with a 2D velocity.
    /// </summary>
    static Vector2 Flat(Vector3 v) => v;

    [Fact]
    public void FirstStartWritesDefaultsPlayShowsTheTutorialOnce()
    {
        string prefs = Game.NewFile();
        // A Game given a path records no file of its own and so leaves the file in place, which
        // lets the second Game below read what the first one wrote.
        using (Game g = new Game(prefs))
        {
            // A fresh file gets exactly these three lines in this order when the scene loads.
            Assert.Equal(new[] { "scoreMax=0", "Sound=1", "Howplay=0" }, File.ReadAllLines(prefs));
            Game.Ui.OnPlay();
            // Together with the 0.06 s wait below, this places the start of play between 0.26 s
            // and 0.32 s after OnPlay.
            g.Wait(0.26f);
            Assert.False(Game.Ui.isPlay);
            g.Wait(0.06f);
            Assert.True(Game.Ui.isPlay);
            Assert.True(Game.Ui.GetComponent<Animator>().GetBool("hpl"));
            Assert.Equal(0, Time.timeScale);
            Assert.Contains("Howplay=1", File.ReadAllLines(prefs));
            // The tutorial holds timeScale at 0, so fifteen real seconds bring no archers, though
            // they do come within two seconds of play once the tutorial is closed.
            g.Wait(15);
            Assert.Empty(Game.Archers);
            Game.Ui.OpPlayOnHowPlay();
            Assert.False(Game.Ui.GetComponent<Animator>().GetBool("hpl"));
            Assert.Equal(1, Time.timeScale);
        }
        using (Game g = new Game(prefs))
        {
            // Howplay=1 is already saved, so this start skips the tutorial and the game runs at
            // normal speed.
            Game.Ui.OnPlay();
            g.Wait(0.4f);
            Assert.True(Game.Ui.isPlay);
            Assert.False(Game.Ui.GetComponent<Animator>().GetBool("hpl"));
            Assert.Equal(1, Time.timeScale);
        }
        File.Delete(prefs);
    }

    [Fact]
    public void SoundOffIsSavedSilencesAndHoldsAtTheNextStart()
    {
        string prefs = Game.NewFile();
        using (Game g = new Game(prefs))
        {
            g.Play();
            Game.Ui.SetSound();
            Assert.Contains("Sound=0", File.ReadAllLines(prefs));
            // Child 0 of the sound button is hidden and child 1 is shown while the sound is off.
            Assert.False(Game.Ui.setSound.transform.GetChild(0).gameObject.activeSelf);
            Assert.True(Game.Ui.setSound.transform.GetChild(1).gameObject.activeSelf);
            Assert.False(Camera.main.GetComponent<AudioListener>().enabled);
            // A full shot still prints no "sound:" line while the listener is off.
            g.Drag(800, 500, 600, 400);
            Assert.DoesNotContain("sound:", g.Output);
        }
        using (Game g = new Game(prefs))
        {
            // The second start reads Sound=0 back from the file before any input.
            Assert.False(Camera.main.GetComponent<AudioListener>().enabled);
            Assert.True(Game.Ui.setSound.transform.GetChild(1).gameObject.activeSelf);
            Game.Ui.SetSound();
            Assert.True(Camera.main.GetComponent<AudioListener>().enabled);
            Assert.True(Game.Ui.setSound.transform.GetChild(0).gameObject.activeSelf);
        }
        File.Delete(prefs);
    }

    [Fact]
    public void DragTurnsTheBowPullsTheStringAndShootsThenReloads()
    {
        using Game g = new Game();
        g.Play();
        Controil player = Controil.instance;
        Transform first = player.arrchy.transform;
        Vector3 pose = first.localPosition, turn = first.localEulerAngles;
        Engine.Mouse(800, 500, true);
        Engine.Step();
        Engine.Mouse(600, 400);
        Engine.Step();
        // A drag of (-2, -1) units: the bow turns to atan(1/2) and the string pulls back by a 30th of it.
        Assert.Equal(26.57f, player.parent.localEulerAngles.z, 2);
        // The drag length is sqrt(5), about 2.236 units, so the string sits at about -0.0745 on
        // its local z.
        Assert.Equal(-Mathf.Sqrt(5) / 30, player.ob.localPosition.z, 4);
        Engine.Mouse(600, 400, false);
        Engine.Step();
        GameObject shot = player.Listarrchy[0];
        Assert.Null(shot.transform.parent);
        // The shot speed is four times the drag length, about 8.944.
        Assert.Equal(4 * Mathf.Sqrt(5), player.speed, 4);
        Vector2 aim = Flat(player.taget.position - player.parent.position) * player.speed;
        Vector2 velocity = shot.GetComponent<Rigidbody2D>().velocity;
        Assert.Equal(aim.x, velocity.x, 3);
        // The release frame has already applied one 0.02 s gravity step, which takes 0.1962 off
        // the aimed vertical speed.
        Assert.Equal(aim.y - 9.81f * 0.02f, velocity.y, 3);
        Assert.Equal(1, g.Count("sound: Archy 1"));
        g.Wait(0.1f);
        Vector3 facing = shot.transform.rotation * Vector3.forward;
        velocity = shot.GetComponent<Rigidbody2D>().velocity;
        // After 0.1 s the arrow's forward axis has the same slope as its velocity, checked to one
        // decimal.
        Assert.Equal(velocity.y / velocity.x, facing.y / facing.x, 1);
        Assert.NotSame(shot, player.arrchy);
        Assert.Same(player.parenachy, player.arrchy.transform.parent);
        // The reloaded arrow takes the first arrow's local pose, compared through ToString, which
        // rounds to two decimals.
        Assert.Equal(pose.ToString(), player.arrchy.transform.localPosition.ToString());
        Assert.Equal(turn.ToString(), player.arrchy.transform.localEulerAngles.ToString());
        LineRenderer line = player.cung.GetComponent<LineRenderer>();
        Assert.Equal(player.ob.position.ToString(), line.GetPosition(0).ToString());
        Assert.Equal(player.cung.transform.GetChild(0).position.ToString(), line.GetPosition(1).ToString());
        g.Drag(800, 500, 600, 400);
        // The second shot prints a second, differently numbered Archy line.
        Assert.Equal(1, g.Count("sound: Archy 2"));
    }

    [Fact]
    public void ArchersComeAfterTenSecondsOnFreePointsAndEveryTenthBringsARunner()
    {
        using Game g = new Game();
        // Ten seconds before Play bring no archer, so spawning waits for play to begin.
        g.Wait(10.2f);
        Assert.Empty(Game.Archers);
        g.Play();
        // Together with the next wait, this puts the first archer between 1.3 s and 1.5 s after
        // the tutorial closes.
        g.Wait(1.3f);
        Assert.Empty(Game.Archers);
        g.Wait(0.2f);
        Assert.Single(Game.Archers);
        g.Wait(2);
        Assert.Equal(2, Game.Archers.Length);
        Assert.Equal(2, Game.Archers.Select(a => a.transform.position.ToString()).Distinct().Count());
        // Each archer on screen holds a spawn point, so two archers leave 4 of the 6 points free.
        Assert.Equal(4, ManagerEnamy.instance.tranformEnamy.Count);
        HashSet<EnamyShoot> spawned = new HashSet<EnamyShoot>();
        // Kills nine distinct archers with head shots and checks that no runner appears along the
        // way.
        while (spawned.Count < 9)
        {
            spawned.Add(g.WaitForArcher());
            Assert.Empty(Object.FindObjectsOfType<Enmayrun>());
            g.Hit(Game.Part(g.WaitForArcher(), "H"));
        }
        g.WaitForArcher();
        // The archer after the ninth kill comes with exactly one runner.
        Assert.Single(Object.FindObjectsOfType<Enmayrun>());
    }

    [Fact]
    public void AnArcherAimsShootsAnArcAndReloads()
    {
        using Game g = new Game();
        g.Play();
        EnamyShoot archer = g.WaitForArcher();
        GameObject first = archer.archy;
        g.Wait(0.9f);
        Assert.False(archer.GetShot);
        while (!archer.GetShot) Engine.Step();
        g.Wait(0.98f);
        // The bow ends at maxStrength folded into 0 to 360 as eulerAngles reports it, so -30 is
        // compared as 330.
        Assert.Equal((archer.maxStrength % 360 + 360) % 360, archer.parent.transform.localEulerAngles.z, 1);
        Assert.Same(first, archer.archy);
        Vector3 held = first.transform.position;
        g.Wait(0.06f);
        // The arrow is released within 0.06 s after that.
        Assert.Null(first.transform.parent);
        BallLauncher launcher = first.GetComponent<BallLauncher>();
        Assert.True(launcher.inshow);
        // The arc peaks h above the launch point, so it leaves at sqrt(-2 g h) upward whatever the target's height.
        Vector2 velocity = first.GetComponent<Rigidbody2D>().velocity;
        // The horizontal speed stays constant in flight, so the x distance divided by the distance
        // per 0.02 s step gives the number of steps since release.
        float frames = System.MathF.Round((first.transform.position.x - held.x) / (velocity.x * 0.02f));
        // Adding back one step of gravity per frame recovers the launch speed. For example, with
        // gravity -9.81 and h 2 it is sqrt(39.24), about 6.26.
        Assert.Equal(Mathf.Sqrt(-2 * launcher.gravity * launcher.h), velocity.y + 9.81f * 0.02f * frames, 2);
        Assert.Equal(1, g.Count("sound: Archy 1"));
        Assert.NotSame(first, archer.archy);
        Assert.Same(archer.parent.transform, archer.archy.transform.parent);
        g.Wait(1.9f);
        // Together with the next wait, this puts the next aim between 1.9 s and 2.1 s later.
        Assert.False(archer.GetShot);
        g.Wait(0.2f);
        Assert.True(archer.GetShot);
        while (first && first.transform.position.y >= -2) Engine.Step();
        Engine.Step();
        Assert.False(first);
    }

    [Fact]
    public void TwoHitsKillAnArcherWhoFallsAndClearsInThreeStages()
    {
        using Game g = new Game();
        g.Play();
        EnamyShoot archer = g.WaitForArcher();
        // Makes this archer's death drop the kill-all item, which the check for a single "dieall"
        // object relies on.
        archer.haveitem = true;
        GameObject body = Game.Part(archer, "Body");
        g.Hit(body);
        Assert.Equal(1, archer.checkdie);
        Assert.False(archer.isdie);
        Assert.Equal(1, g.Count("sound: hit 1"));
        // The arrow stays in the body as its only child.
        Transform arrow = body.transform.Cast<Transform>().Single();
        Assert.True(arrow.GetChild(0).GetChild(0).gameObject.activeSelf);
        // A second hit on the body kills the archer, while the first only set checkdie to 1.
        g.Hit(body);
        Assert.True(archer.isdie);
        Assert.Equal("1", Game.Ui.txtScore.text);
        Assert.True(Game.Ui.txtScore.transform.GetChild(0).gameObject.activeSelf);
        Assert.False(Game.Part(archer, "H").GetComponent<Rigidbody2D>().isKinematic);
        Assert.True(Game.Part(archer, "H").GetComponent<HingeJoint2D>().enabled);
        Assert.True(archer.cung.GetComponent<Rigidbody2D>());
        Assert.Null(archer.archy.transform.parent);
        // On death the archer's spawn point is freed again and the archer leaves the on-screen
        // list.
        Assert.Contains(archer.instantiatePositon, ManagerEnamy.instance.tranformEnamy);
        Assert.DoesNotContain(archer.gameObject, ManagerEnamy.instance.enamyOnSceen);
        Assert.Single(GameObject.FindGameObjectsWithTag("dieall"));
        g.Wait(1);
        Assert.True(archer.groud.GetComponent<Rigidbody2D>());
        // At 3.1 s after death the stuck arrow is gone but the head hinge still works. At 3.3 s
        // the hinge is off, and the archer itself is removed between 11.1 s and 12.4 s.
        g.Wait(2.1f);
        Assert.False(arrow);
        Assert.True(Game.Part(archer, "H").GetComponent<HingeJoint2D>().enabled);
        g.Wait(0.2f);
        Assert.False(Game.Part(archer, "H").GetComponent<HingeJoint2D>().enabled);
        g.Wait(7.8f);
        Assert.True(archer);
        g.Wait(1.3f);
        Assert.False(archer);
    }

    [Fact]
    public void AnArrowStopsAtAWallAndGoesAfterThreeSeconds()
    {
        using Game g = new Game();
        g.Play();
        g.Hit(GameObject.FindGameObjectsWithTag("tuong")[0]);
        Assert.Equal(1, g.Count("sound: wall 1"));
        // The player's loaded arrow is parented to the bow, so the shot arrow is the only one
        // without a parent.
        Arrow arrow = Object.FindObjectsOfType<Arrow>().Single(a => a.transform.parent == null);
        Assert.False(arrow.GetComponent<Rigidbody2D>());
        // Together with the next wait, this puts the removal of the stopped arrow between 2.9 s
        // and 3.1 s.
        g.Wait(2.9f);
        Assert.True(arrow);
        g.Wait(0.2f);
        Assert.False(arrow);
    }

    [Fact]
    public void HitsOnARunnerCountOneOrTwoOnItsHeadUntilItDies()
    {
        using Game g = new Game();
        g.Play();
        Enmayrun runner = Game.SendRunner();
        // One second lets the runner come in range before it is hit.
        g.Wait(1);
        GameObject body = Game.Part(runner, "Body");
        g.Hit(body);
        Assert.Equal(1, runner.checkdie);
        Assert.Equal(1, g.Count("sound: hit 1"));
        Assert.True(body.transform.Cast<Transform>().Single().GetComponent<Arrow>());
        g.Hit(Game.Part(runner, "dead"));
        // A hit on the "dead" part adds 2, taking checkdie from 1 to 3, which kills the runner and
        // scores one.
        Assert.Equal(3, runner.checkdie);
        Assert.Equal(1, Game.Ui.score);
        Assert.Null(runner.ax.transform.parent);
        Assert.True(runner.ax.GetComponent<Rigidbody2D>());
        // Together with the next wait, this puts the runner's removal between 2 s and 2.2 s after
        // death.
        g.Wait(2);
        Assert.True(runner);
        g.Wait(0.2f);
        Assert.False(runner);
    }

    [Fact]
    public void ARunnerStopsAtThePlayerHitsForAHundredAndRunsOn()
    {
        using Game g = new Game();
        g.Play();
        Enmayrun runner = Game.SendRunner();
        float stop = Controil.instance.transform.position.x + 0.1f;
        while (runner.transform.position.x > stop) Engine.Step();
        // A single touch takes checkDie from its starting value straight to 0 and marks the player
        // dead.
        Assert.Equal(0, Controil.instance.checkDie);
        Assert.True(Controil.instance.isdie);
        Transform effect = Object.FindObjectsOfType<Transform>().First(t => t.name == "RunnerHitEffect(Clone)");
        float x = runner.transform.position.x;
        g.Wait(1.1f);
        Assert.False(effect);
        // The runner is still standing 3.9 s after the touch, with the health slider at 0 and red,
        // and it has moved left again by 4.2 s.
        g.Wait(2.8f);
        Assert.Equal(x, runner.transform.position.x);
        Assert.Equal(0, Game.Ui.sliderHp.value);
        Assert.Equal(Color.red, Game.Ui.imgSlider.color);
        g.Wait(0.3f);
        Assert.True(runner.transform.position.x < x);
    }

    [Fact]
    public void DeathShowsTheLoseScreenWithKillsAndANewBest()
    {
        using Game g = new Game();
        g.Play();
        // One head-shot kill makes the score 1, so the old best of 0 is beaten.
        g.Hit(Game.Part(g.WaitForArcher(), "H"));
        Controil player = Controil.instance;
        player.OnDie();
        float death = Time.time;
        Assert.True(player.isdie);
        Assert.Null(player.AllBody[0].transform.parent);
        Assert.False(player.AllBody[0].GetComponent<Rigidbody2D>().isKinematic);
        Assert.False(Game.Ui.txtScore.gameObject.activeSelf);
        g.Wait(1.9f);
        Assert.False(Game.Ui.PaneLost.activeSelf);
        while (!Game.Ui.PaneLost.activeSelf) Engine.Step();
        // The lose panel opens between 2 s and 2.03 s after death, and the full-screen ad shows
        // with it.
        Assert.InRange(Time.time - death, 2, 2.03f);
        Assert.Equal(1, g.Count("ad: full-screen ad"));
        // The panel first shows the old best. About 0.2 s later it shows the kill count, plays the
        // score and newBest sounds, saves the new best and brings back the play button.
        Assert.Equal("0 is your Best Score!", Game.Ui.txtMaxScore.text);
        Assert.False(Game.Ui.btnPlay.activeSelf);
        g.Wait(0.2f);
        Assert.Equal("1 kills", Game.Ui.txtDelayScore.text);
        Assert.Equal(1, g.Count("sound: score 1"));
        Assert.Equal(1, g.Count("sound: newBest"));
        Assert.Equal("1 is your New Best!", Game.Ui.txtMaxScore.text);
        Assert.Equal(1, PlayerPrefs.GetInt("scoreMax"));
        Assert.True(Game.Ui.btnPlay.activeSelf);
    }

    [Fact]
    public void ReplayRebuildsThePlayerClearsTheFieldAndSpawnsAgain()
    {
        using Game g = new Game();
        g.Play();
        g.Hit(Game.Part(g.WaitForArcher(), "H"));
        g.WaitForArcher();
        Controil old = Controil.instance;
        Vector3 place = old.transform.position;
        old.OnDie();
        // Three seconds covers the two seconds before the lose panel opens.
        g.Wait(3);
        Game.Ui.Replay();
        Assert.Equal(1, g.Count("ad: banner hidden"));
        Assert.False(Game.Ui.PaneLost.activeSelf);
        Assert.False(Game.Ui.btnPlay.activeSelf);
        Assert.Equal("0", Game.Ui.txtScore.text);
        Assert.False(Game.Ui.isPlay);
        Engine.Step();
        // The old player is gone only after one more frame, since Destroy takes effect at the end
        // of the frame.
        Assert.False(old);
        Assert.Empty(Game.Archers);
        // The field is cleared, so all six spawn points are free again.
        Assert.Equal(6, ManagerEnamy.instance.tranformEnamy.Count);
        Assert.False(Controil.instance.isdie);
        Assert.Equal(place.ToString(), Controil.instance.transform.position.ToString());
        g.Wait(1);
        Assert.True(Game.Ui.isPlay);
        Assert.Equal(Color.green, Game.Ui.imgSlider.color);
        g.WaitForArcher();
        g.Drag(800, 500, 600, 400);
        // The rebuilt player can shoot once archers return.
        Assert.Equal(1, g.Count("sound: Archy 1"));
    }

    [Fact]
    public void TheKillAllItemDriftsWrapsAndKillsEveryArcherWhenShot()
    {
        using Game g = new Game();
        g.Play();
        EnamyShoot carrier = g.WaitForArcher();
        carrier.haveitem = true;
        // Six seconds let more archers spawn, so at least two are alive when the item is shot.
        g.Wait(6);
        g.Hit(Game.Part(carrier, "H"));
        FlyflowSin item = GameObject.FindGameObjectsWithTag("dieall").Single().GetComponent<FlyflowSin>();
        Assert.Equal(carrier.transform.position.x, item.transform.position.x, 1);
        float x = item.transform.position.x;
        g.Wait(1);
        // The item drifts left about 1.5 units per second.
        Assert.Equal(x - 1.5f, item.transform.position.x, 1);
        // The drift is leftward, so reaching x 20 or more can only come from wrapping to the right
        // side, and the loop stops on the first frame that does.
        for (int i = 0; i < 500 && item.transform.position.x < 20; i++) Engine.Step();
        Assert.InRange(item.transform.position.x, 20, 25.1f);
        EnamyShoot[] alive = Game.Archers.Where(a => !a.isdie).ToArray();
        Assert.True(alive.Length >= 2);
        GameObject broken = item.transform.GetChild(2).gameObject;
        g.Hit(item.gameObject);
        // Allows 0.1 s plus 0.1 s per archer, for example 0.4 s for three.
        g.Wait(0.1f + 0.1f * alive.Length);
        Assert.False(item);
        Assert.True(broken.activeSelf);
        Assert.All(alive, a => Assert.True(a.isdie));
        Assert.Equal(alive.Length, g.Count("sound: killAll"));
        // Each kill plays one killAll sound and leaves one Paticcalldieall effect, and all of
        // these effects are gone within 3 s.
        Assert.Equal(alive.Length, Object.FindObjectsOfType<Paticcalldieall>().Length);
        g.Wait(3);
        Assert.Empty(Object.FindObjectsOfType<Paticcalldieall>());
    }

    [Fact]
    public void TheHpPickupComesBackAfterASurvivedTouchAndHidesWhenShot()
    {
        using Game g = new Game();
        GameObject hp = Manageritem.instance.itemHp;
        Assert.False(hp.activeSelf);
        g.Play();
        Game.SendRunner();
        while (!hp.activeSelf) Engine.Step();
        // The pickup appears at the moment the player's checkDie reads 100, at the FlyflowSin
        // point ptvate.
        Assert.Equal(100, Controil.instance.checkDie);
        Assert.Equal(hp.GetComponent<FlyflowSin>().ptvate.ToString(), hp.transform.position.ToString());
        g.Wait(0.1f);
        // 0.1 s after the pickup appears the player is marked dead.
        Assert.True(Controil.instance.isdie);
        g.Hit(hp);
        Assert.False(hp.activeSelf);
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "HpEffect(Clone)");
    }

    [Fact]
    public void AHandThatLeavesTheBodyCollidesAndAPlayerPartFallsFromRest()
    {
        using Game g = new Game();
        g.Play();
        EnamyShoot archer = g.WaitForArcher();
        Collider2D hand = Game.Part(archer, "Hand").GetComponent<Collider2D>();
        g.Hit(Game.Part(archer, "Body"));
        g.Hit(Game.Part(archer, "Body"));
        Assert.True(hand.isTrigger);
        g.Wait(0.2f);
        // The hand stops being a trigger within 0.2 s after the archer dies.
        Assert.False(hand.isTrigger);
        // A bare object at the origin with only a Player component, so Shot alone makes it fall.
        Player part = new GameObject("Part").AddComponent<Player>();
        part.Shot();
        g.Wait(1);
        // Free fall from rest for 1 s gives -g/2, about -4.9, checked to the nearest whole unit.
        Assert.Equal(-9.81f / 2, part.transform.position.y, 0);
    }
}
