/*
 * Picks a scene by the first command-line argument, builds it in code by making GameObjects,
 * adding components and filling the public fields that the game's scripts read, then hands control
 * to the endless frame loop. The second argument, when given, goes into Globals.url, and a local
 * address is used otherwise. The arena scene needs a fixed screen size, a camera, a gladiator
 * prefab and a canvas of UI parts. Each UI part is made through UI, which puts a RectTransform
 * object under the given parent at a local offset and adds the wanted component.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

// The start: builds a scene from the scripts, each public field set as the scene's inspector would, and runs it.
public static class Scenes
{
    public static void Main(string[] args)
    {
        // Set before any scene is built, since adding a script component can run its Awake at
        // once.
        Globals.url = args.Length > 1 ? args[1] : "http://127.0.0.1:5080/";
        switch (args.Length > 0 ? args[0] : string.Empty)
        {
            case "arena": Arena(); break;
            case "basics": Basics(); break;
            case "sequences": Sequences(); break;
            // A missing or unknown scene name prints the usage and returns before Frames.Run, so
            // the program ends without running a frame.
            default: Console.WriteLine("usage: Player arena [relay address] | basics | sequences"); return;
        }
        // Never returns; Awake has already run as components were added, and Start and Update
        // begin in the first frame.
        Frames.Run();
    }

    // Returns the Canvas that holds the UI.
    public static GameObject Arena()
    {
        // WorldToScreenPoint divides by Screen.height, so this must be set before any script
        // converts positions; 1920 by 1080 gives a half width of 5 * 1920 / 1080 ≈ 8.89 world
        // units for the default size 5.
        Screen.width = 1920;
        Screen.height = 1080;
        // Placed at z -10 so screen points are measured from it; making it also sets Camera.main.
        new GameObject("Main Camera", typeof(Camera)).transform.position = new Vector3(0, 0, -10);
        new GameObject("Arena", typeof(Arena)).GetComponent<Arena>().arenaBorder = new Vector2(5, 4);

        GameObject prefab = new GameObject("Gladiator");
        // A prefab is never live, so its Gladiator gets no Awake, Start or Update; only its clones
        // run.
        prefab.isPrefab = true;
        prefab.AddComponent<Animator>();
        prefab.AddComponent<Rigidbody2D>().drag = 5;
        // Parented before any clone is made, so Instantiate copies the sprite child along with the
        // prefab.
        new GameObject("Sprite", typeof(SpriteRenderer)).transform.SetParent(prefab.transform);
        // Instantiate on this component clones the whole prefab hierarchy and returns the clone's
        // Gladiator.
        new GameObject("GladiatorManager", typeof(GladiatorManager)).GetComponent<GladiatorManager>().template = prefab.AddComponent<Gladiator>();

        new GameObject("Beast", typeof(Beast), typeof(Animator), typeof(SpriteRenderer));
        new GameObject("SlashEffect", typeof(ParticleSystem), typeof(SlashEffect));
        new GameObject("ChatRetriever", typeof(ChatRetriever));
        new GameObject("VoteEffectManager", typeof(VoteEffectManager));

        // The frames run the scripts in the order they are made here: LeaderBoard's Update before NickViewer's.
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        // Offsets are local to the canvas, which sits at the origin, so the leaderboard stands at
        // (700, 400).
        LeaderBoard leaderBoard = UI<LeaderBoard>("LeaderBoard", canvas, 700, 400);
        leaderBoard.textNames = new Text[7];
        leaderBoard.textKill = new Text[7];
        for (int i = 0; i < 7; i++)
        {
            // Rows go down 40 units each, so row i = 3 is at y -120; kill counts sit 200 units
            // right of their names.
            leaderBoard.textNames[i] = UI<Text>("Name " + (i + 1), leaderBoard.gameObject, 0, -40 * i);
            leaderBoard.textKill[i] = UI<Text>("Kills " + (i + 1), leaderBoard.gameObject, 200, -40 * i);
        }

        CompositionUI composition = UI<CompositionUI>("Composition", canvas, -800, 400);
        composition.text = new Text[] { UI<Text>("Rock", composition.gameObject, 0, 0), UI<Text>("Paper", composition.gameObject, 0, -40), UI<Text>("Scissor", composition.gameObject, 0, -80) };

        NickViewer nicks = UI<NickViewer>("Names", canvas, 0, 0);
        nicks.template = UI<Text>("Name", nicks.gameObject, 0, 0);
        // Hidden so it is not live: it neither prints nor runs, and a clone copies activeSelf, so
        // it stays hidden until SetActive(true).
        nicks.template.gameObject.SetActive(false);
        nicks.first = UI<Image>("First", canvas, 0, 0);
        // A sprite here carries only a name, which is what the frame printout shows for an image.
        nicks.first.sprite = new Sprite { name = "first" };

        WeatherUI weather = UI<WeatherUI>("Weather", canvas, 0, 450);
        weather.icon = UI<Image>("Icon", weather.gameObject, 0, 0);
        weather.shine = UI<Image>("Shine", weather.gameObject, 0, 0);
        weather.shine.sprite = new Sprite { name = "shine" };
        weather.shineTop = UI<Image>("ShineTop", weather.gameObject, 0, 0);
        weather.shineTop.sprite = new Sprite { name = "shineTop" };
        weather.weatherIcons = new Sprite[] { new Sprite { name = "rockBoost" }, new Sprite { name = "sciBoost" }, new Sprite { name = "papBoost" } };

        VoteGenerator votes = UI<VoteGenerator>("Votes", canvas, -700, 0);
        // Read from the program's own folder; a missing file throws here and stops the program
        // before any frame.
        votes.votes = JsonConvert.DeserializeObject<Votes>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Votes.json")));
        votes.generatedVotes = new Votes();
        votes.template = UI<VoteUIElem>("Vote", votes.gameObject, 0, 0);
        votes.template.question = UI<Text>("Question", votes.template.gameObject, 0, 0);
        votes.template.option = UI<Text>("Options", votes.template.gameObject, 0, -40);
        votes.template.vote = UI<Text>("Vote", votes.template.gameObject, 0, -160);
        votes.template.time = UI<Text>("Time", votes.template.gameObject, 200, 0);
        // Hidden only after its child texts exist, so every clone of the template gets its own
        // copies of them.
        votes.template.gameObject.SetActive(false);
        UI<VoteResults>("VoteResults", canvas, 0, 0);
        return canvas;
    }

    public static Basics Basics()
    {
        Basics basics = new GameObject("Basics", typeof(Basics)).GetComponent<Basics>();
        // The printout lists any live object with a SpriteRenderer, at its world position.
        basics.cubeA = new GameObject("cubeA", typeof(SpriteRenderer)).transform;
        basics.cubeA.position = new Vector3(-1, -1, 0);
        basics.cubeB = new GameObject("cubeB", typeof(SpriteRenderer)).transform;
        basics.cubeB.position = new Vector3(2, -1, 0);
        return basics;
    }

    public static Sequences Sequences()
    {
        Sequences sequences = new GameObject("Sequences", typeof(Sequences)).GetComponent<Sequences>();
        // The target starts at the origin, as a new Transform's localPosition is zero.
        sequences.target = new GameObject("target", typeof(SpriteRenderer)).transform;
        return sequences;
    }

    /// <summary>
    /// The object is parented before it is placed, so x and y are offsets from the parent rather
    /// than world coordinates.
    /// </summary>
    static T UI<T>(string name, GameObject parent, float x, float y) where T : Component
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go.AddComponent<T>();
    }
}
