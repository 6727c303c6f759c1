using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class SplashTests
    {
        [Fact]
        public void OldProfileKeysAreCopiedOnlyWhenValid()
        {
            Game.Start(Game.DataFolderWith(() =>
            {
                PlayerPrefs.SetInt("jalnenixKeyProfile.profileid", 7);
                PlayerPrefs.SetString("jalnenixKeyProfile.token", "old-token");
            }));
            EngineHost.Step();
            Assert.Equal(7, PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1));
            Assert.Equal("old-token", PlayerPrefs.GetString(DataInfo.KEY_TOKEN, ""));

            Game.Start(Game.DataFolderWith(() =>
            {
                PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, 3);
                PlayerPrefs.SetString(DataInfo.KEY_TOKEN, "current");
                PlayerPrefs.SetInt("jalnenixKeyProfile.profileid", 0);
                PlayerPrefs.SetString("jalnenixKeyProfile.token", "");
            }));
            EngineHost.Step();
            Assert.Equal(3, PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1));
            Assert.Equal("current", PlayerPrefs.GetString(DataInfo.KEY_TOKEN, ""));
        }
    }
}
