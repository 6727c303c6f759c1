/*
 * Plain data classes with public auto-properties that describe a lesson: DataLessonDetail wraps a
 * result code and an HData, which carries text and media fields plus lists of question entries
 * (HJsonQS) and answer entries (HJsonAS). Each answer has a radius and a list of HGameData items,
 * and each item has positions, a file path and a boolean.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataLessonDetail
{
    public int resultCode
    {
        get;
        set;
    }

    public HData data
    {
        get;
        set;
    }
}

public class HData
{
    public string name
    {
        get;
        set;
    }

    public string description
    {
        get;
        set;
    }

    public string image
    {
        get;
        set;
    }

    public string video
    {
        get;
        set;
    }

    public List<HJsonQS> questions
    {
        get;
        set;
    }

    public List<HJsonAS> answers
    {
        get;
        set;
    }

    /// <summary>
    /// Typed as object, so any value fits here, and readers must check or cast it before use.
    /// </summary>
    public object characters
    {
        get;
        set;
    }
}

public class HJsonQS
{
    public int id
    {
        get;
        set;
    }

    public string voice
    {
        get;
        set;
    }

    /// <summary>
    /// Unity's Vector3 is why this file imports UnityEngine.
    /// </summary>
    public Vector3 localPos
    {
        get;
        set;
    }

    public string image
    {
        get;
        set;
    }
}


public class HJsonAS
{
    public int id
    {
        get;
        set;
    }

    public float radius
    {
        get;
        set;
    }

    public List<HGameData> resource
    {
        get;
        set;
    }
}

public class HGameData
{
    public List<Vector3> localPos
    {
        get;
        set;
    }

    public string file_path
    {
        get;
        set;
    }

    public bool value
    {
        get;
        set;
    }
}
