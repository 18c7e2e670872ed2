// Stand-in for xLua: C# objects and types seen from Lua (userdata with a metatable a type), the CS namespace, and the generated wraps' registration.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.InteropServices;
using KeraLua;

namespace XLua
{
	public class ObjectTranslatorPool
	{
		public static readonly ObjectTranslatorPool Instance = new ObjectTranslatorPool();
		readonly Dictionary<IntPtr, ObjectTranslator> translators = new Dictionary<IntPtr, ObjectTranslator>();

		internal void Add(IntPtr L, ObjectTranslator translator)
		{
			translators[L] = translator;
		}

		internal void Remove(IntPtr L)
		{
			translators.Remove(L);
		}

		/// <summary>The translator of the state, or of the main state a coroutine runs in.</summary>
		public ObjectTranslator Find(IntPtr L)
		{
			ObjectTranslator t;
			if (translators.TryGetValue(L, out t))
				return t;
			return translators[KeraLua.Lua.FromIntPtr(L).MainThread.Handle];
		}
	}

	public class ObjectTranslator
	{
		readonly KeraLua.Lua lua;
		readonly Dictionary<int, object> objects = new Dictionary<int, object>();
		readonly Dictionary<object, int> ids = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
		readonly List<Delegate> keepAlive = new List<Delegate>();
		readonly Dictionary<Type, int> metatables = new Dictionary<Type, int>();
		readonly Dictionary<Type, int> classes = new Dictionary<Type, int>();
		int nextId = 1;
		int cacheRef, errorRef, wrapRef, metaRef, classRef;

		internal ObjectTranslator(KeraLua.Lua lua)
		{
			this.lua = lua;
			ObjectTranslatorPool.Instance.Add(lua.Handle, this);
			lua.NewTable();
			lua.NewTable();
			lua.PushString("v");
			lua.SetField(-2, "__mode");
			lua.SetMetaTable(-2);
			cacheRef = lua.Ref(LuaRegistry.Index);
			if (lua.DoString(Prelude))
				throw new LuaException(lua.ToString(-1));
			classRef = lua.Ref(LuaRegistry.Index);
			metaRef = lua.Ref(LuaRegistry.Index);
			wrapRef = lua.Ref(LuaRegistry.Index);
			errorRef = lua.Ref(LuaRegistry.Index);
			lua.NewTable();
			lua.PushString("CS");
			lua.SetField(-2, "__ns");
			lua.NewTable();
			PushFunction(Import);
			lua.SetField(-2, "__index");
			lua.PushCopy(-1);
			lua.SetMetaTable(-3);
			lua.Pop(1);
			lua.SetGlobal("CS");
			lua.NewTable();
			PushFunction(Hotfix);
			lua.SetField(-2, "hotfix");
			lua.SetGlobal("xlua");
		}

		// The Lua side: the error marker, the wrapper that raises what luaL_error returned, the
		// metatable of a wrapped type, and the table of a wrapped class.
		const string Prelude = @"
local ERR = {}
local function check(first, ...)
	if first == ERR then error((...), 2) end
	return first, ...
end
local function wrap(cf)
	return function(...) return check(cf(...)) end
end
local function meta(mt, methods, getters, setters, index, newindex)
	mt.__index = function(o, k)
		local m = methods[k]
		if m then return m end
		local g = getters[k]
		if g then return g(o) end
		return index(o, k)
	end
	mt.__newindex = function(o, k, v)
		local s = setters[k]
		if s then s(o, v) else newindex(o, k, v) end
	end
end
local function class(cls, getters, setters, index, newindex, create)
	setmetatable(cls, {
		__index = function(t, k)
			local g = getters[k]
			if g then return g() end
			return index(t, k)
		end,
		__newindex = function(t, k, v)
			local s = setters[k]
			if s then s(v) else newindex(t, k, v) end
		end,
		__call = function(t, ...) return create(t, ...) end,
	})
end
return ERR, wrap, meta, class";

		internal void Dispose()
		{
			ObjectTranslatorPool.Instance.Remove(lua.Handle);
		}

		internal void PushError(IntPtr L, string message)
		{
			KeraLua.Lua s = KeraLua.Lua.FromIntPtr(L);
			s.RawGetInteger(LuaRegistry.Index, errorRef);
			s.PushString(message);
		}

		/// <summary>Pushes a C# function, wrapped so that what luaL_error returned is raised in Lua.</summary>
		internal void PushFunction(LuaDLL.lua_CSFunction fn)
		{
			LuaFunction f = L =>
			{
				try
				{
					return fn(L);
				}
				catch (Exception e)
				{
					PushError(L, "c# exception:" + e.GetBaseException().Message);
					return 2;
				}
			};
			keepAlive.Add(f);
			lua.RawGetInteger(LuaRegistry.Index, wrapRef);
			lua.PushCFunction(f);
			lua.Call(1, 1);
		}

		public void Push(IntPtr L, object o)
		{
			KeraLua.Lua s = KeraLua.Lua.FromIntPtr(L);
			if (o == null || o.Equals(null))
			{
				s.PushNil();
				return;
			}
			switch (o)
			{
				case bool b: s.PushBoolean(b); return;
				case string str: s.PushString(str); return;
				case byte[] bytes: s.PushBuffer(bytes); return;
				case Enum e: s.PushInteger(Convert.ToInt64(e)); return;
				case float f: s.PushNumber(f); return;
				case double d: s.PushNumber(d); return;
				case sbyte or byte or short or ushort or int or uint or long: s.PushInteger(Convert.ToInt64(o)); return;
				case ulong ul: s.PushInteger((long)ul); return;
			}
			int id;
			if (ids.TryGetValue(o, out id))
			{
				s.RawGetInteger(LuaRegistry.Index, cacheRef);
				s.RawGetInteger(-1, id);
				s.Remove(-2);
				if (!s.IsNil(-1))
					return;
				s.Pop(1);
			}
			else
			{
				id = nextId++;
				ids[o] = id;
				objects[id] = o;
			}
			IntPtr block = s.NewUserData(4);
			Marshal.WriteInt32(block, id);
			PushMetatable(s, o.GetType());
			s.SetMetaTable(-2);
			s.RawGetInteger(LuaRegistry.Index, cacheRef);
			s.PushCopy(-2);
			s.RawSetInteger(-2, id);
			s.Pop(1);
		}

		void PushMetatable(KeraLua.Lua s, Type type)
		{
			int r;
			if (!metatables.ContainsKey(type))
			{
				Type wrap = WrapOf(type);
				if (wrap != null)
					wrap.GetMethod("__Register").Invoke(null, new object[] { lua.Handle });
				if (!metatables.ContainsKey(type))
				{
					lua.NewTable();
					PushFunction(IndexObject);
					lua.SetField(-2, "__index");
					PushFunction(NewIndexObject);
					lua.SetField(-2, "__newindex");
					AddCollect();
					metatables[type] = lua.Ref(LuaRegistry.Index);
				}
			}
			r = metatables[type];
			s.RawGetInteger(LuaRegistry.Index, r);
		}

		void AddCollect()
		{
			PushFunction(L =>
			{
				int id = Marshal.ReadInt32(KeraLua.Lua.FromIntPtr(L).ToUserData(1));
				object o;
				if (objects.TryGetValue(id, out o))
				{
					objects.Remove(id);
					ids.Remove(o);
				}
				return 0;
			});
			lua.SetField(-2, "__gc");
		}

		static Type WrapOf(Type type)
		{
			string name = "XLua.CSObjectWrap." + type.FullName.Replace(".", "").Replace("+", "") + "Wrap";
			return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
		}

		static Type FindType(string fullName)
		{
			return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null);
		}

		public object FastGetCSObj(IntPtr L, int index)
		{
			KeraLua.Lua s = KeraLua.Lua.FromIntPtr(L);
			if (s.Type(index) != LuaType.UserData)
				return null;
			object o;
			objects.TryGetValue(Marshal.ReadInt32(s.ToUserData(index)), out o);
			return o;
		}

		public object GetObject(IntPtr L, int index, Type type)
		{
			KeraLua.Lua s = KeraLua.Lua.FromIntPtr(L);
			switch (s.Type(index))
			{
				case LuaType.UserData:
					return FastGetCSObj(L, index);
				case LuaType.Boolean:
					return s.ToBoolean(index);
				case LuaType.String:
					return type == typeof(byte[]) ? (object)s.ToBuffer(index, false) : LuaDLL.Lua.lua_tostring(L, index);
				case LuaType.Number:
					if (type.IsEnum)
						return Enum.ToObject(type, s.ToInteger(index));
					if (type == typeof(object))
						return s.IsInteger(index) ? (object)s.ToInteger(index) : s.ToNumber(index);
					return Convert.ChangeType(s.ToNumber(index), type);
				case LuaType.Function:
					return typeof(Delegate).IsAssignableFrom(type) ? MakeDelegate(type, L, index) : null;
				default:
					return null;
			}
		}

		public void Get<T>(IntPtr L, int index, out T value)
		{
			value = (T)GetObject(L, index, typeof(T));
		}

		public bool Assignable<T>(IntPtr L, int index)
		{
			KeraLua.Lua s = KeraLua.Lua.FromIntPtr(L);
			switch (s.Type(index))
			{
				case LuaType.Nil:
					return !typeof(T).IsValueType;
				case LuaType.UserData:
					return FastGetCSObj(L, index) is T;
				case LuaType.Function:
					return typeof(Delegate).IsAssignableFrom(typeof(T));
				case LuaType.Boolean:
					return typeof(T) == typeof(bool);
				case LuaType.Number:
					return typeof(T).IsPrimitive || typeof(T).IsEnum;
				case LuaType.String:
					return typeof(T) == typeof(string) || typeof(T) == typeof(byte[]);
				default:
					return false;
			}
		}

		public T GetDelegate<T>(IntPtr L, int index) where T : class
		{
			KeraLua.Lua s = KeraLua.Lua.FromIntPtr(L);
			if (s.Type(index) == LuaType.UserData)
				return FastGetCSObj(L, index) as T;
			return s.Type(index) == LuaType.Function ? (T)(object)MakeDelegate(typeof(T), L, index) : null;
		}

		/// <summary>A delegate of the type that calls the Lua function with its arguments.</summary>
		Delegate MakeDelegate(Type type, IntPtr L, int index)
		{
			KeraLua.Lua s = KeraLua.Lua.FromIntPtr(L);
			s.PushCopy(index);
			int reference = s.Ref(LuaRegistry.Index);
			ParameterExpression[] ps = type.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
			Expression call = Expression.Call(Expression.Constant(this), typeof(ObjectTranslator).GetMethod(nameof(CallFunction), BindingFlags.Instance | BindingFlags.NonPublic),
				Expression.Constant(reference), Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))));
			return Expression.Lambda(type, call, ps).Compile();
		}

		/// <summary>Calls the Lua function held at the reference; an error in it is logged.</summary>
		internal void CallFunction(int reference, object[] args)
		{
			int top = lua.GetTop();
			lua.RawGetInteger(LuaRegistry.Index, reference);
			foreach (object a in args)
				Push(lua.Handle, a);
			// An error raised by the Lua function is only written to standard error here, and the
			// delegate returns normally; xLua instead throws a LuaException back to the C# code
			// that invoked the delegate.
			if (lua.PCall(args.Length, 0, 0) != LuaStatus.OK)
				Console.Error.WriteLine("[error] lua: " + lua.ToString(-1));
			lua.SetTop(top);
		}

		internal DelegateBridge Bridge(IntPtr L, int index)
		{
			KeraLua.Lua s = KeraLua.Lua.FromIntPtr(L);
			s.PushCopy(index);
			return new DelegateBridge(this, s.Ref(LuaRegistry.Index));
		}

		/// <summary>CS.a.b: a namespace, or the type of that name (registered by its wrap if it has one).</summary>
		int Import(IntPtr L)
		{
			KeraLua.Lua s = KeraLua.Lua.FromIntPtr(L);
			s.PushString("__ns");
			s.RawGet(1);
			string ns = s.ToString(-1);
			string key = s.ToString(2);
			s.Pop(1);
			string name = ns == "CS" ? key : ns + "." + key;
			Type type = FindType(name);
			if (type != null)
			{
				PushClass(s, type);
			}
			else
			{
				s.NewTable();
				s.PushString(name);
				s.SetField(-2, "__ns");
				s.GetMetaTable(1);
				s.SetMetaTable(-2);
			}
			s.PushCopy(2);
			s.PushCopy(-2);
			s.RawSet(1);
			return 1;
		}

		void PushClass(KeraLua.Lua s, Type type)
		{
			if (!classes.ContainsKey(type))
			{
				Type wrap = WrapOf(type);
				if (wrap != null)
					wrap.GetMethod("__Register").Invoke(null, new object[] { lua.Handle });
				if (!classes.ContainsKey(type))
				{
					lua.NewTable();
					lua.PushCopy(-1);
					lua.NewTable();
					lua.NewTable();
					EndClass(type, (LuaDLL.lua_CSFunction)(L => CreateByReflection(type, L)));
				}
			}
			s.RawGetInteger(LuaRegistry.Index, classes[type]);
		}

		int CreateByReflection(Type type, IntPtr L)
		{
			KeraLua.Lua s = KeraLua.Lua.FromIntPtr(L);
			Push(L, Activator.CreateInstance(type));
			return 1;
		}

		/// <summary>
		/// Stack: class table, its getters, its setters. Sets the class's metatable, keeps the class
		/// and pops the three.
		/// </summary>
		internal void EndClass(Type type, LuaDLL.lua_CSFunction creator)
		{
			int setters = lua.GetTop(), getters = setters - 1, cls = setters - 2;
			lua.PushString(type.FullName);
			lua.SetField(cls, "__xlua_type");
			lua.RawGetInteger(LuaRegistry.Index, classRef);
			lua.PushCopy(cls);
			lua.PushCopy(getters);
			lua.PushCopy(setters);
			PushFunction(L => IndexMember(L, type, null));
			PushFunction(L => NewIndexMember(L, type, null));
			PushFunction(creator);
			lua.Call(6, 0);
			lua.PushCopy(cls);
			classes[type] = lua.Ref(LuaRegistry.Index);
			lua.Pop(3);
		}

		/// <summary>
		/// Stack: metatable, methods, getters, setters of the type's objects. Builds the metatable,
		/// keeps it and pops the four.
		/// </summary>
		internal void EndObject(Type type)
		{
			int setters = lua.GetTop(), getters = setters - 1, methods = setters - 2, mt = setters - 3;
			lua.RawGetInteger(LuaRegistry.Index, metaRef);
			lua.PushCopy(mt);
			lua.PushCopy(methods);
			lua.PushCopy(getters);
			lua.PushCopy(setters);
			PushFunction(IndexObject);
			PushFunction(NewIndexObject);
			lua.Call(6, 0);
			lua.PushCopy(mt);
			AddCollect();
			metatables[type] = lua.Ref(LuaRegistry.Index);
			lua.Pop(4);
		}

		int IndexObject(IntPtr L)
		{
			object o = FastGetCSObj(L, 1);
			return o == null ? 0 : IndexMember(L, o.GetType(), o);
		}

		int NewIndexObject(IntPtr L)
		{
			object o = FastGetCSObj(L, 1);
			return o == null ? 0 : NewIndexMember(L, o.GetType(), o);
		}

		const BindingFlags Members = BindingFlags.Public | BindingFlags.FlattenHierarchy;

		/// <summary>A field, property or method of a type without a wrap, found by reflection.</summary>
		int IndexMember(IntPtr L, Type type, object target)
		{
			KeraLua.Lua s = KeraLua.Lua.FromIntPtr(L);
			string name = s.ToString(2);
			BindingFlags flags = Members | (target == null ? BindingFlags.Static : BindingFlags.Instance);
			FieldInfo f = type.GetField(name, flags);
			if (f != null)
			{
				Push(L, f.GetValue(target));
				return 1;
			}
			PropertyInfo p = type.GetProperty(name, flags);
			if (p != null && p.GetIndexParameters().Length == 0)
			{
				Push(L, p.GetValue(target));
				return 1;
			}
			MethodInfo[] ms = type.GetMethods(flags).Where(m => m.Name == name && !m.IsGenericMethodDefinition).ToArray();
			if (ms.Length == 0)
				return LuaDLL.Lua.luaL_error(L, "no member " + name + " in " + type.FullName);
			PushFunction(C => CallMethod(C, ms, target == null ? 1 : 2));
			return 1;
		}

		int NewIndexMember(IntPtr L, Type type, object target)
		{
			KeraLua.Lua s = KeraLua.Lua.FromIntPtr(L);
			string name = s.ToString(2);
			BindingFlags flags = Members | (target == null ? BindingFlags.Static : BindingFlags.Instance);
			FieldInfo f = type.GetField(name, flags);
			if (f != null)
			{
				f.SetValue(target, GetObject(L, 3, f.FieldType));
				return 0;
			}
			PropertyInfo p = type.GetProperty(name, flags);
			if (p != null && p.CanWrite)
			{
				p.SetValue(target, GetObject(L, 3, p.PropertyType));
				return 0;
			}
			return LuaDLL.Lua.luaL_error(L, "no member " + name + " in " + type.FullName);
		}

		/// <summary>obj:m(...) or Class.m(...): the overload with as many parameters as arguments.</summary>
		int CallMethod(IntPtr L, MethodInfo[] overloads, int first)
		{
			KeraLua.Lua s = KeraLua.Lua.FromIntPtr(L);
			int count = s.GetTop() - first + 1;
			// An overload is chosen only if its parameter count equals the argument count. No
			// defaults are filled and no params array is gathered, unlike xLua's reflection calls.
			// For example, a method with two parameters, the second optional, is not matched by a
			// one-argument call here.
			MethodInfo m = overloads.FirstOrDefault(x => x.GetParameters().Length == count
				&& x.GetParameters().Select((p, i) => Fits(L, first + i, p.ParameterType)).All(ok => ok));
			if (m == null)
				return LuaDLL.Lua.luaL_error(L, "invalid arguments to " + overloads[0].DeclaringType.FullName + "." + overloads[0].Name);
			object target = m.IsStatic ? null : FastGetCSObj(L, 1);
			ParameterInfo[] ps = m.GetParameters();
			object[] args = new object[count];
			for (int i = 0; i < count; i++)
				args[i] = GetObject(L, first + i, ps[i].ParameterType);
			object r;
			try
			{
				r = m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				return LuaDLL.Lua.luaL_error(L, "c# exception:" + e.InnerException);
			}
			if (m.ReturnType == typeof(void))
				return 0;
			Push(L, r);
			return 1;
		}

		/// <summary>Whether the Lua value can be handed to a parameter of the type.</summary>
		bool Fits(IntPtr L, int index, Type type)
		{
			switch (KeraLua.Lua.FromIntPtr(L).Type(index))
			{
				case LuaType.Nil:
					return !type.IsValueType;
				case LuaType.Boolean:
					return type == typeof(bool) || type == typeof(object);
				case LuaType.Number:
					return type.IsPrimitive || type.IsEnum || type == typeof(object);
				case LuaType.String:
					return type == typeof(string) || type == typeof(byte[]) || type == typeof(object);
				case LuaType.Function:
					return typeof(Delegate).IsAssignableFrom(type);
				case LuaType.UserData:
					object o = FastGetCSObj(L, index);
					return o == null || type.IsInstanceOfType(o);
				default:
					return type == typeof(object);
			}
		}

		/// <summary>
		/// xlua.hotfix(class, method, fn) or xlua.hotfix(class, {method = fn}): sets the class's hook
		/// field for the method (__Hotfix0_method, or _c__Hotfix0_ctor for the constructor); nil
		/// takes it off.
		/// </summary>
		int Hotfix(IntPtr L)
		{
			KeraLua.Lua s = KeraLua.Lua.FromIntPtr(L);
			s.GetField(1, "__xlua_type");
			Type type = s.IsString(-1) ? FindType(s.ToString(-1)) : null;
			s.Pop(1);
			if (type == null)
				return LuaDLL.Lua.luaL_error(L, "xlua.hotfix: not a class");
			if (s.Type(2) == LuaType.Table)
			{
				s.PushNil();
				while (s.Next(2))
				{
					string err = SetHook(L, type, s.ToString(-2), -1);
					s.Pop(1);
					if (err != null)
						return LuaDLL.Lua.luaL_error(L, err);
				}
				return 0;
			}
			string error = SetHook(L, type, s.ToString(2), 3);
			return error == null ? 0 : LuaDLL.Lua.luaL_error(L, error);
		}

		string SetHook(IntPtr L, Type type, string method, int index)
		{
			KeraLua.Lua s = KeraLua.Lua.FromIntPtr(L);
			// Only the overload-0 hook field is set here. xLua's hotfix also tries the fields
			// numbered 1 to 99 for the method's other overloads. It maps only ".ctor" to the "_c"
			// prefix, and it clears the hook for any value that is not a function. This stub maps
			// "ctor" as well, and it bridges any value that is not nil.
			string field = method == ".ctor" || method == "ctor" ? "_c__Hotfix0_ctor" : "__Hotfix0_" + method;
			FieldInfo f = type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
			if (f == null)
				return "xlua.hotfix: " + type.FullName + " has no hook for " + method;
			f.SetValue(null, s.IsNil(index) ? null : Bridge(L, index));
			return null;
		}
	}

	public static class Utils
	{
		public const int OBJ_META_IDX = -4;
		public const int METHOD_IDX = -3;
		public const int GETTER_IDX = -2;
		public const int SETTER_IDX = -1;
		public const int CLS_IDX = -3;
		public const int CLS_GETTER_IDX = -2;
		public const int CLS_SETTER_IDX = -1;

		/// <summary>Pushes four tables: the objects' metatable, their methods, getters and setters.</summary>
		public static void BeginObjectRegister(Type type, IntPtr L, ObjectTranslator translator, int metaCount, int methodCount, int getterCount, int setterCount, int typeId)
		{
			KeraLua.Lua s = KeraLua.Lua.FromIntPtr(L);
			s.CreateTable(0, metaCount);
			s.CreateTable(0, methodCount);
			s.CreateTable(0, getterCount);
			s.CreateTable(0, setterCount);
		}

		public static void RegisterFunc(IntPtr L, int index, string name, LuaDLL.lua_CSFunction fn)
		{
			KeraLua.Lua s = KeraLua.Lua.FromIntPtr(L);
			int table = s.AbsIndex(index);
			ObjectTranslatorPool.Instance.Find(L).PushFunction(fn);
			s.SetField(table, name);
		}

		public static void EndObjectRegister(Type type, IntPtr L, ObjectTranslator translator, LuaDLL.lua_CSFunction csIndexer, LuaDLL.lua_CSFunction csNewIndexer, Type baseType, LuaDLL.lua_CSFunction arrayIndexer, LuaDLL.lua_CSFunction arrayNewIndexer)
		{
			// The indexers, base type and array indexers are ignored here, so a wrapped object
			// reaches only its own wrap's methods, getters and setters, then reflection. In xLua
			// these arguments feed the object's __index and __newindex, which fall back to the
			// base type's members and to indexer access.
			translator.EndObject(type);
		}

		/// <summary>Pushes three tables: the class, its static getters and setters.</summary>
		public static void BeginClassRegister(Type type, IntPtr L, LuaDLL.lua_CSFunction creator, int classFieldCount, int staticGetterCount, int staticSetterCount)
		{
			KeraLua.Lua s = KeraLua.Lua.FromIntPtr(L);
			s.NewTable();
			s.CreateTable(0, staticGetterCount);
			s.CreateTable(0, staticSetterCount);
			creators[L] = creator;
		}

		static readonly Dictionary<IntPtr, LuaDLL.lua_CSFunction> creators = new Dictionary<IntPtr, LuaDLL.lua_CSFunction>();

		public static void EndClassRegister(Type type, IntPtr L, ObjectTranslator translator)
		{
			LuaDLL.lua_CSFunction creator = creators[L];
			creators.Remove(L);
			translator.EndClass(type, creator);
		}
	}

	public class LuaException : Exception
	{
		public LuaException(string message) : base(message)
		{
		}
	}
}
