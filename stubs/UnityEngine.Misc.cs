// Stand-in for the Unity engine's smaller parts: RequireComponent, UnityEngine.Networking and UnityEngine.SocialPlatforms.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type requiredComponent;

        public RequireComponent(Type requiredComponent) { this.requiredComponent = requiredComponent; }
    }
}

namespace UnityEngine.Networking
{
    public struct NetworkInstanceId
    {
        private readonly uint value;

        public NetworkInstanceId(uint value) { this.value = value; }

        public static NetworkInstanceId Invalid { get { return new NetworkInstanceId(uint.MaxValue); } }
    }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>Placeholder: the game imports this namespace and uses nothing from it.</summary>
    public enum TimeScope
    {
    }
}
