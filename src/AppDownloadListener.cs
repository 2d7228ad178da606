/*
 * Implements the SDK's app-download callback interface with empty handlers, so download progress,
 * failure, pause, completion, idle and install notifications are accepted and ignored without
 * touching game state.
 */
using ByteDance.Union;
using UnityEngine;

public class AppDownloadListener : IAppDownloadListener
{
    public void OnDownloadActive(long totalBytes, long currBytes, string fileName, string appName)
    {
    }

    public void OnDownloadFailed(long totalBytes, long currBytes, string fileName, string appName)
    {
    }

    public void OnDownloadFinished(long totalBytes, string fileName, string appName)
    {
    }

    public void OnDownloadPaused(long totalBytes, long currBytes, string fileName, string appName)
    {
    }

    public void OnIdle()
    {
    }

    public void OnInstalled(string fileName, string appName)
    {
    }
}
