/*
 * Shapes for a config response: key/value/description entries, banners, an integer enable flag, a
 * theme url and a server time string. NodeBanner declares no members.
 */
using System.Collections.Generic;

public class DataConfig{
    public NodeDataConfig data{get;set;}
}

public class NodeDataConfig{
    public List<NodeConfig> configs{get;set;}
    public List<NodeBanner> banners{get;set;}
    public int enable{get;set;}
    public Themes themes{get;set;}
    public string current_time{get;set;}
}

public class NodeConfig{
    public string key{get;set;}
    public string value{get;set;}
    public string description{get;set;}
}

public class NodeBanner{
}

public class Themes{
    public string url{get;set;}
}
