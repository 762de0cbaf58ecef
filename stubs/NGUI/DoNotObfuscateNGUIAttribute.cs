// Replacement for NGUI: DoNotObfuscateNGUI, the marker attribute NGUI puts on its AnimationOrTween enums.
using System;

[AttributeUsage(AttributeTargets.All)]
public sealed class DoNotObfuscateNGUIAttribute : Attribute
{
}
