// Stand-in for the Unity engine's smaller parts: attributes, Debug, UnityEngine.Networking and UnityEngine.SocialPlatforms.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }

        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public readonly float height;

        public SpaceAttribute(float height = 8f) { this.height = height; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    /// <summary>Writes to standard error only when the environment variable UNITY_STUB_LOG is set.</summary>
    public static class Debug
    {
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }

        private static void Write(string level, object message)
        {
            if (Environment.GetEnvironmentVariable("UNITY_STUB_LOG") != null) { Console.Error.WriteLine(level + message); }
        }
    }
}

namespace UnityEngine.Networking
{
    public struct NetworkInstanceId
    {
        private readonly uint value;

        public NetworkInstanceId(uint value) { this.value = value; }

        public static NetworkInstanceId Invalid { get { return new NetworkInstanceId(uint.MaxValue); } }

        public uint Value { get { return value; } }
    }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>Placeholder: the game imports this namespace and uses nothing from it.</summary>
    public enum TimeScope
    {
        Today,
        Week,
        AllTime
    }
}
