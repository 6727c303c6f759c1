using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
    /// <summary>Starts the game the way the player does, in a fresh data folder of its own.</summary>
    public static class Game
    {
        public static string NewDataFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>A data folder holding the given PlayerPrefs before the game starts.</summary>
        public static string DataFolderWith(Action storeBefore)
        {
            string path = NewDataFolder();
            EngineHost.Reset(path);
            storeBefore();
            PlayerPrefs.Save();
            return path;
        }

        public static void Start(string dataPath)
        {
            PlayerStandIn.PlayerMain.Start(dataPath);
        }
    }
}
