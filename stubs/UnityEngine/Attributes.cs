// Stand-in for Unity's editor and serialization attributes; they mark what the scene stand-in fills.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class HideInInspector : Attribute { }

	/// <summary>
	/// Unity keeps the tooltip text in a tooltip field; this stub drops it.
	/// </summary>
	public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

	public sealed class MultilineAttribute : Attribute
	{
		public MultilineAttribute() { }
	}

	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type type) { m_Type0 = type; }
	}

	public sealed class ExecuteInEditMode : Attribute { }
}
