using System.Collections.Generic;

namespace TestLoadGame
{
    /// <summary>
    /// The supermarket bundles' server paths, one per platform. The first game of the server's
    /// list is the lobby; every later one goes into the lists, in server order.
    /// </summary>
    public class SupermarketConfig
    {
        public string _bundleFileUrl;
        public string _bundleFileUrlIos;
        public string _bundleFileUrlWindow;
        public List<string> _listBundleUrl = new List<string>();
        public List<string> _listBundleUrlIos = new List<string>();
        public List<string> _listBundleUrlWindow = new List<string>();
    }

    /// <summary>
    /// Local files of the downloaded bundles: the lobby, then the games by their index (game 1 at
    /// index 0).
    /// </summary>
    public class SuperMarketBundleData
    {
        public string _lobbyBundlePath;
        public List<string> _listBundleGamePath = new List<string>();
    }

    /// <summary>
    /// Reply of supermarketgame/list, read with Newtonsoft.Json.
    /// </summary>
    public class ServerResPonse
    {
        public int resultCode { get; set; }
        public List<GameData> data { get; set; }
    }

    /// <summary>
    /// One supermarket game; jsonObj holds its pack_file paths in the shape of an exercise's Data.
    /// </summary>
    public class GameData
    {
        public Data jsonObj { get; set; }
    }

    /// <summary>
    /// Difficulty passed as LorrorixGameLoader.LoadGame's int argument, which the loader does not
    /// read.
    /// </summary>
    public static class LevelDifficulty
    {
        public const int L_EASY = 1;
    }
}
