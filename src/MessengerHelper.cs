using UnityEngine;

/// <summary>
/// MonoBehavior helper that wraps Messenger.Cleanup() for easy hook on scene unload.
/// </summary>
public sealed class MessengerHelper : MonoBehaviour
{
    void Awake()
    {
        // Kept across scenes so OnLevelWasLoaded runs after every scene load.
        DontDestroyOnLoad( gameObject );
    }

    public void OnLevelWasLoaded( int unused )
    {
        Messenger.Cleanup();
    }
}
