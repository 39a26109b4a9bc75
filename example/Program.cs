/*
 * The start: does Unity's part. Registers the scenes, loads build index 0 and reads lines from
 * standard input: `wait N` runs N frames, `show` prints the screen as text, `touch N` sets the fingers
 * down, a KeyCode name with 1 or 0 holds or lets go of that key, and any other `NAME VALUE` sets that
 * axis or button (`lHorizontal1 -1`, `A1 1`). Lines starting with # are skipped.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            if (words[0] == "show") Show();
            else if (words[0] == "wait") Engine.Step(int.Parse(words[1]));
            else if (words[0] == "touch") Input.SetTouches(int.Parse(words[1]));
            else if (Enum.TryParse(words[0], out KeyCode key)) Input.SetKey(key, words[1] != "0");
            else Input.Set(words[0], float.Parse(words[1], CultureInfo.InvariantCulture));
        }
    }

    static void Show()
    {
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "--- screen at {0:0.00} s", Time.time));
        foreach (var root in Engine.Roots) Show(root, "");
    }

    // Each active object: name, world position and rotation about z, then what it shows.
    static void Show(GameObject go, string indent)
    {
        if (!go.activeSelf) return;
        var t = go.transform;
        var q = t.rotation;
        var text = string.Format(CultureInfo.InvariantCulture, "{0}{1} ({2:0.00}, {3:0.00}) {4:0}deg", indent, go.name,
            t.position.x, t.position.y, Mathf.Atan2(2 * q.w * q.z, 1 - 2 * q.z * q.z) / Mathf.Deg2Rad);
        if (t.localScale.x != 1) text += string.Format(CultureInfo.InvariantCulture, " scale {0:0.00}", t.localScale.x);
        var sr = go.GetComponent<SpriteRenderer>();
        if (sr) text += " sprite " + sr.sprite?.name + " " + sr.color;
        var image = go.GetComponent<Image>();
        if (image) text += string.Format(CultureInfo.InvariantCulture, " icon {0} {1} fill {2:0.00}", image.sprite?.name, image.color, image.fillAmount);
        var label = go.GetComponent<Text>();
        if (label) text += " text \"" + label.text + "\"";
        var camera = go.GetComponent<Camera>();
        if (camera) text += string.Format(CultureInfo.InvariantCulture, " size {0:0.00}", camera.orthographicSize);
        Console.WriteLine(text);
        foreach (Transform child in t) Show(child.gameObject, indent + "  ");
    }
}
