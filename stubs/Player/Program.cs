// The player: Unity's part around the game's scripts. It loads the scene "Title", steps frames of
// 1/30 s, and reads a player's input from standard input, one command a line:
//   wait SECONDS | click NAME | press NAME | release NAME | key KEYCODE | mouse down|up
//   type NAME TEXT | slide NAME VALUE | scroll NAME FRACTION | screen | quit
// NAME is an object's name, or a path of names A/B when one name is not enough; NAME#N is the Nth
// object of that name as screen lists them. It ends on
// Application.Quit or at the end of its input. With --server PLAYERS_FILE it first starts the server
// stand-in on this machine and points http_proxy at it.
using System;
using System.Linq;
using Engine;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    const float Frame = 1f / 30f;
    static int FLogged;

    public static int Main(string[] args)
    {
        if (args.Length == 2 && args[0] == "--server")
            Environment.SetEnvironmentVariable("http_proxy", TGame_Server.Start(args[1], 0).Urls.First());
        Host.Load_Scene("Title");
        Host.Step(Frame);
        string line;
        while (!Host.Quit && (line = Console.ReadLine()) != null)
        {
            string[] w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) continue;
            try
            {
                switch (w[0])
                {
                    case "wait": Host.Run(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture), Frame); continue;
                    case "screen": Screen_Print(); continue;
                    case "quit": return 0;
                    case "click": if (!Host.Click(w[1])) Console.WriteLine("(" + w[1] + " does not take a click)"); break;
                    case "press": Host.Press(w[1]); break;
                    case "release": Host.Release(w[1]); break;
                    case "key": Host.Key(Enum.Parse<KeyCode>(w[1])); break;
                    case "mouse": Host.Mouse(w[1] == "down"); break;
                    case "type":
                        InputField f = Host.Find(w[1]).GetComponent<InputField>();
                        f.text = w.Length > 2 ? w[2] : string.Empty;
                        f.onEndEdit.Invoke(f.text);
                        break;
                    case "scroll": if (!Host.Scroll(w[1], float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture))) Console.WriteLine("(" + w[1] + " does not scroll)"); break;
                    case "slide": Host.Find(w[1]).GetComponent<Slider>().value = float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture); break;
                    default: Console.WriteLine("(unknown command " + w[0] + ")"); continue;
                }
                Host.Step(Frame);
            }
            catch (InvalidOperationException e) { Console.WriteLine("(" + e.Message + ")"); }
        }
        return 0;
    }

    /// <summary>What a player would see: the scene, the music, what was played, opened or asked for since the last look, and the active objects that show something.</summary>
    static void Screen_Print()
    {
        Console.WriteLine("== scene " + Host.Scene_Name);
        AudioSource music = GameObject.Find("MusicManager")?.GetComponent<AudioSource>();
        if (music != null && music.clip != null)
            Console.WriteLine("music " + music.clip.name + (music.isPlaying ? "" : " (stopped)") + string.Format(" volume {0:0.00}", music.volume));
        foreach (string l in Host.Log.Skip(FLogged)) Console.WriteLine(l);
        FLogged = Host.Log.Count;
        foreach (GameObject root in Host.Objects().Where(g => g.transform.parent == null)) Print(root, 0);
    }

    static bool Shows(GameObject g)
    {
        return g.activeInHierarchy && (g.transform.GetComponentsInChildren<Text>().Length + g.transform.GetComponentsInChildren<Selectable>().Length
            + g.transform.GetComponentsInChildren<TBar>().Length + g.transform.GetComponentsInChildren<TBoxer_Fighter>().Length
            + g.transform.GetComponentsInChildren<THit_Particle>().Length > 0
            || (g.GetComponent<Image>() != null && g.GetComponent<Image>().sprite != null));
    }

    static void Print(GameObject g, int depth)
    {
        if (!Shows(g)) return;
        string line = new string(' ', depth * 2) + g.name;
        Text t = g.GetComponent<Text>();
        if (t != null) line += " \"" + t.text + "\"";
        InputField f = g.GetComponent<InputField>();
        if (f != null) line += " [" + f.text + "]";
        Slider s = g.GetComponent<Slider>();
        if (s != null) line += string.Format(" <{0:0.00}>", s.value);
        Selectable b = g.GetComponent<Selectable>();
        if (b != null && !b.interactable) line += " (disabled)";
        Image i = g.GetComponent<Image>();
        if (b != null && i != null && i.color == Color.red) line += " (selected)";
        if (i != null && i.sprite != null) line += " (picture " + i.sprite.name + ")";
        TBar bar = g.GetComponent<TBar>();
        if (bar != null) line += string.Format(" [{0:0}/{1:0}]", bar.Point, bar.Total_Point);
        TBoxer_Fighter fighter = g.GetComponent<TBoxer_Fighter>();
        if (fighter != null) line += string.Format(" {0} step {1}", fighter.Current_Status, fighter.Move_Step);
        Console.WriteLine(line);
        foreach (GameObject c in Host.Objects().Where(x => x.transform.parent == g.transform).ToList()) Print(c, depth + 1);
    }
}
