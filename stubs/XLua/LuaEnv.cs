// Stand-in for xLua: LuaEnv, a Lua 5.4 state (KeraLua) with CS, xlua.hotfix and custom loaders for require.
using System;
using System.Collections.Generic;
using KeraLua;

namespace XLua
{
	public class LuaEnv : IDisposable
	{
		public delegate byte[] CustomLoader(ref string filepath);

		readonly KeraLua.Lua lua;
		readonly ObjectTranslator translator;
		readonly List<LuaFunction> loaders = new List<LuaFunction>();

		public LuaEnv()
		{
			lua = new KeraLua.Lua();
			lua.Encoding = System.Text.Encoding.UTF8;
			translator = new ObjectTranslator(lua);
			// print goes to the log, as xLua sends it to Unity's.
			LuaFunction print = L =>
			{
				KeraLua.Lua s = KeraLua.Lua.FromIntPtr(L);
				string[] parts = new string[s.GetTop()];
				for (int i = 0; i < parts.Length; i++)
					parts[i] = s.ToString(i + 1, true);
				s.Pop(parts.Length);
				Console.Error.WriteLine("[lua] " + string.Join("\t", parts));
				return 0;
			};
			loaders.Add(print);
			lua.Register("print", print);
		}

		/// <summary>Adds a searcher to package.searchers, after the preload one.</summary>
		public void AddLoader(CustomLoader loader)
		{
			LuaFunction searcher = L =>
			{
				KeraLua.Lua s = KeraLua.Lua.FromIntPtr(L);
				string name = s.ToString(1);
				byte[] code = loader(ref name);
				if (code == null)
				{
					s.PushString("\n\tno custom loader file '" + name + "'");
					return 1;
				}
				if (s.LoadBuffer(code, "@" + name) != LuaStatus.OK)
					return 1;
				s.PushString(name);
				return 2;
			};
			loaders.Add(searcher);
			lua.GetGlobal("table");
			lua.GetField(-1, "insert");
			lua.GetGlobal("package");
			lua.GetField(-1, "searchers");
			lua.Remove(-2);
			lua.PushInteger(2);
			lua.PushCFunction(searcher);
			lua.Call(3, 0);
			lua.Pop(1);
		}

		/// <summary>Runs a chunk and returns what it returns; an error is thrown as a LuaException.</summary>
		public object[] DoString(string chunk, string chunkName = "chunk")
		{
			int top = lua.GetTop();
			if (lua.LoadString(chunk, chunkName) != LuaStatus.OK || lua.PCall(0, -1, 0) != LuaStatus.OK)
			{
				string message = lua.ToString(-1);
				lua.SetTop(top);
				throw new LuaException(message);
			}
			object[] results = new object[lua.GetTop() - top];
			for (int i = 0; i < results.Length; i++)
				results[i] = translator.GetObject(lua.Handle, top + 1 + i, typeof(object));
			lua.SetTop(top);
			return results;
		}

		public void Dispose()
		{
			translator.Dispose();
			lua.Dispose();
		}
	}
}
