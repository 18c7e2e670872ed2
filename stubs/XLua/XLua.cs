// Stand-in for xLua: the attributes the game puts on its classes and the hook type of its hot-fix fields.
using System;

namespace XLua
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class HotfixAttribute : Attribute
	{
		public HotfixAttribute() { }
		public HotfixAttribute(HotfixFlag flag) { }
	}

	[Flags]
	public enum HotfixFlag
	{
		Stateless = 0,
		Stateful = 1,
		ValueTypeBoxing = 2,
		IgnoreProperty = 4,
		IgnoreNotPublic = 8,
		Inline = 16,
		IntKey = 32,
	}

	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class LuaCallCSharpAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type) { }
	}

	/// <summary>
	/// A Lua function set as a class's hook for one method.
	/// </summary>
	public class DelegateBridge
	{
		public virtual void __Gen_Delegate_Imp2(object p0, object p1) { }
		public virtual void __Gen_Delegate_Imp3(object p0) { }
	}
}
