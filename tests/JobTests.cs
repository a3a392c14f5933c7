// A test a job of shared/JOBS.md, through the scripts on the stand-in engine's frame loop.
using System.IO;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Engine, Input and PlayerPrefs hold static state. Each test therefore starts with Load, which
/// runs one frame on whatever the last test left and then clears the scene. PlayerPrefs is never
/// cleared.
/// </summary>
public class JobTests
{
    // Scene 0 holds the Canvas with its ScoreScript (a kill-target level); later scenes are empty.
    static ScoreScript Load(int scenes = 1)
    {
        Engine.Scenes.Clear();
        Engine.Scenes.Add(() => Canvas());
        for (int i = 1; i < scenes; i++)
            Engine.Scenes.Add(() => { });
        // LoadScene only sets the pending index, and the Frame call builds scene 0 at its end,
        // after one frame has run on the old objects.
        SceneManager.LoadScene(0);
        Engine.Frame();
        return GameObject.Find("Canvas").GetComponent<ScoreScript>();
    }

    static ScoreScript Canvas()
    {
        ScoreScript score = new GameObject("Canvas").AddComponent<ScoreScript>();
        score.scoreText = NewText();
        score.timerText = NewText();
        return score;
    }

    static Text NewText() => new GameObject("Text").AddComponent<Text>();

    /// <summary>
    /// Every frame holds the same keys, so GetKeyDown fires only in the first of them.
    /// </summary>
    static void Run(int frames, params KeyCode[] keys)
    {
        for (int i = 0; i < frames; i++)
            Engine.Frame(keys);
    }

    static GameObject Make(string tag, Vector3 at, float radius = 1, bool trigger = false)
    {
        GameObject obj = new GameObject(tag) { tag = tag };
        obj.transform.position = at;
        Collider collider = obj.AddComponent<Collider>();
        collider.radius = radius;
        collider.isTrigger = trigger;
        return obj;
    }

    static GameObject Player()
    {
        GameObject player = Make("Player", new Vector3());
        player.AddComponent<Rigidbody>();
        player.AddComponent<AudioSource>();
        Health life = player.AddComponent<Health>();
        life.hitClip = new AudioClip { name = "hit" };
        life.healthbar = new GameObject("Bar").AddComponent<Slider>();
        return player;
    }

    static GameObject Bullet()
    {
        GameObject bullet = Make("Bullet", new Vector3(), 0.2f, true);
        bullet.AddComponent<Rigidbody>();
        bullet.AddComponent<BulletScript>();
        // Kept out of the scene, the template neither runs nor counts; Instantiate makes the live
        // bullets.
        return Engine.Prefab(bullet);
    }

    static GameObject Muzzle(GameObject owner)
    {
        GameObject muzzle = new GameObject("Muzzle");
        muzzle.transform.localPosition = new Vector3(0, 0, 1.5f);
        // localPosition is set first and SetParent keeps it, so the muzzle is 1.5 ahead along the
        // owner's heading; with yaw 90 it lies at x 1.5.
        muzzle.transform.SetParent(owner.transform);
        return muzzle;
    }

    static int Count(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;

    static int Health(GameObject obj) => obj.GetComponent<Health>().curHealth;

    [Fact]
    public void DriveByAxes()
    {
        Load();
        GameObject tank = Player();
        TankMovement movement = tank.AddComponent<TankMovement>();
        movement.moveSpeed = 5;
        movement.rotationSpeed = 2;
        Rigidbody body = tank.GetComponent<Rigidbody>();
        // A downward velocity that the asserts expect to survive the forward drive.
        body.velocity = new Vector3(0, -3, 0);
        Run(10, KeyCode.UpArrow);
        // After 10 frames of UpArrow the forward speed equals moveSpeed, 5.
        Assert.Equal(5, body.velocity.z, 3);
        Assert.Equal(-3, body.velocity.y, 3);
        Run(10, KeyCode.RightArrow);
        // 10 frames of RightArrow turn the tank 20 degrees, 2 per frame with rotationSpeed 2, and
        // the forward speed drops to 0 once UpArrow is released.
        Assert.Equal(20, tank.transform.yaw, 3);
        Assert.Equal(0, body.velocity.z, 3);
    }

    [Fact]
    public void DriveByForceAndFallToGameOver()
    {
        Load(2);
        GameObject tank = Player();
        TankScript drive = tank.AddComponent<TankScript>();
        drive.force = 1000;
        drive.rotationSpeed = 90;
        Run(5, KeyCode.UpArrow);
        // Five frames with both arrows follow five with UpArrow alone, and the forward speed left
        // must be 2.
        Run(5, KeyCode.UpArrow, KeyCode.DownArrow);
        Assert.Equal(2, tank.GetComponent<Rigidbody>().velocity.z, 3);
        Run(10, KeyCode.LeftArrow);
        // 10 frames of LeftArrow at rotationSpeed 90 give -18 degrees, -1.8 per frame, which is 90
        // times the 0.02 s step.
        Assert.Equal(-18, tank.transform.yaw, 3);
        // Far below the level; one frame later the game is over and scene 1 is active.
        tank.transform.position = new Vector3(0, -101, 0);
        Run(1);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void ShootEmptyClipAndReload()
    {
        Load();
        GameObject tank = Player();
        // Facing +x, the bullet travels along x, so its full speed of 35 shows in velocity.x.
        tank.transform.yaw = 90;
        TankShooting gun = tank.AddComponent<TankShooting>();
        gun.shootObj = Muzzle(tank);
        gun.bulletPrefab = Bullet();
        gun.ammoText = NewText();
        gun.shootClip = new[] { new AudioClip { name = "shot" } };
        // Two rounds in the clip and one in reserve: a shot leaves 1 / 1, and R moves the last
        // reserve round in, giving 2 / 0.
        gun.ammo = 2;
        gun.totalAmmo = 1;
        StringWriter sound = new();
        // AudioSource writes sounds to the console, so they are captured here.
        System.Console.SetOut(sound);
        Run(1, KeyCode.Space);
        Assert.Equal(35, GameObject.FindGameObjectWithTag("Bullet").GetComponent<Rigidbody>().velocity.x, 3);
        Assert.Equal("AMMO: 1 / 1", gun.ammoText.text);
        Assert.Contains("sound: shot", sound.ToString());
        Assert.InRange(tank.GetComponent<AudioSource>().pitch, 0.75f, 1.25f);
        Run(1, KeyCode.R);
        Assert.Equal("AMMO: 2 / 0", gun.ammoText.text);
        // Space alternates with a frame without keys because GetKeyDown needs the key released in
        // between. Two more rounds fire, the third press finds the clip empty, and with the first
        // shot three bullets exist.
        for (int i = 0; i < 3; i++)
        {
            Run(1, KeyCode.Space);
            Run(1);
        }
        Assert.Equal(3, Count("Bullet"));
        gun.totalAmmo = 100;
        // With 100 in reserve, R fills the empty clip to 30 and leaves 70.
        Run(1, KeyCode.R);
        Assert.Equal("AMMO: 30 / 70", gun.ammoText.text);
        // By now only the first bullet, fired two frames before the second, has been removed; the
        // two later ones remain.
        Run(242);
        Assert.Equal(2, Count("Bullet"));
    }

    [Fact]
    public void BulletsHurtAndStop()
    {
        Load();
        GameObject enemy = Make("Enemy", new Vector3(0, 0, 5));
        enemy.AddComponent<Health>();
        Make("Wall", new Vector3(0, 0, -5));
        GameObject bullet = Bullet();
        foreach (float z in new[] { 4, -4, 20, 20.1f })
            Object.Instantiate(bullet, new Vector3(0, 0, z), Quaternion.identity);
        Run(1);
        // One hit leaves the enemy at 90; the bullets that struck are gone while the pair at z 20
        // stays.
        Assert.Equal(90, Health(enemy));
        Assert.Equal(2, Count("Bullet"));
    }

    [Fact]
    public void HealthBarHealingAndDeath()
    {
        ScoreScript score = Load(2);
        GameObject player = Player();
        Health life = player.GetComponent<Health>();
        GameObject drop = Engine.Prefab(Make("Drop", new Vector3(), 0.5f, true));
        GameObject enemy = Make("Enemy", new Vector3(0, 0, 10));
        Health enemyLife = enemy.AddComponent<Health>();
        enemyLife.chanceOfDrop = 100;
        enemyLife.dropPrefabs = new[] { drop };
        StringWriter sound = new();
        System.Console.SetOut(sound);
        // One frame runs first so the scripts' Start calls happen before health changes.
        Run(1);
        life.AdjustHealth(-30);
        Assert.Equal(70, life.healthbar.value);
        Assert.Contains("sound: hit", sound.ToString());
        // Healing past the top stops at 100, in both the health and the bar.
        life.AdjustHealth(50);
        Assert.Equal(100, life.curHealth);
        Assert.Equal(100, life.healthbar.value);
        float timer = score.timer;
        // The kill drops the prefab, since chanceOfDrop is 100, and adds one to the score; the
        // timer gains 5 s less the 0.02 s of the frame that follows.
        enemyLife.AdjustHealth(-100);
        Run(1);
        Assert.Equal(0, Count("Enemy"));
        Assert.Equal(1, Count("Drop"));
        Assert.Equal(1, score.score);
        Assert.Equal(timer + 5 - 0.02f, score.timer, 3);
        // The player's death ends the level and loads scene 1.
        life.AdjustHealth(-100);
        Run(1);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void PickupsServeOnlyThePlayer()
    {
        Load();
        GameObject player = Player();
        player.GetComponent<Health>().curHealth = 50;
        TankShooting gun = player.AddComponent<TankShooting>();
        gun.ammoText = NewText();
        // An enemy with a collider but no scripts, which the pickups must ignore.
        Make("Enemy", new Vector3(0, 0, 20));
        Make("Ammo", new Vector3(0, 0, 1), 0.5f, true).AddComponent<AmmoPickup>();
        Make("Heal", new Vector3(0, 0, -1), 0.5f, true).AddComponent<HealthPickup>();
        // Overlaps the enemy (0.5 apart, radii 1.5 together) but lies far from the player, so it
        // must stay.
        Make("Left", new Vector3(0, 0, 20.5f), 0.5f, true).AddComponent<AmmoPickup>();
        Run(2);
        // Both pickups near the player (1 away, radii 1.5 together) are used up: the reserve reads
        // 200 and health rises from 50 to 75.
        Assert.Equal(200, gun.totalAmmo);
        Assert.Equal(75, Health(player));
        Assert.Equal(0, Count("Ammo") + Count("Heal"));
        Assert.Equal(1, Count("Left"));
    }

    [Fact]
    public void StraightChaserStopsAndShootsAfterFiveSeconds()
    {
        Load();
        GameObject player = Player();
        GameObject enemy = Make("Enemy", new Vector3(0, 0, 10));
        FollowEnemy chaser = enemy.AddComponent<FollowEnemy>();
        chaser.shootObj = Muzzle(enemy);
        chaser.bulletPrefab = Bullet();
        Run(1);
        // One frame moves the enemy 0.07 toward the player and turns it to yaw 180, facing -z.
        Assert.Equal(9.93f, enemy.transform.position.z, 3);
        Assert.Equal(180, enemy.transform.yaw, 3);
        Run(248);
        // After 249 frames the chaser has stopped about 2 from the player, and no shot has landed
        // yet.
        Assert.InRange(enemy.transform.position.z, 1.93f, 2);
        Assert.Equal(100, Health(player));
        Run(3);
        // The first hit lands by frame 252, about five seconds in, and the next comes within 52
        // frames.
        Assert.Equal(90, Health(player));
        Run(52);
        Assert.Equal(80, Health(player));
    }

    [Fact]
    public void PathChaserShootsOnceInRange()
    {
        Load();
        GameObject player = Player();
        GameObject enemy = Make("Enemy", new Vector3(0, 0, 10));
        // The agent moves 3.5 per second, 0.07 per frame, and stops within 3.
        enemy.AddComponent<NavMeshAgent>().stoppingDistance = 3;
        NavEnemy chaser = enemy.AddComponent<NavEnemy>();
        chaser.shootObj = Muzzle(enemy);
        chaser.bulletPrefab = Bullet();
        Run(99);
        // 99 frames cover 6.93 of the 7 units to the stopping distance, leaving the enemy at about
        // 3.07.
        Assert.InRange(enemy.transform.position.z, 3, 3.2f);
        Assert.Equal(100, Health(player));
        Run(6);
        // The first hit lands within six more frames, and the second within fifty after that.
        Assert.Equal(90, Health(player));
        Run(50);
        Assert.Equal(80, Health(player));
    }

    [Fact]
    public void SpawnerSpawnsEachInterval()
    {
        Load();
        new GameObject("Point") { tag = "Spawn" }.transform.position = new Vector3(5, 0, 5);
        Spawner spawner = new GameObject("Spawner").AddComponent<Spawner>();
        // The template stays out of the scene, so Count sees only the copies.
        spawner.prefabToSpawn = Engine.Prefab(new GameObject("Spawned") { tag = "Spawned" });
        spawner.spawnpointTag = "Spawn";
        spawner.spawnInterval = 1;
        // With an interval of 1 s, or 50 frames, nothing appears within 49 frames, and one copy is
        // at the spawn point by frame 51.
        Run(49);
        Assert.Equal(0, Count("Spawned"));
        Run(2);
        Assert.Equal(5, GameObject.FindGameObjectWithTag("Spawned").transform.position.x);
        Run(52);
        // A second spawn follows within 52 more frames.
        Assert.Equal(2, Count("Spawned"));
    }

    [Fact]
    public void CameraFollowsAndSeesThroughWalls()
    {
        Load();
        GameObject player = new GameObject("Tank");
        GameObject near = Make("Wall", new Vector3(0, 1.5f, -2.5f));
        GameObject far = Make("Wall", new Vector3(0, 1.5f, 17.5f));
        near.layer = far.layer = 8;
        Material nearMat = near.AddComponent<MeshRenderer>().materials[0];
        Material farMat = far.AddComponent<MeshRenderer>().materials[0];
        CameraScript cam = new GameObject("Camera").AddComponent<CameraScript>();
        cam.player = player.transform;
        cam.wallMask = 1 << 8;
        cam.transform.position = new Vector3(0, 3, -5);
        // After one frame the near wall, on the line from camera to tank, is half transparent, and
        // the camera pitches down 31 degrees, since atan2(3, 5) is 30.96.
        Run(1);
        Assert.Equal(0.5f, nearMat.color.a);
        Assert.Equal(31, cam.transform.pitch, 0);
        player.transform.position = new Vector3(0, 0, 20);
        // In 40 frames the camera reaches z 15, 5 behind the tank. The near wall turns opaque
        // again, and the far one at z 17.5, midway between camera and tank, fades.
        Run(40);
        Assert.Equal(15, cam.transform.position.z, 3);
        Assert.Equal(1, nearMat.color.a);
        Assert.Equal(0.5f, farMat.color.a);
    }

    [Fact]
    public void LevelsCarryTheScore()
    {
        PlayerPrefs.SetInt("Score", 4);
        ScoreScript score = Load(3);
        Run(1);
        // The saved score of 4 shows at once, and the timer text counts kills against the target
        // of 10.
        Assert.Equal("Score: 4", score.scoreText.text);
        Assert.Equal("Score: 0 out of 10", score.timerText.text);
        // Escape reloads the level from the saved score.
        score.AdjustScore(3);
        Run(1, KeyCode.Escape);
        score = GameObject.Find("Canvas").GetComponent<ScoreScript>();
        // The reload built a new Canvas, so the script is found again and its target is lowered to
        // 2.
        score.scoreToGameOver = 2;
        Run(1);
        score.AdjustScore(2);
        Run(1);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        // Two kills reach the target, so scene 1 loads and the saved score is 4 + 2 = 6; the 3
        // added before the reload was not kept.
        Assert.Equal(6, PlayerPrefs.GetInt("Score"));

        // Scene 1 is empty, so a timed Canvas with 4 s on the clock is added by hand.
        score = Canvas();
        score.gameOverByTimer = true;
        score.timeToGameOver = 4;
        Run(1);
        Assert.Equal("Timer: 4", score.timerText.text);
        Assert.Equal(Color.yellow, score.timerText.color);
        Run(50);
        // Yellow at first, red once 50 frames, 1 s, have passed.
        Assert.Equal(Color.red, score.timerText.color);
        Engine.Quit();
        // OnApplicationQuit clears the saved score.
        Assert.Equal(0, PlayerPrefs.GetInt("Score"));
        Run(150);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        // In all, 200 frames cover the 4 s, so the timer ends the level, scene 2 loads and the
        // score of 6 is saved again.
        Assert.Equal(6, PlayerPrefs.GetInt("Score"));
    }

    [Fact]
    public void HighscoreRisesOnlyAndRestarts()
    {
        Load();
        HighscoreSystem screen = null;
        // A saved best of 5, which score 7 raises and score 3 must not lower.
        PlayerPrefs.SetInt("Highscore", 5);
        foreach (int score in new[] { 7, 3 })
        {
            PlayerPrefs.SetInt("Score", score);
            screen = new GameObject("Screen").AddComponent<HighscoreSystem>();
            screen.scoreText = NewText();
            screen.highscoreText = NewText();
            Run(1);
            Assert.Equal("Score: " + score, screen.scoreText.text);
            // Each screen shows the saved score and then clears it.
            Assert.Equal(0, PlayerPrefs.GetInt("Score"));
        }
        Assert.Equal("Highscore: 7", screen.highscoreText.text);
        screen.RestartGame();
        Run(1);
        // RestartGame loads another scene, so after one frame the screen is gone.
        Assert.Null(GameObject.Find("Screen"));
    }
}
