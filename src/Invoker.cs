using System.Collections;
using UnityEngine;

/// <summary>
/// Calls an Invokable after a delay, for callers that are not MonoBehaviours or that want no
/// coroutine of their own. The delay is in real seconds, so it also runs out while the game is
/// paused. The coroutines run on a helper object in the current scene, so calls still pending
/// when the scene unloads are dropped with it.
/// </summary>
public static class Invoker
{
    private static InvokerBehaviour invokerBehaviour;

    public static void InvokeDelayed(Invokable action, float delaySeconds)
    {
        if (invokerBehaviour == null)
        {
            invokerBehaviour = new GameObject("Invoker").AddComponent<InvokerBehaviour>();
        }

        invokerBehaviour.StartCoroutine(InvokeAfterDelay(action, delaySeconds));
    }

    private static IEnumerator InvokeAfterDelay(Invokable action, float delaySeconds)
    {
        yield return new WaitForSecondsRealtime(delaySeconds);

        action();
    }

    /// <summary>
    /// Runs the Invoker's coroutines.
    /// </summary>
    private class InvokerBehaviour : MonoBehaviour
    {
    }
}
