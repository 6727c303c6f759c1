/*
 * Each test starts the app from a prepared data folder with Game.Start, runs the engine until a
 * named scene loads, then checks PlayerPrefs, the frame rate or the fake server's request log.
 * Folders come ready-made or from a DataFolderWith callback that writes PlayerPrefs before the
 * start.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>The start chain: SplashScene, the server's config, then FirstScene or Home.</summary>
    public class StartTests
    {
        [Fact]
        public void OldProfileKeysAreCopiedOnlyWhenValid()
        {
            // A nonzero old profile id (7) and its token are copied onto the current keys.
            Game.Start(Game.DataFolderWith(() =>
            {
                PlayerPrefs.SetInt("jalnenixKeyProfile.profileid", 7);
                PlayerPrefs.SetString("jalnenixKeyProfile.token", "old-token");
            }));
            Assert.Equal(7, PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1));
            Assert.Equal("old-token", PlayerPrefs.GetString(DataInfo.KEY_TOKEN, ""));

            // With the old id at 0 and an empty old token, the current values 3 and "current" must
            // survive unchanged.
            Game.Start(Game.DataFolderWith(() =>
            {
                PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, 3);
                PlayerPrefs.SetString(DataInfo.KEY_TOKEN, "current");
                PlayerPrefs.SetInt("jalnenixKeyProfile.profileid", 0);
                PlayerPrefs.SetString("jalnenixKeyProfile.token", "");
            }));
            Assert.Equal(3, PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1));
            Assert.Equal("current", PlayerPrefs.GetString(DataInfo.KEY_TOKEN, ""));
        }

        [Fact]
        public void FreshDataFolderGoesToFirstScene()
        {
            // Set to -1 first, so the 100 checked below can only have been set during the start.
            Application.targetFrameRate = -1;
            Game.Start(Game.NewDataFolder());
            Assert.Equal(100, Application.targetFrameRate);   // set by the app's config object as the app starts
            Assert.True(Game.RunUntilScene("FirstScene"));
            Assert.Contains(Game.Server.Log, line => line.Contains("/api/getConfig"));
        }

        [Fact]
        public void KnownTokenGoesHome()
        {
            SplashController.isDoneBanner = false;
            Game.Start(Game.SignedInDataFolder());
            Assert.True(Game.RunUntilScene("Home"));
            Assert.Contains(Game.Server.Log, line => line.Contains("/api/validateToken"));
        }

        [Fact]
        public void UnknownTokenGoesToFirstScene()
        {
            Game.Start(Game.DataFolderWith(() =>
            {
                PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, 1);
                PlayerPrefs.SetString(DataInfo.KEY_TOKEN, "not-a-token");
            }));
            Assert.True(Game.RunUntilScene("FirstScene"));
        }

        [Fact]
        public void ComingBackAfterMoreThanTwoHoursRestartsAtSplash()
        {
            SplashController.isDoneBanner = false;
            Game.Start(Game.SignedInDataFolder());
            Assert.True(Game.RunUntilScene("Home"));
            // lastMinimize is a private nullable DateTime on the APIRequest singleton, set here by
            // reflection to fake time spent in the background.
            FieldInfo lastMinimize = typeof(APIRequest).GetField("lastMinimize", BindingFlags.NonPublic | BindingFlags.Instance);

            EngineHost.Focus(false);
            // One hour away must not return to SplashScene within 5 s; 2.1 hours must.
            lastMinimize.SetValue(APIRequest.instance, (DateTime?)DateTime.Now.AddHours(-1));
            EngineHost.Focus(true);
            Assert.False(Game.RunUntilScene("SplashScene", 5));

            EngineHost.Focus(false);
            lastMinimize.SetValue(APIRequest.instance, (DateTime?)DateTime.Now.AddHours(-2.1));
            EngineHost.Focus(true);
            Assert.True(Game.RunUntilScene("SplashScene"));
        }
    }
}
