/*
 * Plain data classes: a list of live game steps, each with an id, an appearance time and a ranking
 * time.
 */
using System.Collections.Generic;
using UnityEngine;

public class DatasGameLive
{
    public List<GameLiveStep> datas { get; set; }
}

public class GameLiveStep
{
    public int id { get; set; }
    public int appearanceTime { get; set; }
    public int rankingTime { get; set; }
}
