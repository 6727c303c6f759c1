namespace RunnerCategory
{
    /// <summary>
    /// Ground kinds by how the player meets them. canTouch is the ground the turtle runs into (a
    /// hill stuns it); on the last card RunnerCategoryManager switches those colliders off so
    /// nothing can be hit during the ending.
    /// </summary>
    public static class ObjectType
    {
        public const GroundObj.GroundType canTouch = GroundObj.GroundType.Hill;
    }
}
