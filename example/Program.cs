/*
 * Builds a console scene of managers, screen and mode-map objects, two floors with an enemy above
 * each, a zombie and a bullet-time toggle, then drives it from typed commands. Main builds the
 * scene and steps one frame, in which behaviours on active objects run Awake and Start and the
 * shown managers set their Instance fields. After that, each input line runs one command through
 * Run and a status line is printed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Program {
    public static List<RotateToGroundNormal> Enemies = new List<RotateToGroundNormal>();
    public static SkySpin Sky;
    public static SetRandomMatAwake Zombie;
    public static UIToggle Toggle;

    static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    /// <summary>
    /// Objects made here start inactive, so the mode maps, Player and CutsceneCamera stay hidden
    /// until something calls SetActive(true).
    /// </summary>
    static GameObject Inactive(string name) {
        GameObject gameObject = new GameObject(name);
        gameObject.SetActive(false);
        return gameObject;
    }

    public static void BuildScene() {
        ScreenManager screens = Add<ScreenManager>("ScreenManager");
        // One object per Screens member, named by it, so Status can match an object's name to
        // CurrentScreen.ToString().
        foreach(string name in Enum.GetNames<ScreenManager.Screens>())
            screens.ScreenObjects.Add(new GameObject(name));

        GamemodeManager modes = Add<GamemodeManager>("GamemodeManager");
        // Maps go in Modes order, so ModeMaps[(int)mode] is that mode's map; for example, index 1
        // is ZombieMap.
        foreach(string name in Enum.GetNames<GamemodeManager.Modes>())
            modes.ModeMaps.Add(Inactive(name + "Map"));
        // Stored levels count from 0, so typing "level Soldier 3" reaches this boss level.
        modes.BossLevels.Add(2);

        Add<PlayerManager>("PlayerManager").Player = Inactive("Player");
        Add<GameCameraManager>("GameCameraManager").CutsceneCamera = Inactive("CutsceneCamera");

        SetSFX sfx = Add<SetSFX>("SFX");
        sfx.SelfSource = sfx.gameObject.AddComponent<AudioSource>();
        sfx.MissionStartDrum = new AudioClip { name = "MissionStartDrum" };
        sfx.Beep = new AudioClip { name = "Beep" };

        Sky = Add<SkySpin>("Sky");

        // The list is static and outlives Engine.Reset, so clearing it keeps exactly two enemies
        // when the scene is rebuilt.
        Enemies.Clear();
        // Pass 0 puts a deck tagged ShipBody at (0,2,0) with its top at y 2.5, and pass 1 puts a
        // ground tagged Terrain at (20,0,0) with its top at y 0.5; each enemy starts at y 5 above
        // its own floor.
        for(int i = 0; i < 2; i++) {
            Collider floor = Add<Collider>(i == 0 ? "ShipDeck" : "Ground");
            floor.gameObject.tag = i == 0 ? "ShipBody" : "Terrain";
            // Layer 8 is the only bit in the enemies' mask, 1 << 8 = 256, so their casts see only
            // these floors.
            floor.gameObject.layer = 8;
            floor.size = new Vector3(10, 1, 10);
            floor.transform.position = new Vector3(i * 20, 2 - i * 2, 0);

            EnemyHandler enemy = Add<EnemyHandler>("Enemy" + i);
            enemy.SelfEnemyID = i;
            enemy.transform.position = new Vector3(i * 20, 5, 0);
            RotateToGroundNormal follower = enemy.gameObject.AddComponent<RotateToGroundNormal>();
            follower.SelfEnemyHandler = enemy;
            follower.RaycastHitLayers = 1 << 8;
            Enemies.Add(follower);
        }

        Zombie = Add<SetRandomMatAwake>("Zombie");
        Zombie.SelfZombieRenderer = Zombie.gameObject.AddComponent<Renderer>();
        Zombie.SelfZombieRenderer.material = new Material { name = "ZombieBase" };
        foreach(string name in new[] { "ZombieGreen", "ZombieGrey", "ZombieRotten" })
            Zombie.ZombieMaterials.Add(new Material { name = name });

        Toggle = Add<UIToggle>("BulletTimeToggle");
        Toggle.gameObject.AddComponent<SetBulletTimeHandler>();
    }

    public static void Run(string line) {
        // Extra spaces are dropped; an empty line has no first word, so FirstOrDefault gives null
        // and the default case throws.
        string[] args = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch(args.FirstOrDefault()) {
            // Press targets the next frame number, so GetKeyDown sees the key in the frame that
            // ends Run.
            case "key": Input.Press(Enum.Parse<KeyCode>(args[1])); break;
            case "screen": ScreenManager.Instance.SetScreen(Enum.Parse<ScreenManager.Screens>(args[1])); break;
            case "overlay": ScreenManager.Instance.SetOverlay(Enum.Parse<ScreenManager.Screens>(args[1]), true); break;
            case "level":
                GamemodeManager modes = GamemodeManager.Instance;
                modes.CurrentMode = Enum.Parse<GamemodeManager.Modes>(args[1]);
                // Typed levels count from 1, so "level Beach 5" stores CurrentLevel 4; only the
                // map at the chosen mode's index is left active.
                modes.CurrentLevel = int.Parse(args[2]) - 1;
                for(int i = 0; i < modes.ModeMaps.Count; i++)
                    modes.ModeMaps[i].SetActive(i == (int)modes.CurrentMode);
                break;
            case "toggle":
                Toggle.value = args[1] == "on" ? true : args[1] == "off" ? false : throw new ArgumentException("toggle takes on or off");
                Toggle.GetComponent<SetBulletTimeHandler>().OptionChanged();
                break;
            case "sfx": SetSFX.Instance.PlaySFX(Enum.Parse<SetSFX.AudioClips>(args[1]), float.Parse(args[2])); break;
            case "score": PlayerManager.Instance.CurLevelScore += int.Parse(args[1]); break;
            // Index 0 is the deck enemy and 1 the ground one; any other index throws
            // ArgumentOutOfRangeException, which is an ArgumentException.
            case "kill": Enemies[int.Parse(args[1])].SelfEnemyHandler.CurrentState = EnemyHandler.AIState.Dead; break;
            case "frames":
                // Runs n-1 frames so that the frame after the switch makes n: "frames 3" gives 2 +
                // 1, while 0 or 1 still gives one.
                for(int i = int.Parse(args[1]); i > 1; i--)
                    Engine.Frame();
                break;
            default: throw new ArgumentException("unknown command");
        }
        // A command that throws never gets here, so bad input advances no frame.
        Engine.Frame();
    }

    static void Status() {
        ScreenManager screens = ScreenManager.Instance;
        GamemodeManager modes = GamemodeManager.Instance;
        IEnumerable<string> overlays = screens.ScreenObjects.Where(screen => screen.activeSelf && screen.name != screens.CurrentScreen.ToString()).Select(screen => screen.name);
        IEnumerable<string> enemies = Enemies.Select(enemy => enemy.transform.position.y.ToString("0.00") + " " + enemy.CurTagUnderAI);
        Console.WriteLine("frame " + Time.frameCount + " | screen " + screens.CurrentScreen + " | overlays " + string.Join(",", overlays) + " | timeScale " + Time.timeScale
            + " | unlocked " + modes.TotalLevelsUnlocked + "/" + modes.TotalBeachLevelsUnlocked + " | highscore " + modes.ZombieHighscore + " | asked rate " + modes.HasBeenAskedRate
            + " | player " + PlayerManager.Instance.Player.activeSelf + " | cutscene camera " + GameCameraManager.Instance.CutsceneCamera.activeSelf
            + " | enemies " + string.Join(", ", enemies) + " | sky " + Sky.transform.localEulerAngles.y.ToString("0.00")
            + " | bullet time " + GameCameraManager.Instance.BulletTimeOnHeadshot + " | zombie " + Zombie.SelfZombieRenderer.material.name);
    }

    public static void Main() {
        BuildScene();
        Engine.Frame();
        Status();
        string line;
        while((line = Console.ReadLine()) != null) {
            try {
                Run(line);
                Status();
            } catch(Exception error) when(error is ArgumentException || error is FormatException || error is IndexOutOfRangeException) {
                Console.WriteLine("Can't read \"" + line + "\": " + error.Message);
            }
        }
    }
}
