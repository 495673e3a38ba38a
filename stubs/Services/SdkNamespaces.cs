// Stand-in for the social, store and ad SDK namespaces that the game's scripts name in using lines but do not call.
namespace Facebook.Unity
{
    public class SdkPlaceholder { }
}

namespace UnityEngine.Purchasing
{
    public class SdkPlaceholder { }
}

namespace UnityEngine.Advertisements
{
    public class SdkPlaceholder { }
}
