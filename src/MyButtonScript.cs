/*
 * Lets a clicked collider invoke a named method on another script after 0.1 seconds, but only
 * while a target is set and isInteractable is true.
 */
using UnityEngine;

public class MyButtonScript : MonoBehaviour
{
    public MonoBehaviour scriptToCall;
    public string methodToInvoke;
    public bool isInteractable = true;

    void Start()
    {
    }

    private void OnMouseUp()
    {
        if (scriptToCall != null && isInteractable)
        {
            scriptToCall.Invoke(methodToInvoke, 0.1f);
        }
    }

    private void onWatchVideoRewardedClicked()
    {
        SoundFxManager.instance.buttonTapSound.Play();
    }
}
