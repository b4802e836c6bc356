/*
 * Tells the Facebook SDK that the app is active on the first Awake and on every resume from pause,
 * initializing the SDK first if it is not ready.
 */
using UnityEngine;

using Facebook.Unity;

public class FBTracker : MonoBehaviour
{
    private static InitDelegate onInitComplete;
    private static bool hasInit = false;

    private void Awake()
    {
        // The flag is static, so only the first instance to wake does this; later instances still
        // react to resume.
        if (!hasInit)
        {
            hasInit = true;
            CheckCondition();
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            CheckCondition();
        }
    }

    private void CheckCondition()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            onInitComplete = delegate()
            {
                FB.ActivateApp();
            };

            FB.Init(onInitComplete, null);
        }
    }
}
