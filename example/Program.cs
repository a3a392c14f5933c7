// The start: the host's part on the stand-in engine. Builds the scenes, holds the keys of each input
// line ("UpArrow 50": for 50 frames; "Restart": the button), runs frames and prints the screen.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Builds the three scenes as build actions, then reads input lines until input ends, holds each
// line's keys for its frame count and prints one status line per input line. Level builds a play
// scene and wires the scripts to each other and to the shared prefabs, and the last scene shows
// the high score. Each scene's build action resets the variables here, so the status line reads
// the current scene's texts, health bar, tank, camera and wall. tank is null outside the levels,
// which drops the tank fields from the print and lets Restart act.
Text[] texts = { };
Slider bar = null;
Transform tank = null, cam = null;
MeshRenderer wall = null;
HighscoreSystem highscore = null;

// Prefabs stand outside every scene. Art is a blank placeholder: clips hold no sound.
GameObject bullet = Engine.Prefab(Make("Bullet", "Bullet", new Vector3(), 0.2f, true));
bullet.AddComponent<Rigidbody>();
bullet.AddComponent<BulletScript>();
GameObject ammo = Engine.Prefab(Make("AmmoPickup", "Untagged", new Vector3(), 0.5f, true));
ammo.AddComponent<AmmoPickup>();
GameObject health = Engine.Prefab(Make("HealthPickup", "Untagged", new Vector3(), 0.5f, true));
health.AddComponent<HealthPickup>();
// Enemy puts ammo and health in its drop list, so those two prefabs must exist before this line;
// follower carries FollowEnemy, navigator a NavMeshAgent with NavEnemy.
GameObject follower = Engine.Prefab(Enemy(false)), navigator = Engine.Prefab(Enemy(true));

// The order of Add sets the build index: 0 is the timed level, 1 the kill-target level, 2 the
// high-score screen.
Engine.Scenes.Add(() => Level(true));
Engine.Scenes.Add(() => Level(false));
Engine.Scenes.Add(() =>
{
    highscore = new GameObject("Canvas").AddComponent<HighscoreSystem>();
    highscore.scoreText = NewText("ScoreText");
    highscore.highscoreText = NewText("HighscoreText");
    texts = new[] { highscore.scoreText, highscore.highscoreText };
    tank = null;
});
// LoadScene only marks scene 0 as pending, and this Frame builds it at the frame's end, so the
// first input line already plays in scene 0.
SceneManager.LoadScene(0);
Engine.Frame();

string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // Restart acts only when no tank is set, which is on the high-score scene.
    if (words.Contains("Restart") && tank == null)
        highscore.RestartGame();
    // Every other word that does not start with a digit must name a KeyCode or Enum.Parse throws;
    // "UpArrow LeftArrow 20" holds both arrows.
    KeyCode[] keys = words.Where(w => w != "Restart" && !char.IsDigit(w[0])).Select(Enum.Parse<KeyCode>).ToArray();
    // The first number counts frames and later ones are ignored; with none, the keys are held for
    // one frame. A word such as "5x" starts with a digit and makes int.Parse throw.
    int frames = words.Where(w => char.IsDigit(w[0])).Select(int.Parse).DefaultIfEmpty(1).First();
    for (int i = 0; i < frames; i++)
        Engine.Frame(keys);

    // The texts print in the order the scene's build action gave them.
    string screen = $"scene {SceneManager.GetActiveScene().buildIndex} | " + string.Join(" | ", texts.Select(t => t.text));
    if (tank != null)
        screen += $" | health {bar.value} | tank {tank.position} | enemies {GameObject.FindGameObjectsWithTag("Enemy").Length}"
            + $" | camera {cam.position} wall alpha {wall.materials[0].color.a}";
    Console.WriteLine(screen);
}
Engine.Quit();

// Level 1 ends by timer (10 s) and drives by axes; level 2 ends by 10 kills and drives by force.
void Level(bool byTimer)
{
    ScoreScript score = new GameObject("Canvas").AddComponent<ScoreScript>();
    score.scoreText = NewText("ScoreText");
    score.timerText = NewText("TimerText");
    score.gameOverByTimer = byTimer;

    GameObject player = Make("Tank", "Player", new Vector3(), 1);
    player.AddComponent<Rigidbody>();
    player.AddComponent<AudioSource>();
    if (byTimer)
    {
        TankMovement movement = player.AddComponent<TankMovement>();
        movement.moveSpeed = 5;
        movement.rotationSpeed = 2;
    }
    else
    {
        TankScript drive = player.AddComponent<TankScript>();
        drive.force = 500;
        drive.rotationSpeed = 100;
    }
    TankShooting shooting = player.AddComponent<TankShooting>();
    shooting.shootObj = Muzzle(player);
    shooting.bulletPrefab = bullet;
    shooting.shootClip = new[] { new AudioClip { name = "shot1" }, new AudioClip { name = "shot2" } };
    shooting.ammoText = NewText("AmmoText");
    Health life = player.AddComponent<Health>();
    life.healthbar = bar = new GameObject("HealthBar").AddComponent<Slider>();
    life.hitClip = new AudioClip { name = "hit" };

    CameraScript camera = new GameObject("Camera").AddComponent<CameraScript>();
    camera.transform.position = new Vector3(0, 3, -5);
    camera.player = tank = player.transform;
    // The mask selects layer 8, the layer given to the wall below.
    camera.wallMask = 1 << 8;
    cam = camera.transform;
    // The wall's centre (0, 1.5, -2.5) is the midpoint between the camera at (0, 3, -5) and the
    // tank at the origin, so the wall starts on the line between them.
    GameObject wallObj = Make("Wall", "Untagged", new Vector3(0, 1.5f, -2.5f), 1);
    wallObj.layer = 8;
    wall = wallObj.AddComponent<MeshRenderer>();

    UnityEngine.Object.Instantiate(ammo, new Vector3(0, 0, 10), Quaternion.identity);
    UnityEngine.Object.Instantiate(health, new Vector3(0, 0, 5), Quaternion.identity);
    foreach (int x in new[] { -1, 1 })
        new GameObject("SpawnPoint") { tag = "Respawn" }.transform.position = new Vector3(x, 0, 30);
    Spawner spawner = new GameObject("Spawner").AddComponent<Spawner>();
    spawner.prefabToSpawn = byTimer ? follower : navigator;
    spawner.spawnpointTag = "Respawn";
    spawner.spawnInterval = 3;
    // Replaces the previous scene's texts with score, timer and ammo, in that printed order.
    texts = new[] { score.scoreText, score.timerText, shooting.ammoText };
}

GameObject Enemy(bool nav)
{
    GameObject enemy = Make("Enemy", "Enemy", new Vector3(), 1);
    Health life = enemy.AddComponent<Health>();
    // Both are set so the enemy starts full at 20.
    life.curHealth = life.maxHealth = 20;
    life.dropPrefabs = new[] { ammo, health };
    if (nav)
    {
        enemy.AddComponent<NavMeshAgent>().stoppingDistance = 8;
        NavEnemy chaser = enemy.AddComponent<NavEnemy>();
        chaser.shootObj = Muzzle(enemy);
        chaser.bulletPrefab = bullet;
    }
    else
    {
        FollowEnemy chaser = enemy.AddComponent<FollowEnemy>();
        chaser.stopDist = 8;
        chaser.shootObj = Muzzle(enemy);
        chaser.bulletPrefab = bullet;
    }
    return enemy;
}

// trigger defaults to false, so among the objects made here only the bullet and the pickups are
// triggers.
GameObject Make(string name, string tag, Vector3 position, float radius, bool trigger = false)
{
    GameObject obj = new GameObject(name) { tag = tag };
    obj.transform.position = position;
    Collider collider = obj.AddComponent<Collider>();
    collider.radius = radius;
    collider.isTrigger = trigger;
    return obj;
}

GameObject Muzzle(GameObject owner)
{
    GameObject muzzle = new GameObject("Muzzle");
    // The offset is set before SetParent, which keeps localPosition here, so the muzzle sits 1.5
    // ahead along its owner's heading.
    muzzle.transform.localPosition = new Vector3(0, 0, 1.5f);
    muzzle.transform.SetParent(owner.transform);
    return muzzle;
}

Text NewText(string name) => new GameObject(name).AddComponent<Text>();
