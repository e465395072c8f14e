using UnityEngine;

/// <summary>
/// Holds the lobby's sounds; Awake makes it the instance the other scripts play them through.
/// </summary>
public class SoundFxManager : MonoBehaviour
{
    public static SoundFxManager instance = null;

    public AudioSource buttonTapSound;
    public AudioSource instructionChageSound;

    private void Awake()
    {
        instance = this;
    }
}
