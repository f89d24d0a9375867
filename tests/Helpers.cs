using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Facepunch.Steamworks;
using Rewired;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Shared setup and the player's eyes and hands for the tests.</summary>
internal static class G
{
    public static readonly List<string> Log = new List<string>();
    public static Client Steam;

    /// <summary>A clean engine, own save folder and save, no input, seed 1, Steam if named; the scene, design, a frame.</summary>
    public static void Start(string scene, Cycle28SaveData save = null, string steamName = null, Action design = null)
    {
        Steam?.Dispose();
        Steam = null;
        Engine.Reset();
        if (Engine.PersistentDataPath.Contains("gametests") && Directory.Exists(Engine.PersistentDataPath))
        {
            Directory.Delete(Engine.PersistentDataPath, true);
        }
        Engine.PersistentDataPath = Path.Combine(Path.GetTempPath(), "gametests", Guid.NewGuid().ToString("N"));
        Log.Clear();
        Engine.Log = Log.Add;
        Scenes.Register();
        ReInput.ReleaseAll();
        ReInput.ReleaseAll();
        Leaderboard.ClearBoards();
        Random.InitState(1);
        if (save != null)
        {
            SaveGameSystem.SaveGame(save, "saveData");
        }
        if (steamName != null)
        {
            Steam = new Client(steamName, 76561198000000001UL);
        }
        if (scene != null)
        {
            Engine.Load(scene);
            design?.Invoke();
            Engine.Frame();
        }
    }

    public static T Get<T>(string name) where T : Component => GameObject.Find(name)?.GetComponent<T>();

    public static string Text(string name) => Get<TMP_Text>(name)?.text;

    public static bool Shown(string name) => GameObject.Find(name) != null;

    public static bool Playing(string name) => Get<AudioSource>(name).isPlaying;

    public static void Do(string line)
    {
        StringWriter output = new StringWriter();
        Commands.Run(line, output);
        Assert.Equal("", output.ToString());
    }

    public static void Click(string name) => Do("click " + name);

    public static void Set(string name, string value) => Do("set " + name + " " + value);

    /// <summary>The live copies of a prefab.</summary>
    public static List<GameObject> Live(string prefab) =>
        Object.FindObjectsOfType<Component>().Select(c => c.gameObject).Distinct().Where(g => g.name == prefab + "(Clone)").ToList();

    public static void Tap(string action)
    {
        ReInput.Press(action);
        Engine.Frame();
        ReInput.Release(action);
        Engine.Frame();
    }

    /// <summary>The mixer's effects and music volumes in dB, to 3 places.</summary>
    public static (float, float) Db(UnityEngine.Audio.AudioMixer m) =>
        (m.GetFloat("EffectsVolume", out float fx) ? (float)Math.Round(fx, 3) : float.NaN, m.GetFloat("MusicVolume", out float mu) ? (float)Math.Round(mu, 3) : float.NaN);

    public static Cycle28SaveData Saved() => SaveGameSystem.LoadGame("saveData") as Cycle28SaveData;

    public static List<string> Achievements() => Steam.Achievements.Unlocked;

    public static GameManager Gm => Get<GameManager>("GameManager");

    public static GameObject Ship => GameObject.Find("PlayerShip");

    /// <summary>Steers the ship toward a point with Turn Left/Right, as a player aims.</summary>
    public static void Steer(Vector3 target)
    {
        float angle = Vector2.SignedAngle(Ship.transform.up, target - Ship.transform.position);
        ReInput.Release("Turn Left");
        ReInput.Release("Turn Right");
        if (Mathf.Abs(angle) > 3)
        {
            ReInput.Press(angle > 0 ? "Turn Left" : "Turn Right");
        }
    }

    /// <summary>Holds Fire and aims at the nearest capital ship until done (or the time is up).</summary>
    public static void Fight(Func<bool> done, float seconds = 30)
    {
        ReInput.Press("Fire");
        RunUntil(done, seconds, () => Steer(Ship.GetComponent<PlayerShipManager>().ClosestCapitalShip?.position ?? Ship.transform.position + Ship.transform.up));
        ReInput.ReleaseAll();
        Engine.Frame();
    }

    /// <summary>Frames (each after its action) until done, within the time.</summary>
    public static void RunUntil(Func<bool> done, float seconds, Action each = null)
    {
        for (int i = 0; i < seconds * 60 && !done(); i++)
        {
            each?.Invoke();
            Engine.Frame();
        }
        Assert.True(done());
    }

    /// <summary>A lethal hit on the player's ship, and the run ends.</summary>
    public static void Die()
    {
        Ship.GetComponent<HealthManager>().TakeDamage(300);
        Engine.Run(0.1f);
    }

    /// <summary>A designer's own maze keyword, hashed as the door's list holds it.</summary>
    public static string Md5(string keyword) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(keyword))).ToLowerInvariant();

    public static void NoErrors() => Assert.DoesNotContain(Log, l => l.StartsWith("Exception"));
}
