using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine is static: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Drives the example's own scenes through the stand-in's input and frames.
static class Game
{
    // Loads the game (build index 5) after 0.3 s on the title, as a player comes to it; setUp may
    // change the scene before its first frame.
    public static void Start(Action setUp = null)
    {
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Step(15);
        SceneManager.LoadScene(5);
        setUp?.Invoke();
        Engine.Step();
    }

    public static T One<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    public static T[] All<T>() { return Engine.Roots.SelectMany(r => r.GetComponentsInChildren<T>()).ToArray(); }

    public static void Seconds(float seconds) { Engine.Step((int)Math.Round(seconds / 0.02f)); }

    // Steps until done, for at most 10 s.
    public static void Until(Func<bool> done)
    {
        for (int i = 0; i < 500 && !done(); i++) Engine.Step();
        Assert.True(done());
    }

    // Controller reads input in Update, after PlayerActor's FixedUpdate: the player acts on it a
    // frame later, so the frame after the release still counts.
    public static void Hold(string input, float value, int frames)
    {
        Input.Set(input, value);
        Engine.Step(frames);
        Input.Set(input, 0);
        Engine.Step();
    }

    public static void Press(string button) { Hold(button, 1, 1); }

    // Y, X, B: dog, cat, frog, a toggle gap apart.
    public static void Load(params string[] buttons)
    {
        foreach (var button in buttons)
        {
            Press(button);
            Seconds(0.3f);
        }
    }

    public static void ClearEnemies()
    {
        foreach (var enemy in All<EnemyController>()) UnityEngine.Object.Destroy(enemy.gameObject);
    }

    // Turns the stick until the aim points from the launch point at target, then charges so the
    // far end of the orbit (18 x power along the aim) falls on it, and releases.
    public static ShipController Launch(Vector3 target)
    {
        var player = One<PlayerActor>();
        float reach = (player.transform.Find("ReticleContainer").Find("Reticle").position - player.transform.position).magnitude;
        float angle = player.FiringAngle;
        Vector2 start = default;
        for (int i = 0; i < 4; i++)
        {
            float rad = angle * Mathf.Deg2Rad;
            start = new Vector2(reach * Mathf.Cos(rad), 0.8f * reach * Mathf.Sin(rad));
            angle = Mathf.Atan2(target.y - start.y, target.x - start.x) / Mathf.Deg2Rad;
        }
        float turn = (angle - player.FiringAngle + 540) % 360 - 180;
        int steps = (int)Math.Ceiling(Math.Abs(turn) / 2) + 1;
        Hold("lHorizontal1", -turn / (2 * steps), steps);
        float power = ((Vector2)target - start).magnitude / 18;
        Hold("A1", 1, (int)Math.Round(power * player.MaxChargeTime / 0.02f));
        Engine.Step();
        return All<ShipController>().Last();
    }

    // The turn about z, in degrees.
    public static float Angle(Quaternion q) { return Mathf.Atan2(2 * q.w * q.z, 1 - 2 * q.z * q.z) / Mathf.Deg2Rad; }
}
