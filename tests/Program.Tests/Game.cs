using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using GameServerStandIn;
using Newtonsoft.Json.Linq;
using PlayerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
    /// <summary>Starts the game the way the player does, in a fresh data folder of its own, against the
    /// server stand-in running in this process.</summary>
    public static class Game
    {
        static StandInServer server;
        static readonly HttpClient http = new HttpClient();

        /// <summary>Every line the game logged since the last Start.</summary>
        public static readonly List<string> Log = new List<string>();

        public static StandInServer Server
        {
            get
            {
                if (server == null)
                {
                    server = StandInServer.Start();
                    PlayerMain.UseServerPort(server.Port);
                }
                return server;
            }
        }

        /// <summary>A new server stand-in in place of the running one, as a new player run starts it: its state in that
        /// file (null: in memory).</summary>
        public static void RestartServer(string stateFile)
        {
            server?.Dispose();
            server = StandInServer.Start(0, stateFile);
        }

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

        /// <summary>A data folder holding the user id, profile id and token of a sign-in, as the game stores them.</summary>
        public static string SignedInDataFolder(string username = "parent01", string password = "secret01")
        {
            JObject info = Post("login", ("username", username), ("password", password));
            JToken data = info;
            return DataFolderWith(() =>
            {
                PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, (int)data["info"]["id"]);
                PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, (int)data["users"][0]["id"]);
                PlayerPrefs.SetString(DataInfo.KEY_TOKEN, (string)data["access_token"][0]["token"]);
            });
        }

        /// <summary>A new account of its own (so tests don't share server state), signed in: its data folder and ids.</summary>
        public static (string folder, int userId, int profileId, string token) NewAccount(string deviceId = "tests", Action storeBefore = null)
        {
            JObject info = Post("createNewUser", ("deviceid", deviceId), ("level", "1"));
            int userId = (int)info["info"]["id"];
            int profileId = (int)info["users"][0]["id"];
            string token = (string)info["access_token"][0]["token"];
            string folder = DataFolderWith(() =>
            {
                PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userId);
                PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, profileId);
                PlayerPrefs.SetString(DataInfo.KEY_TOKEN, token);
                storeBefore?.Invoke();
            });
            return (folder, userId, profileId, token);
        }

        /// <summary>Starts the game in that data folder and runs it until Home has built its lessons.</summary>
        public static void GoHome(string folder)
        {
            Start(folder);
            SplashController.isDoneBanner = true;
            Assert.True(RunUntilScene("Home"));
            Assert.True(EngineHost.RunUntil(() => HomeManager.instance != null && HomeManager.instance.listLesson.Count > 0, 30));
            EngineHost.RunFor(1);
        }

        /// <summary>POSTs to the server stand-in with the parameters in headers, as APIRequest sends them.</summary>
        public static JObject Post(string path, params (string name, string value)[] headers)
        {
            _ = Server;
            var request = new HttpRequestMessage(HttpMethod.Post, LocalPathUtils.mainURL + path);
            foreach (var (name, value) in headers) request.Headers.TryAddWithoutValidation(name, value);
            request.Content = new FormUrlEncodedContent(new Dictionary<string, string>());
            string body = http.Send(request).Content.ReadAsStringAsync().Result;
            return JObject.Parse(body);
        }

        /// <summary>Starts the program as the player does: data folder, scene table, the first scene (SplashScene).</summary>
        public static void Start(string dataPath, string firstScene = "SplashScene")
        {
            _ = Server;
            Log.Clear();
            PlayerMain.Start(dataPath, () => Application.logMessageReceived += (message, stack, type) => Log.Add(message), firstScene);
        }

        /// <summary>Runs frames until that scene is the active one; false if it wasn't reached in time.</summary>
        public static bool RunUntilScene(string name, float maxGameSeconds = 60)
        {
            return EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == name, maxGameSeconds);
        }

        /// <summary>A player input line: click Type.Method [argument], type Type.field text, wait seconds, say text.</summary>
        public static void Do(string command)
        {
            Commands.Run(command);
        }

        public static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }
    }
}
