using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built in code: the objects and prefabs that the scripts read, wired as the
/// scripts expect, with blank placeholders for the art. The player stands on the left, the enemy
/// spawn points on the right, all on screen (x -8..8, y -5..5) and within an arrow's reach.
/// </summary>
public static class Scene
{
    public static void Load(int? seed = null)
    {
        Engine.Load(Build);
        if (seed.HasValue)
        {
            Random.InitState(seed.Value);
            Uimanager.instance.rnd = new System.Random(seed.Value);
        }
        Engine.Step();
    }

    static void Build()
    {
        GameObject camera = Make("Main Camera", null, 0, 0);
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioListener>();

        Make("Wall", null, -4, -2.8f, "tuong").AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 1.6f);
        Make("Ground", null, 2, -4.6f, "tuong").AddComponent<BoxCollider2D>().size = new Vector2(24, 0.6f);

        Uimanager ui = Make("UI", null, 0, 0).AddComponent<Uimanager>();
        ui.gameObject.AddComponent<Animator>();
        ui.txtScore = Make("TxtScore", ui.transform, 0, 4).AddComponent<Text>();
        ui.txtScore.text = "0";
        Make("Popup1", ui.txtScore.transform, 0, 0).SetActive(false);
        Make("Popup2", ui.txtScore.transform, 0, 0).SetActive(false);
        ui.PaneLost = Make("PaneLost", ui.transform, 0, 0);
        ui.PaneLost.SetActive(false);
        ui.txtDelayScore = Make("TxtDelayScore", ui.PaneLost.transform, 0, 1).AddComponent<Text>();
        Make("Counting", ui.txtDelayScore.transform, 0, 0).SetActive(false);
        ui.txtMaxScore = Make("TxtMaxScore", ui.PaneLost.transform, 0, 0).AddComponent<Text>();
        ui.btnPlay = Make("BtnPlay", ui.PaneLost.transform, 0, -1);
        ui.btnPlay.SetActive(false);
        ui.sliderHp = Make("SliderHp", ui.transform, -5, 4).AddComponent<Slider>();
        ui.sliderHp.maxValue = 100;
        ui.sliderHp.value = 100;
        ui.imgSlider = Make("Fill", ui.sliderHp.transform, 0, 0).AddComponent<Image>();
        ui.imgSlider.color = Color.green;
        ui.setSound = Make("SetSound", ui.transform, 7, 4);
        Make("On", ui.setSound.transform, 0, 0);
        Make("Off", ui.setSound.transform, 0, 0);
        ui.positionplayer = Make("PositionPlayer", null, -6.5f, -1.5f).transform;
        ui.makeplayer = Player();

        SoundManager sound = Make("SoundManager", null, 0, 0).AddComponent<SoundManager>();
        foreach (string pool in new[] { "Archy", "wall", "hit", "score" })
        {
            Transform holder = Make(pool, sound.transform, 0, 0).transform;
            for (int i = 1; i <= 2; i++) Make(pool + " " + i, holder, 0, 0).AddComponent<AudioSource>();
        }
        sound.HP = Make("HP", sound.transform, 0, 0).AddComponent<AudioSource>();
        sound.killAll = Make("killAll", sound.transform, 0, 0).AddComponent<AudioSource>();
        sound.newBest = Make("newBest", sound.transform, 0, 0).AddComponent<AudioSource>();

        Make("AdmodADS", null, 0, 0).AddComponent<AdmodADS>();

        Manageritem items = Make("Manageritem", null, 0, 0).AddComponent<Manageritem>();
        items.itemKillAll = Prefab("ItemKillAll", "dieall");
        FlyflowSin killAll = items.itemKillAll.AddComponent<FlyflowSin>();
        killAll.MoveSpeed = -1.5f;
        killAll.frequency = 3;
        Box(items.itemKillAll, 0.5f, 0.5f, true);
        Make("Icon", items.itemKillAll.transform, 0, 0);
        Make("Glow", items.itemKillAll.transform, 0, 0);
        Make("Break", items.itemKillAll.transform, 0, 0).SetActive(false);
        items.itemHp = Make("ItemHp", null, 5, 3.5f, "hp");
        FlyflowSin hp = items.itemHp.AddComponent<FlyflowSin>();
        hp.MoveSpeed = -1;
        hp.frequency = 3;
        hp.hpPaticcal = Prefab("HpEffect", "destroid");
        Box(items.itemHp, 0.5f, 0.5f, true);
        items.paticcalDieAll = Prefab("KillAllEffect", "destroid");
        items.paticcalDieAll.AddComponent<Paticcalldieall>();

        ManagerEnamy enemies = Make("ManagerEnamy", null, 0, 0).AddComponent<ManagerEnamy>();
        float[] points = { -0.5f, 0.5f, 0.5f, -0.5f, 0.5f, 2, 2, 1.5f, 2.5f, -1.2f, 3.5f, 0.5f };
        for (int i = 0; i < points.Length; i += 2) Make("Point" + (i / 2 + 1), enemies.transform, points[i], points[i + 1]);
        enemies.enamy = Archer();
        enemies.enamyMove = Runner();
        enemies.enamyMovePosition = Make("RunnerStart", null, 9, -2.3f).transform;

        Object.Instantiate(ui.makeplayer, ui.positionplayer.position, Quaternion.identity);
    }

    /// <summary>The player: body parts, the bow on its pivot, the string and the arrow in hand.</summary>
    static GameObject Player()
    {
        GameObject root = Prefab("Player", "Untagged");
        Controil player = root.AddComponent<Controil>();
        // Two touches: a runner's first touch is survived, so the hp pickup can come back.
        player.checkDie = 200;
        player.AllBody = new List<GameObject> {
            Part(root, "Torso", 0, 0, 0.6f, 1.2f, "playerbody", false, "body"),
            Part(root, "Head", 0, 0.85f, 0.4f, 0.4f, "playerbody", true, "limb"),
            Part(root, "Arm", 0.3f, 0.3f, 0.3f, 0.3f, "playerbody", true, "limb"),
            Part(root, "Legs", 0, -0.9f, 0.4f, 0.6f, "playerbody", true, "limb") };
        player.parent = Make("Pivot", root.transform, 0.35f, 0.35f).transform;
        player.taget = Make("Taget", player.parent, 1, 0).transform;
        player.cung = Bow(player.parent, 0.1f, true, out GameObject pull);
        pull.transform.localEulerAngles = new Vector3(0, 90, 0);
        player.ob = Make("String", pull.transform, 0, 0).transform;
        player.cung.GetComponent<Canhcung>().tagetdich = player.ob.gameObject;
        player.parenachy = Make("ArrowHolder", player.parent, 0, 0).transform;
        player.arrchy = Arrow(Make("Arrow", player.parenachy, 0.25f, 0));
        player.arrchy.transform.localPosition = new Vector3(0.25f, 0, 0.385f);
        player.arrchy.transform.localEulerAngles = new Vector3(0, 90, 0);
        player.arrchypreabfab = Arrow(Prefab("Arrow", "destroid"));
        player.PointCheck = Make("PointCheck", root.transform, 0, 0).transform;
        return root;
    }

    /// <summary>An arrow: it faces along its z axis, its tip carries the hit check and, as child 0, the hit effect.</summary>
    static GameObject Arrow(GameObject root)
    {
        root.AddComponent<Arrow>();
        root.AddComponent<Rigidbody2D>().gravityScale = 0;
        GameObject tip = Make("Tip", root.transform, 0, 0);
        tip.transform.localPosition = new Vector3(0, 0, 0.4f);
        tip.AddComponent<AchyCollision>();
        Box(tip, 0.3f, 0.3f, true);
        Make("HitEffect", tip.transform, 0, 0).SetActive(false);
        return root;
    }

    /// <summary>A bow with the three points of its string line; pull is where the string's middle hangs.</summary>
    static GameObject Bow(Transform pivot, float x, bool lineOn, out GameObject pull)
    {
        GameObject bow = Make("Cung", pivot, x, 0);
        bow.AddComponent<EdgeCollider2D>().enabled = false;
        Canhcung line = bow.AddComponent<Canhcung>();
        line.enabled = lineOn;
        line.lineRenderer = bow.AddComponent<LineRenderer>();
        line.taget = Make("Top", bow.transform, 0, 0.6f);
        line.taget2 = Make("Bottom", bow.transform, 0, -0.6f);
        pull = Make("Pull", pivot, x, 0);
        line.tagetdich = pull;
        return bow;
    }

    /// <summary>An enemy archer on its platform; its bow faces back, toward the player.</summary>
    static GameObject Archer()
    {
        GameObject root = Prefab("Archer", "destroid");
        EnamyShoot archer = root.AddComponent<EnamyShoot>();
        root.AddComponent<Animator>().enabled = false;
        archer.recoveryRate = 360;
        archer.groud = Make("Groud", root.transform, 0, -0.9f);
        GameObject hand = Part(root, "Hand", -0.25f, 0.15f, 0.2f, 0.2f, "enamybody", true, "limb");
        hand.AddComponent<EnamyHandCheck>();
        archer.AllBody = new List<GameObject> {
            Part(root, "Body", 0, 0, 0.4f, 0.8f, "enamybody", false, "body"),
            Part(root, "H", 0, 0.6f, 0.35f, 0.35f, "enamybody", false, "limb"),
            Part(root, "CH", 0, -0.6f, 0.3f, 0.4f, "enamybody", false, ""), hand };
        archer.parent = Make("Pivot", root.transform, -0.3f, 0.2f);
        archer.cung = Bow(archer.parent.transform, 0, false, out GameObject pull);
        archer.showarchy = archer.cung;
        archer.tagetkeocung = pull.transform;
        pull.transform.localPosition = new Vector3(0.235f, 0.026f, 0);
        archer.archy = EnemyArrow(Make("Archy", archer.parent.transform, -0.2f, 0, "destroid"));
        archer.archy.transform.localEulerAngles = new Vector3(0, -90, 0);
        archer.preab = EnemyArrow(Prefab("EnemyArrow", "destroid"));
        Make("Canvas", root.transform, 0, 1.2f);
        return root;
    }

    static GameObject EnemyArrow(GameObject root)
    {
        BallLauncher launcher = root.AddComponent<BallLauncher>();
        launcher.ball = root.AddComponent<Rigidbody2D>();
        launcher.ball.gravityScale = 0;
        Box(Make("Tip", root.transform, 0, 0), 0.2f, 0.2f, false).enabled = false;
        return root;
    }

    /// <summary>A runner with an ax; it runs left, toward the player.</summary>
    static GameObject Runner()
    {
        GameObject root = Prefab("Runner", "destroid");
        Enmayrun runner = root.AddComponent<Enmayrun>();
        runner.speed = -2;
        runner.hPmax = 3;
        GameObject effect = Prefab("RunnerHitEffect", "destroid");
        foreach (GameObject part in new[] { Part(root, "Body", 0, 0, 0.5f, 1, "enamurun", false, ""), Part(root, "dead", 0, 0.7f, 0.35f, 0.35f, "enamurun", false, "") })
            part.AddComponent<EnamyrunAcyack>().instanceefct = effect;
        runner.ax = Make("Ax", root.transform, -0.4f, 0.2f);
        return root;
    }

    /// <summary>A body part with a box; kind "body" adds a kinematic body, "limb" also a hinge, switched off.</summary>
    static GameObject Part(GameObject root, string name, float x, float y, float w, float h, string tag, bool trigger, string kind)
    {
        GameObject part = Make(name, root.transform, x, y, tag);
        Box(part, w, h, trigger);
        if (kind != "") part.AddComponent<Rigidbody2D>().isKinematic = true;
        if (kind == "limb") part.AddComponent<HingeJoint2D>().enabled = false;
        return part;
    }

    static BoxCollider2D Box(GameObject g, float w, float h, bool trigger)
    {
        BoxCollider2D box = g.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.isTrigger = trigger;
        return box;
    }

    static GameObject Prefab(string name, string tag) => Engine.Prefab(Make(name, null, 0, 0, tag));

    static GameObject Make(string name, Transform parent, float x, float y, string tag = "Untagged")
    {
        GameObject g = new GameObject(name) { tag = tag };
        g.transform.SetParent(parent);
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }
}
