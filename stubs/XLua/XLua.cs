// Stand-in for xLua: the attributes the game puts on its classes and DelegateBridge, the hook a hot fix sets.
using System;
using KeraLua;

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
	}

	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class LuaCallCSharpAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type) { }
	}

	/// <summary>
	/// A Lua function that xlua.hotfix set as a class's hook for one method; the game's code calls it
	/// in place of the method's own body.
	/// </summary>
	public class DelegateBridge
	{
		readonly ObjectTranslator translator;
		readonly int reference;

		internal DelegateBridge(ObjectTranslator translator, int reference)
		{
			this.translator = translator;
			this.reference = reference;
		}

		internal void Call(params object[] args)
		{
			translator.CallFunction(reference, args);
		}

		public void __Gen_Delegate_Imp2(object p0, object p1)
		{
			Call(p0, p1);
		}

		public void __Gen_Delegate_Imp3(object p0)
		{
			Call(p0);
		}
	}
}
