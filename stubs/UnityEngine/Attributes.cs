// Stand-in for the Unity engine: the inspector attributes and the enums the scripts use.
using System;

namespace UnityEngine
{
    public sealed class HideInInspector : Attribute
    {
    }

    public sealed class AddComponentMenu : Attribute
    {
        /// <summary>
        /// The menu name is ignored in this stub; Unity keeps it for the Add Component menu.
        /// </summary>
        public AddComponentMenu(string menuName)
        {
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public enum KeyCode
    {
        Space = 32,
        A = 97,
        G = 103
    }

    public enum TouchPhase
    {
        Began = 0,
        Ended = 3
    }

    public enum WrapMode
    {
        Loop = 2,
        PingPong = 4
    }

    public enum PlayMode
    {
        StopAll = 4
    }

    public enum TextAnchor
    {
        UpperCenter = 1
    }
}
