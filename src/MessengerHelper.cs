/*
 * Keeps its object alive across scene loads and clears the messenger whenever the component is
 * disabled.
 */
using UnityEngine;
 
/// <summary>
/// This component should be added to all scenes using the messenger.
/// It persists across scene loads and cleans up the messenger when disabled.
/// </summary>
public sealed class MessengerHelper : MonoBehaviour {
    private void Awake() {
        DontDestroyOnLoad(gameObject);
    }
    public void OnDisable() {
        Messenger.Cleanup();
    }
}
