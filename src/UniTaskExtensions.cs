/*
 * Runs a UniTask so failures are logged instead of thrown: the async form returns default(T) on
 * any exception, and the void form starts it without awaiting.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public static class UniTaskExtensions
{
    public static void RunTaskHandlingError<T>(this UniTask<T> task)
    {
        task.RunTaskHandlingErrorAsync().Forget();
    }

    public static async UniTask<T> RunTaskHandlingErrorAsync<T>(this UniTask<T> task)
    {
        try
        {
            return await task;
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
        return default(T);
    }
}
