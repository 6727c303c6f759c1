// Stand-in for the Unity player: does the player's part of starting the game (DESIGN.md, "The start").
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PlayerStandIn
{
    public static class PlayerMain
    {
        /// <summary>The server stand-in's state, kept in the data folder so that the next start with it goes on.</summary>
        public const string StateFile = "StandInServer.json";

        public static int Main(string[] args)
        {
            string dataPath = Path.Combine(Environment.CurrentDirectory, "PlayerData");
            string firstScene = "SplashScene";
            for (int i = 0; i < args.Length - 1; i++)
                if (args[i] == "--data") dataPath = args[i + 1];
                else if (args[i] == "--scene") firstScene = args[i + 1];
            Directory.CreateDirectory(dataPath);

            StandInServer server = null;
            int port = StandInServer.DefaultPort();
            if (!StandInServer.IsRunning(port)) server = StandInServer.Start(port, Path.Combine(dataPath, StateFile));
            UseServerPort(port);

            Start(dataPath, null, firstScene);
            var input = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null) input.Add(line);
                input.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();

            while (!input.IsCompleted)
            {
                if (input.TryTake(out string command, 33))
                    Commands.Run(command);
                else
                    EngineHost.Step();
            }
            EngineHost.Quit();
            server?.Dispose();
            return 0;
        }

        /// <summary>Points the game's own server URLs (LocalPathUtils, on this machine) at the stand-in's port.</summary>
        public static void UseServerPort(int port)
        {
            foreach (FieldInfo field in typeof(LocalPathUtils).GetFields(BindingFlags.Public | BindingFlags.Static))
                if (field.FieldType == typeof(string) && field.GetValue(null) is string url)
                    field.SetValue(null, Regex.Replace(url, @"^(https?://127\.0\.0\.1:)\d+", "${1}" + port));
        }

        /// <summary>What the player does before the first frame: the data folder, the scene table, the first scene
        /// (SplashScene unless the build settings name another).</summary>
        public static void Start(string dataPath, Action afterReset = null, string firstScene = "SplashScene")
        {
            EngineHost.Reset(dataPath);
            afterReset?.Invoke();
            SceneManager.sceneLoaded += (scene, mode) => Debug.Log("[scene] loaded " + scene.name + " (" + mode + ")");
            SceneManager.sceneUnloaded += scene => Debug.Log("[scene] unloaded " + scene.name);
            SceneTable.Register();
            SceneManager.LoadScene(firstScene);
        }
    }
}
