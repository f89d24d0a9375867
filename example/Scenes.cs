/*
 * Builds every scene in code rather than from scene files. Register creates the shared mixer,
 * names the layers and gives SceneManager one builder per scene name; each builder names the
 * layers again before creating its objects. Upgrades, VolumePanel and UpgradePanel are public
 * helpers for the scene builders: Upgrades makes the upgrade prefabs, and UpgradePanel hands them
 * to an UpgradeManagerBehaviour it adds to a menu. VolumePanel reads Mixer, so Register must run
 * before any scene that builds a volume panel.
 */
using TMPro.Examples;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using static Build;

/// <summary>
/// Registers the builders of the game's scenes with the engine: "LaunchMenu", "MainGame" and
/// "Benchmark03". Each builder names the layers, then creates every object, component, Inspector
/// value, prefab and UI wiring the scripts look up.
/// </summary>
public static class Scenes
{
    public const string LeaderboardName = "Global";

    /// <summary>The project's one audio mixer, shared by both scenes.</summary>
    public static AudioMixer Mixer;

    public static void Register()
    {
        // Created once, before any builder can run, so every scene's VolumePanel gets this same
        // mixer.
        Mixer = new AudioMixer();
        // Names the layers before any scene loads; each builder below repeats the call before
        // creating objects.
        Layers();
        SceneManager.Register("LaunchMenu", () => { Layers(); LaunchMenuScene.Create(); });
        SceneManager.Register("MainGame", () => { Layers(); MainGameScene.Create(); });
        // Both benchmark scenes share one builder: "Benchmark03" passes SpawnType 0 and
        // "Benchmark03TextMesh" passes 1.
        SceneManager.Register("Benchmark03", () => { Layers(); Benchmark03(0); });
        SceneManager.Register("Benchmark03TextMesh", () => { Layers(); Benchmark03(1); });
    }

    /// <summary>The project's layer settings.</summary>
    private static void Layers()
    {
        // Scripts look layers up by these names, e.g. LayerMask.GetMask("PlayerShips") resolves to
        // layer 8, giving the mask 1 << 8 = 256.
        LayerMask.Define(0, "Default");
        LayerMask.Define(5, "UI");
        LayerMask.Define(8, "PlayerShips");
        LayerMask.Define(9, "AIShips");
        LayerMask.Define(10, "AICapitalShips");
        LayerMask.Define(11, "PlayerProjectiles");
        LayerMask.Define(12, "AIProjectiles");
    }

    private static void Benchmark03(int spawnType)
    {
        Benchmark03 b = Add<Benchmark03>("Benchmark03");
        b.SpawnType = spawnType;
        b.NumberOfNPC = 12;
        b.TheFont = new Font();
    }

    /// <summary>
    /// The upgrade prefabs, index 0 the empty upgrade then the six upgrades in unlock order. Their
    /// guns fire the player's projectile and their launchers the player's drone (null in the menu,
    /// where they are only listed).
    /// </summary>
    public static GameObject[] Upgrades(GameObject projectile, GameObject drone, int projectilePool)
    {
        // The empty upgrade gets only UpgradeDetails and no behaviour, so selecting it adds no
        // effect.
        GameObject empty = Upgrade("EmptyUpgrade", "Empty", "No upgrade in this slot.");

        GameObject multiShot = Upgrade("MultiShotUpgrade", "Multi Shot", "Each shot may fire a spread from the wings.");
        MultiShotUpgradeBehaviour ms = multiShot.AddComponent<MultiShotUpgradeBehaviour>();
        ms.ChanceToFire = 0.5f;
        // The two spread guns differ only in the signs of two arguments: -0.8 and 20 on the left,
        // 0.8 and -20 on the right.
        ms.Gb = new[]
        {
            Gun(multiShot.transform, "SpreadGunLeft", projectile, projectilePool, 0.05f, -0.8f, 0.5f, 20),
            Gun(multiShot.transform, "SpreadGunRight", projectile, projectilePool, 0.05f, 0.8f, 0.5f, -20),
        };

        GameObject droneGun = Upgrade("DroneGunUpgrade", "Drone Gun", "Each shot may launch a drone.");
        droneGun.AddComponent<DroneGunBehaviour>().ChanceToLaunchDrone = 0.1f;

        GameObject engineGun = Upgrade("EngineGunUpgrade", "Engine Gun", "Boosting fires guns out of the engines.");
        EngineGunBehaviour eg = engineGun.AddComponent<EngineGunBehaviour>();
        // The engine guns' last arguments, 170 and 190, sit 10 on either side of 180.
        eg.Gb = new[]
        {
            Gun(engineGun.transform, "EngineGunLeft", projectile, projectilePool, 0.2f, -0.4f, -1, 170),
            Gun(engineGun.transform, "EngineGunRight", projectile, projectilePool, 0.2f, 0.4f, -1, 190),
        };

        GameObject burst = Upgrade("MultiShotOnCollisionUpgrade", "Burst Shield", "Being hit may fire a ring of shots.");
        MultiShotOnCollisionBehaviour mc = burst.AddComponent<MultiShotOnCollisionBehaviour>();
        mc.ChanceToFire = 0.75f;
        mc.Gb = new GunBehaviour[8];
        for (int i = 0; i < mc.Gb.Length; i++)
        {
            // With i from 0 to 7, the last argument runs 0, 45, 90 and so on up to 315, eight
            // steps of 45 around the full circle; the guns are named BurstGun1 to BurstGun8.
            mc.Gb[i] = Gun(burst.transform, "BurstGun" + (i + 1), projectile, projectilePool, 0.05f, 0, 0, i * 45);
        }

        GameObject launchOnHit = Upgrade("DroneLaunchOnCollisionUpgrade", "Angry Drones", "Being hit may launch a drone.");
        DroneLaunchOnCollisionBehaviour dc = launchOnHit.AddComponent<DroneLaunchOnCollisionBehaviour>();
        dc.ChanceToLaunchDrone = 0.5f;
        // In the menu, drone is null, so this field stays null there.
        dc.PlayerDronePrefab = drone;
        // Both drone-launching upgrades take their pool number from the same MainGameScene
        // constant.
        dc.DronePoolNumber = MainGameScene.PlayerDronePool;

        GameObject launchOnLaunch = Upgrade("DroneLaunchOnDroneLaunchUpgrade", "Drone Swarm", "Each drone launched may launch another.");
        DroneLaunchOnDroneLaunchBehaviour dd = launchOnLaunch.AddComponent<DroneLaunchOnDroneLaunchBehaviour>();
        dd.ChanceToLaunchDrone = 0.5f;
        dd.PlayerDronePrefab = drone;
        dd.DronePoolNumber = MainGameScene.PlayerDronePool;

        return new[] { empty, multiShot, droneGun, engineGun, burst, launchOnHit, launchOnLaunch };
    }

    private static GameObject Upgrade(string prefabName, string name, string description)
    {
        GameObject prefab = Engine.Prefab(prefabName);
        // Every upgrade, including the empty one, carries UpgradeDetails with its name, its
        // description and a new blank Sprite.
        UpgradeDetails d = prefab.AddComponent<UpgradeDetails>();
        d.UpgradeSprite = new Sprite();
        d.UpgradeName = name;
        d.UpgradeDescription = description;
        return prefab;
    }

    /// <summary>The effects and music sliders on a menu, wired to its VolumeControlBehaviour.</summary>
    public static void VolumePanel(Transform menu)
    {
        // The component goes on the menu object itself, and each slider's callback is one of its
        // setters, so moving a slider calls SetSfxLevel or SetMusicLevel.
        VolumeControlBehaviour volume = menu.gameObject.AddComponent<VolumeControlBehaviour>();
        volume.MainAudioMixer = Mixer;
        volume.EffectsSlider = Slider("EffectsSlider", menu, volume.SetSfxLevel);
        volume.MusicSlider = Slider("MusicSlider", menu, volume.SetMusicLevel);
    }

    /// <summary>The two upgrade slots (dropdowns, images, descriptions, left/right buttons) on a menu.</summary>
    public static UpgradeManagerBehaviour UpgradePanel(Transform menu, GameObject[] options)
    {
        UpgradeManagerBehaviour um = menu.gameObject.AddComponent<UpgradeManagerBehaviour>();
        um.TransitionTime = 0.2f;
        um.UpgradeOptions = options;
        um.UnlockDescription = Text("UnlockDescription", menu);
        // Index 0 of the dropdown, image and description arrays is slot 1 and index 1 is slot 2,
        // matching the 0 and 1 that the arrow buttons pass to SlotLeft and SlotRight.
        um.UpgradeDropDowns = new[] { Dropdown("Slot1Dropdown", menu, um.OnSlot1Change), Dropdown("Slot2Dropdown", menu, um.OnSlot2Change) };
        um.UpgradeUIImages = new[] { Image("Slot1Image", menu, Color.white), Image("Slot2Image", menu, Color.white) };
        um.UpgradeDescriptions = new[] { Text("Slot1Description", menu), Text("Slot2Description", menu) };
        Btn("Slot1LeftButton", menu, "<", () => um.SlotLeft(0));
        Btn("Slot1RightButton", menu, ">", () => um.SlotRight(0));
        Btn("Slot2LeftButton", menu, "<", () => um.SlotLeft(1));
        Btn("Slot2RightButton", menu, ">", () => um.SlotRight(1));
        return um;
    }
}
