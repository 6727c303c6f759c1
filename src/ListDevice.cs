/*
 * DataListDevice wraps a list of Devices, each with id, model and OS strings.
 */
using System.Collections.Generic;

public class DataListDevice {
    public List<Devices> devices { get; set; }
}

public class Devices {
    public string device_id { get; set; }
    public string device_model { get; set; }
    public string os { get; set; } 
}
