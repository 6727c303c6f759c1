// Stand-in for the AndroidRuntimePermissions plug-in: RequestPermissions (only what the game's scripts call).
// Every permission asked for is granted.
public static class AndroidRuntimePermissions
{
    public enum Permission { Denied = 0, Granted = 1, ShouldAsk = 2 }

    public static Permission[] RequestPermissions(params string[] permissions)
    {
        var result = new Permission[permissions == null ? 0 : permissions.Length];
        for (int i = 0; i < result.Length; i++)
            result[i] = Permission.Granted;
        return result;
    }
}
