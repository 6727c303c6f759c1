/*
 * A static list of completed step ids, kept across scene loads.
 */
using System.Collections.Generic;

public class CategoryPointData
{
    public static List<int> idStepCompleted = new List<int>();
}
