// Stands in for the Facebook SDK for Unity (Facebook.Unity): initialises at once and only counts activations.
namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isGameShown);

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static int ActivationCount { get; private set; }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            ActivationCount++;
        }
    }
}
