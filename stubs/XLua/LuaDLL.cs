// Stand-in for xLua: the Lua C API calls the generated wraps make, on a KeraLua state (Lua 5.4).
using System;
using System.Text;
using KeraLua;

namespace XLua
{
	public enum LuaTypes
	{
		LUA_TNONE = -1,
		LUA_TNIL = 0,
		LUA_TBOOLEAN = 1,
		LUA_TLIGHTUSERDATA = 2,
		LUA_TNUMBER = 3,
		LUA_TSTRING = 4,
		LUA_TTABLE = 5,
		LUA_TFUNCTION = 6,
		LUA_TUSERDATA = 7,
		LUA_TTHREAD = 8,
	}

	public static class LuaDLL
	{
		public delegate int lua_CSFunction(IntPtr L);

		public static class Lua
		{
			static KeraLua.Lua S(IntPtr L)
			{
				return KeraLua.Lua.FromIntPtr(L);
			}

			/// <summary>
			/// Raising a Lua error would unwind over managed frames, so the error travels back as two
			/// results (a marker and the message) and the Lua side of the call raises it.
			/// </summary>
			public static int luaL_error(IntPtr L, string message)
			{
				ObjectTranslatorPool.Instance.Find(L).PushError(L, message);
				return 2;
			}

			public static int lua_gettop(IntPtr L)
			{
				return S(L).GetTop();
			}

			public static void lua_pushboolean(IntPtr L, bool value)
			{
				S(L).PushBoolean(value);
			}

			public static void lua_pushstring(IntPtr L, string value)
			{
				if (value == null)
					S(L).PushNil();
				else
					S(L).PushString(value);
			}

			public static bool lua_toboolean(IntPtr L, int index)
			{
				return S(L).ToBoolean(index);
			}

			public static string lua_tostring(IntPtr L, int index)
			{
				return S(L).IsStringOrNumber(index) ? Encoding.UTF8.GetString(S(L).ToBuffer(index, false)) : null;
			}

			public static byte[] lua_tobytes(IntPtr L, int index)
			{
				return S(L).IsStringOrNumber(index) ? S(L).ToBuffer(index, false) : null;
			}

			public static LuaTypes lua_type(IntPtr L, int index)
			{
				return (LuaTypes)S(L).Type(index);
			}

			public static int xlua_tointeger(IntPtr L, int index)
			{
				return (int)(S(L).IsInteger(index) ? S(L).ToInteger(index) : (long)S(L).ToNumber(index));
			}

			public static uint xlua_touint(IntPtr L, int index)
			{
				return (uint)(S(L).IsInteger(index) ? S(L).ToInteger(index) : (long)S(L).ToNumber(index));
			}
		}
	}
}
