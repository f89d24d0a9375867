using System;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Small builders for the shapes the scenes repeat: plain objects, texts, buttons, sprites, bodies,
/// guns, sounds and effects, and the placeholder art and text files.
/// </summary>
internal static class Build
{
    /// <summary>A new object under parent at local (x, y), turned by angle degrees.</summary>
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float angle = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = new Vector3(x, y, 0);
        go.transform.localRotation = Quaternion.Euler(0, 0, angle);
        return go;
    }

    /// <summary>A new object carrying one component T, which is returned.</summary>
    public static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component
    {
        return Obj(name, parent, x, y).AddComponent<T>();
    }

    public static T Inactive<T>(T c) where T : Component
    {
        c.gameObject.SetActive(false);
        return c;
    }

    public static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        TextMeshProUGUI t = Add<TextMeshProUGUI>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>A button that shows its label on itself, with its click listeners.</summary>
    public static Button Btn(string name, Transform parent, string label, params UnityAction[] onClick)
    {
        Button b = Add<Button>(name, parent);
        b.gameObject.AddComponent<TextMeshProUGUI>().text = label;
        foreach (UnityAction a in onClick)
        {
            b.onClick.AddListener(a);
        }
        return b;
    }

    public static TMP_Dropdown Dropdown(string name, Transform parent, UnityAction<int> onChange = null)
    {
        TMP_Dropdown d = Add<TMP_Dropdown>(name, parent);
        if (onChange != null)
        {
            d.onValueChanged.AddListener(onChange);
        }
        return d;
    }

    public static Slider Slider(string name, Transform parent, UnityAction<float> onChange = null)
    {
        Slider s = Add<Slider>(name, parent);
        s.value = 1;
        if (onChange != null)
        {
            s.onValueChanged.AddListener(onChange);
        }
        return s;
    }

    public static Image Image(string name, Transform parent, Color color)
    {
        Image i = Add<Image>(name, parent);
        i.sprite = new Sprite();
        i.color = color;
        return i;
    }

    /// <summary>A child "Sprite" (or name) with a blank picture.</summary>
    public static SpriteRenderer SpriteOn(Transform parent, string name = "Sprite", float x = 0, float y = 0)
    {
        SpriteRenderer s = Add<SpriteRenderer>(name, parent, x, y);
        s.sprite = new Sprite();
        return s;
    }

    /// <summary>A trigger circle with a kinematic-free body, on the named layer.</summary>
    public static Rigidbody2D Body(GameObject go, string layer, float radius)
    {
        go.layer = LayerMask.NameToLayer(layer);
        Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
        CircleCollider2D c = go.AddComponent<CircleCollider2D>();
        c.radius = radius;
        c.isTrigger = true;
        return rb;
    }

    /// <summary>A trigger area (no body) at a world position.</summary>
    public static T Area<T>(string name, float x, float y, float radius) where T : Component
    {
        T t = Add<T>(name, null, x, y);
        CircleCollider2D c = t.gameObject.AddComponent<CircleCollider2D>();
        c.radius = radius;
        c.isTrigger = true;
        return t;
    }

    public static Transform[] Points(Transform parent, string name, params Vector2[] at)
    {
        Transform[] points = new Transform[at.Length];
        for (int i = 0; i < at.Length; i++)
        {
            points[i] = Obj(name + (i + 1), parent, at[i].x, at[i].y).transform;
        }
        return points;
    }

    public static Vector2 V(float x, float y)
    {
        return new Vector2(x, y);
    }

    /// <summary>A gun firing the projectile prefab from its pool; range and speed taken from the projectile.</summary>
    public static GunBehaviour Gun(Transform parent, string name, GameObject projectile, int poolNum, float fireDelay, float x = 0, float y = 0, float angle = 0)
    {
        GameObject go = Obj(name, parent, x, y, angle);
        GunBehaviour g = go.AddComponent<GunBehaviour>();
        g.Tr = go.transform;
        g.ProjectilePrefab = projectile;
        g.ProjectilePoolNum = poolNum;
        g.FireDelay = fireDelay;
        if (projectile != null)
        {
            ProjectileBehaviour p = projectile.GetComponent<ProjectileBehaviour>();
            g.Range = p.GetRange();
            g.ProjectileSpeed = p.Speed;
        }
        return g;
    }

    /// <summary>A turret on a fixed mount (its field of view), with its gun on the turret itself.</summary>
    public static TurretBehaviour Turret(Transform parent, string name, GameObject projectile, int poolNum, float fireDelay, float x, float y, float angle = 0)
    {
        Transform mount = Obj(name + "Mount", parent, x, y, angle).transform;
        GunBehaviour g = Gun(mount, name, projectile, poolNum, fireDelay);
        TurretBehaviour t = g.gameObject.AddComponent<TurretBehaviour>();
        t.FieldOfView = 60;
        t.RotationSpeed = 120;
        t.Tr = g.transform;
        t.Gb = g;
        t.FixedTr = mount;
        SpriteOn(g.transform, "TurretSprite");
        return t;
    }

    public static ParticleSystem Particles(Transform parent, string name, float lifetime, float rate)
    {
        ParticleSystem ps = Add<ParticleSystem>(name, parent);
        ParticleSystem.MainModule main = ps.main;
        main.startLifetime = lifetime;
        main.loop = true;
        ParticleSystem.EmissionModule em = ps.emission;
        em.rateOverTime = rate;
        return ps;
    }

    /// <summary>A pooled particle burst prefab (ParticleOneShotDestroy), with a flash sprite if asked.</summary>
    public static GameObject Effect(string name, int poolNum, int particles, float lifetime, bool flash)
    {
        GameObject prefab = Engine.Prefab(name);
        ParticleSystem ps = prefab.AddComponent<ParticleSystem>();
        ParticleSystem.MainModule main = ps.main;
        main.startLifetime = lifetime;
        main.loop = false;
        main.playOnAwake = false;
        ParticleSystem.EmissionModule em = ps.emission;
        em.enabled = false;
        if (flash)
        {
            prefab.AddComponent<SpriteRenderer>().sprite = new Sprite();
        }
        ParticleOneShotDestroy p = prefab.AddComponent<ParticleOneShotDestroy>();
        p.NumParticlesToEmit = particles;
        p.PoolNum = poolNum;
        p.MyPrefab = prefab;
        p.ps = ps;
        return prefab;
    }

    public static AudioClip Clip(string name, float seconds)
    {
        return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
    }

    public static AudioSource Source(GameObject go, AudioClip clip, bool playOnAwake = false, bool loop = false)
    {
        AudioSource s = go.AddComponent<AudioSource>();
        s.clip = clip;
        s.playOnAwake = playOnAwake;
        s.loop = loop;
        return s;
    }

    /// <summary>A pooled one-shot sound prefab (OneFireAudioBehaviour).</summary>
    public static GameObject Sound(string name, int poolNum, float seconds)
    {
        GameObject prefab = Engine.Prefab(name);
        OneFireAudioBehaviour o = prefab.AddComponent<OneFireAudioBehaviour>();
        o.Volume = 1;
        o.Pitch = 1;
        o.VolumeRandomNess = 0.2f;
        o.PitchRandomNess = 0.2f;
        o.AddRandomNess = true;
        o.MyClip = new[] { Clip(name, seconds) };
        o.MySource = Source(prefab, o.MyClip[0]);
        o.MyPrefab = prefab;
        o.PoolNum = poolNum;
        return prefab;
    }

    /// <summary>A text file copied beside the program (src/*.txt).</summary>
    public static TextAsset TextFile(string fileName)
    {
        return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, fileName)));
    }

    /// <summary>Sets a private [SerializeField] field, as the Inspector does.</summary>
    public static void SetField(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}
