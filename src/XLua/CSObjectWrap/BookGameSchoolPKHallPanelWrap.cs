/*
 * Exposes BookGame.SchoolPKHallPanel to Lua through xLua: __Register fills the Lua-side method,
 * getter and setter tables and the class table with static callbacks, and each callback then
 * serves one Lua access. Every instance callback finds the ObjectTranslator for the calling Lua
 * state, reads the panel from stack slot 1 (the receiver of a colon call), converts the remaining
 * slots to C# values, and calls the matching panel member. Overloaded members (reqRank,
 * showRankWindow, showMvpPanel) are resolved by argument count and Lua types, trying the longest
 * signature first. Any C# exception is turned into a Lua error carrying the exception text, so Lua
 * callers see a failure instead of a crash of the host.
 */
using System;

using UnityEngine;
using XLua;

using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;

namespace XLua.CSObjectWrap
{
    /// <summary>
    /// Holds only static callbacks and keeps no state of its own; all state lives in the wrapped
    /// panel and in the translator tied to each Lua state.
    /// </summary>
    public class BookGameSchoolPKHallPanelWrap
    {
		
        /// <summary>
        /// Must run once per Lua state before Lua touches SchoolPKHallPanel, because it is what
        /// binds the Lua names to the callbacks below; names not registered here are invisible to
        /// Lua.
        /// </summary>
        public static void __Register(RealStatePtr L)
        {
			// The translator is looked up per Lua state, so the same callbacks can serve several
			// Lua states without sharing object maps.
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(BookGame.SchoolPKHallPanel);
			// The counts 13, 5 and 5 equal the numbers of methods, getters and setters registered
			// below; when a member is added or removed, these numbers should change with it.
			Utils.BeginObjectRegister(type, L, translator, 0, 13, 5, 5, -1);
			
			
            
			// Each string here is the exact name Lua uses, so a Lua call such as
			// panel:showPanel(true) reaches _m_showPanel; renaming a string breaks every Lua
			// script that uses the old name.
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "showPanel", _m_showPanel);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "reqQuitSchoolPkHall", _m_reqQuitSchoolPkHall);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "reqMatchList", _m_reqMatchList);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "recSchoolPKCreateMatchStudent", _m_recSchoolPKCreateMatchStudent);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "recMatchList", _m_recMatchList);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "reqEnterMatch", _m_reqEnterMatch);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "recEnterMatch", _m_recEnterMatch);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "reqSignup", _m_reqSignup);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "reqCancelSignup", _m_reqCancelSignup);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "setMatchPeoCount", _m_setMatchPeoCount);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "reqRank", _m_reqRank);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "showRankWindow", _m_showRankWindow);
            Utils.RegisterFunc(L, Utils.METHOD_IDX, "showMvpPanel", _m_showMvpPanel);
            
			// Getters and setters are registered under the same five names, so each of these
			// fields is both readable and writable from Lua.
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "prefabHallCell", _g_get_prefabHallCell);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "prefabRankCell", _g_get_prefabRankCell);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "mvpPanel", _g_get_mvpPanel);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "onRecMatchList", _g_get_onRecMatchList);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "toggles", _g_get_toggles);
            
			// A field listed among the getters but left out here would become read-only in Lua.
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "prefabHallCell", _s_set_prefabHallCell);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "prefabRankCell", _s_set_prefabRankCell);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "mvpPanel", _s_set_mvpPanel);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "onRecMatchList", _s_set_onRecMatchList);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "toggles", _s_set_toggles);
            
			// The null arguments add no indexer callbacks, so member lookup from Lua goes only
			// through the names registered above.
			Utils.EndObjectRegister(type, L, translator, null, null,
			    null, null, null);

		    // Registers __CreateInstance as the constructor, plus one static getter and one static
		    // setter, both for instance.
		    Utils.BeginClassRegister(type, L, __CreateInstance, 1, 1, 1);
			// The static instance field is reached from the class table, not from an object, so
			// its getter and setter find no receiver on the stack.
			Utils.RegisterFunc(L, Utils.CLS_GETTER_IDX, "instance", _g_get_instance);
            
			Utils.RegisterFunc(L, Utils.CLS_SETTER_IDX, "instance", _s_set_instance);
            
			Utils.EndClassRegister(type, L, translator);
        }
        
        /// <summary>
        /// Handles a Lua constructor call such as BookGame.SchoolPKHallPanel() and only supports
        /// the parameterless constructor.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            
			try {
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				// When Lua calls the class table, that table itself sits in slot 1, so a stack
				// height of exactly 1 means no constructor arguments were passed; any extra
				// argument skips this branch and ends in the invalid-arguments error.
				if(LuaAPI.lua_gettop(L) == 1)
				{
					
					BookGame.SchoolPKHallPanel gen_ret = new BookGame.SchoolPKHallPanel();
					// Pushing the new panel gives Lua a reference through the translator, and
					// returning 1 tells Lua that one result is on the stack.
					translator.Push(L, gen_ret);
                    
					return 1;
				}
			} catch(System.Exception gen_e) {
				// The exception's full text, including its stack trace, goes into the Lua error
				// message.
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
            // Reached only when the argument count did not match, not when the constructor threw.
            return LuaAPI.luaL_error(L, "invalid arguments to BookGame.SchoolPKHallPanel constructor!");
            
        }
        
        /// <summary>
        /// Lua calls this as panel:showPanel(flag); slot 1 is the panel and slot 2 the flag.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_showPanel(RealStatePtr L)
        {
		    try {
            	ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                // FastGetCSObj takes the C# object behind the userdata in slot 1; calling with a
                // dot instead of a colon moves the arguments down one slot and leaves the wrong
                // value here.
                BookGame.SchoolPKHallPanel gen_to_be_invoked = (BookGame.SchoolPKHallPanel)translator.FastGetCSObj(L, 1);
            
            
            
                // lua_toboolean yields false only for nil and false, so a missing argument hides
                // the panel and any number or string, including 0, shows it.
                bool _show = LuaAPI.lua_toboolean(L, 2);
                
                gen_to_be_invoked.showPanel( _show );
            
            
                
                // Returning 0 means Lua receives no results, matching the void method.
                return 0;
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Uses only the receiver in slot 1; any further Lua arguments are ignored rather than
        /// rejected.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_reqQuitSchoolPkHall(RealStatePtr L)
        {
		    try {
            	ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                BookGame.SchoolPKHallPanel gen_to_be_invoked = (BookGame.SchoolPKHallPanel)translator.FastGetCSObj(L, 1);
            
            
                
                gen_to_be_invoked.reqQuitSchoolPkHall(  );
            
            
                
                return 0;
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Like the quit request, this needs only the receiver, and extra arguments pass silently.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_reqMatchList(RealStatePtr L)
        {
		    try {
            	ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                BookGame.SchoolPKHallPanel gen_to_be_invoked = (BookGame.SchoolPKHallPanel)translator.FastGetCSObj(L, 1);
            
            
                
                gen_to_be_invoked.reqMatchList(  );
            
            
                
                return 0;
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Takes an integer code from slot 2 and a raw byte payload from slot 3, letting Lua
        /// forward a reply's status and body to the panel unchanged.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_recSchoolPKCreateMatchStudent(RealStatePtr L)
        {
		    try {
            	ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                BookGame.SchoolPKHallPanel gen_to_be_invoked = (BookGame.SchoolPKHallPanel)translator.FastGetCSObj(L, 1);
            
            
                // Lua's integer conversion gives 0 for a value that is not a number, so a missing
                // code reaches the panel as 0.
                int iErrCode = LuaAPI.xlua_tointeger(L, 2);
                // lua_tobytes reads the Lua string in slot 3 as bytes, so binary data with
                // embedded zero bytes passes intact.
                byte[] bChMsg = LuaAPI.lua_tobytes(L, 3);
                
                gen_to_be_invoked.recSchoolPKCreateMatchStudent( iErrCode, bChMsg );
            
            
                
                return 0;
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Same slot layout as recSchoolPKCreateMatchStudent: code in slot 2, byte payload in slot
        /// 3.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_recMatchList(RealStatePtr L)
        {
		    try {
            	ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                BookGame.SchoolPKHallPanel gen_to_be_invoked = (BookGame.SchoolPKHallPanel)translator.FastGetCSObj(L, 1);
            
            
                int iErrCode = LuaAPI.xlua_tointeger(L, 2);
                byte[] bChMsg = LuaAPI.lua_tobytes(L, 3);
                
                gen_to_be_invoked.recMatchList( iErrCode, bChMsg );
            
            
                
                return 0;
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// The match ID is read from slot 2 as an unsigned 32-bit value before the request is made.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_reqEnterMatch(RealStatePtr L)
        {
		    try {
            	ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                BookGame.SchoolPKHallPanel gen_to_be_invoked = (BookGame.SchoolPKHallPanel)translator.FastGetCSObj(L, 1);
            
            
                uint matchID = LuaAPI.xlua_touint(L, 2);
                
                gen_to_be_invoked.reqEnterMatch( matchID );
            
            
                
                return 0;
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Same code-plus-bytes layout as the other rec methods, with the payload handed over
        /// without being decoded here.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_recEnterMatch(RealStatePtr L)
        {
		    try {
            	ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                BookGame.SchoolPKHallPanel gen_to_be_invoked = (BookGame.SchoolPKHallPanel)translator.FastGetCSObj(L, 1);
            
            
                int iErrCode = LuaAPI.xlua_tointeger(L, 2);
                byte[] bChMsg = LuaAPI.lua_tobytes(L, 3);
                
                gen_to_be_invoked.recEnterMatch( iErrCode, bChMsg );
            
            
                
                return 0;
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// GetObject converts slot 2 to SchoolPKMatchInfo through the translator, so Lua must pass
        /// an object the translator can map to that type.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_reqSignup(RealStatePtr L)
        {
		    try {
            	ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                BookGame.SchoolPKHallPanel gen_to_be_invoked = (BookGame.SchoolPKHallPanel)translator.FastGetCSObj(L, 1);
            
            
                BookMsg.SchoolPKMatchInfo info = (BookMsg.SchoolPKMatchInfo)translator.GetObject(L, 2, typeof(BookMsg.SchoolPKMatchInfo));
                
                gen_to_be_invoked.reqSignup( info );
            
            
                
                return 0;
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Uses the same conversion as reqSignup; the cancel request takes the same
        /// SchoolPKMatchInfo shape from slot 2.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_reqCancelSignup(RealStatePtr L)
        {
		    try {
            	ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                BookGame.SchoolPKHallPanel gen_to_be_invoked = (BookGame.SchoolPKHallPanel)translator.FastGetCSObj(L, 1);
            
            
                BookMsg.SchoolPKMatchInfo info = (BookMsg.SchoolPKMatchInfo)translator.GetObject(L, 2, typeof(BookMsg.SchoolPKMatchInfo));
                
                gen_to_be_invoked.reqCancelSignup( info );
            
            
                
                return 0;
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Argument order matters: slot 2 is passed as count and slot 3 as enteCount, and swapping
        /// them in Lua swaps the two values silently.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_setMatchPeoCount(RealStatePtr L)
        {
		    try {
            	ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
            
                BookGame.SchoolPKHallPanel gen_to_be_invoked = (BookGame.SchoolPKHallPanel)translator.FastGetCSObj(L, 1);
            
            
                uint count = LuaAPI.xlua_touint(L, 2);
                uint enteCount = LuaAPI.xlua_touint(L, 3);
                
                gen_to_be_invoked.setMatchPeoCount( count, enteCount );
            
            
                
                return 0;
            } catch (System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// reqRank has two C# overloads, and this callback picks one by stack height and by
        /// checking that the arguments are Lua numbers.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_reqRank(RealStatePtr L)
        {
            
			try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                // Three slots means receiver plus two numbers, so panel:reqRank(1, 42) takes this
                // branch and passes sType 1 and matcId 42.
                if(gen_param_count == 3&& (LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TNUMBER)&& (LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TNUMBER))
                {
                    BookGame.SchoolPKHallPanel gen_to_be_invoked = (BookGame.SchoolPKHallPanel)translator.FastGetCSObj(L, 1);
                    // The cast to byte keeps only the low eight bits; in an unchecked context 300
                    // becomes 44 (300 minus 256).
                    byte sType = (byte)LuaAPI.xlua_tointeger(L, 2);
                    int matcId = LuaAPI.xlua_tointeger(L, 3);
                    gen_to_be_invoked.reqRank( sType, matcId );
                    
                    
                    
                    return 0;
                }
                // Two slots with a number in slot 2 select the one-argument overload; a string in
                // place of the number matches neither branch.
                if(gen_param_count == 2&& (LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TNUMBER))
                {
                    BookGame.SchoolPKHallPanel gen_to_be_invoked = (BookGame.SchoolPKHallPanel)translator.FastGetCSObj(L, 1);
                    byte sType = (byte)LuaAPI.xlua_tointeger(L, 2);
                    gen_to_be_invoked.reqRank( sType );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            
            // Reached when no branch matched, for example reqRank("1") or reqRank with no
            // arguments, and reports it as a Lua error.
            return LuaAPI.luaL_error(L, "invalid arguments to BookGame.SchoolPKHallPanel.reqRank!");
            
        }
        
        /// <summary>
        /// Maps Lua calls onto four showRankWindow overloads taking show, then optionally parent, x
        /// and width, picked by how many arguments are given.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_showRankWindow(RealStatePtr L)
        {
            
			try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                // The five-slot case is tested first; each branch needs a boolean in slot 2 and a
                // value assignable to GameObject in slot 3, so panel:showRankWindow(1, go) fails
                // because 1 is not a boolean.
                if(gen_param_count == 5&& (LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TBOOLEAN)&& translator.Assignable<UnityEngine.GameObject>(L, 3)&& (LuaAPI.lua_type(L, 4) == LuaTypes.LUA_TNUMBER)&& (LuaAPI.lua_type(L, 5) == LuaTypes.LUA_TNUMBER))
                {
                    BookGame.SchoolPKHallPanel gen_to_be_invoked = (BookGame.SchoolPKHallPanel)translator.FastGetCSObj(L, 1);
                    bool show = LuaAPI.lua_toboolean(L, 2);
                    UnityEngine.GameObject parent = (UnityEngine.GameObject)translator.GetObject(L, 3, typeof(UnityEngine.GameObject));
                    int x = LuaAPI.xlua_tointeger(L, 4);
                    int width = LuaAPI.xlua_tointeger(L, 5);
                    gen_to_be_invoked.showRankWindow( show, parent, x, width );
                    
                    
                    
                    return 0;
                }
                // panel:showRankWindow(true, go, 10) has four slots and lands here, leaving width
                // to the C# overload's default handling.
                if(gen_param_count == 4&& (LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TBOOLEAN)&& translator.Assignable<UnityEngine.GameObject>(L, 3)&& (LuaAPI.lua_type(L, 4) == LuaTypes.LUA_TNUMBER))
                {
                    BookGame.SchoolPKHallPanel gen_to_be_invoked = (BookGame.SchoolPKHallPanel)translator.FastGetCSObj(L, 1);
                    bool show = LuaAPI.lua_toboolean(L, 2);
                    UnityEngine.GameObject parent = (UnityEngine.GameObject)translator.GetObject(L, 3, typeof(UnityEngine.GameObject));
                    int x = LuaAPI.xlua_tointeger(L, 4);
                    gen_to_be_invoked.showRankWindow( show, parent, x );
                    
                    
                    
                    return 0;
                }
                // With only a boolean and a parent, neither x nor width is read from Lua.
                if(gen_param_count == 3&& (LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TBOOLEAN)&& translator.Assignable<UnityEngine.GameObject>(L, 3))
                {
                    BookGame.SchoolPKHallPanel gen_to_be_invoked = (BookGame.SchoolPKHallPanel)translator.FastGetCSObj(L, 1);
                    bool show = LuaAPI.lua_toboolean(L, 2);
                    UnityEngine.GameObject parent = (UnityEngine.GameObject)translator.GetObject(L, 3, typeof(UnityEngine.GameObject));
                    gen_to_be_invoked.showRankWindow( show, parent );
                    
                    
                    
                    return 0;
                }
                // A single boolean selects the one-argument overload; unlike showPanel, here a
                // missing or non-boolean flag is rejected instead of read as false.
                if(gen_param_count == 2&& (LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TBOOLEAN))
                {
                    BookGame.SchoolPKHallPanel gen_to_be_invoked = (BookGame.SchoolPKHallPanel)translator.FastGetCSObj(L, 1);
                    bool show = LuaAPI.lua_toboolean(L, 2);
                    gen_to_be_invoked.showRankWindow( show );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            
            // Raised when the count or types match none of the four overloads, such as a number
            // given for the parent.
            return LuaAPI.luaL_error(L, "invalid arguments to BookGame.SchoolPKHallPanel.showRankWindow!");
            
        }
        
        /// <summary>
        /// Chooses between a show-only overload and one that also takes a close callback.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_showMvpPanel(RealStatePtr L)
        {
            
			try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                // The callback overload is chosen only when slot 3 can be assigned to
                // System.Action, such as a Lua function.
                if(gen_param_count == 3&& (LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TBOOLEAN)&& translator.Assignable<System.Action>(L, 3))
                {
                    BookGame.SchoolPKHallPanel gen_to_be_invoked = (BookGame.SchoolPKHallPanel)translator.FastGetCSObj(L, 1);
                    bool show = LuaAPI.lua_toboolean(L, 2);
                    // GetDelegate wraps the Lua value in slot 3 as a C# Action, so the panel can
                    // later call back into Lua.
                    System.Action closeCallback = translator.GetDelegate<System.Action>(L, 3);
                    gen_to_be_invoked.showMvpPanel( show, closeCallback );
                    
                    
                    
                    return 0;
                }
                // With only the flag, the panel is called without any close callback.
                if(gen_param_count == 2&& (LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TBOOLEAN))
                {
                    BookGame.SchoolPKHallPanel gen_to_be_invoked = (BookGame.SchoolPKHallPanel)translator.FastGetCSObj(L, 1);
                    bool show = LuaAPI.lua_toboolean(L, 2);
                    gen_to_be_invoked.showMvpPanel( show );
                    
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            
            // Reports argument shapes no overload accepts, such as a non-boolean first argument.
            return LuaAPI.luaL_error(L, "invalid arguments to BookGame.SchoolPKHallPanel.showMvpPanel!");
            
        }
        
        
        /// <summary>
        /// Reads the static instance field; there is no receiver, so nothing is read from the stack
        /// before pushing.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_instance(RealStatePtr L)
        {
		    try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			
                // Whatever the field holds, including null, is pushed, and the return of 1 reports
                // exactly that one value.
                translator.Push(L, BookGame.SchoolPKHallPanel.instance);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Instance getter: slot 1 is the panel and the field value is pushed as the single result.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_prefabHallCell(RealStatePtr L)
        {
		    try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				BookGame.SchoolPKHallPanel gen_to_be_invoked = (BookGame.SchoolPKHallPanel)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.prefabHallCell);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // The result count stays 1 even though the push happens inside the try, because the
            // catch path returns through luaL_error instead.
            return 1;
        }
        
        /// <summary>
        /// Same pattern as prefabHallCell: read the panel from slot 1, push the field, return one
        /// value.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_prefabRankCell(RealStatePtr L)
        {
		    try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				BookGame.SchoolPKHallPanel gen_to_be_invoked = (BookGame.SchoolPKHallPanel)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.prefabRankCell);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Pushes the mvpPanel object from the panel in slot 1.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_mvpPanel(RealStatePtr L)
        {
		    try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				BookGame.SchoolPKHallPanel gen_to_be_invoked = (BookGame.SchoolPKHallPanel)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.mvpPanel);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Pushes the current onRecMatchList delegate so Lua can read what the panel holds.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_onRecMatchList(RealStatePtr L)
        {
		    try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				BookGame.SchoolPKHallPanel gen_to_be_invoked = (BookGame.SchoolPKHallPanel)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.onRecMatchList);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        /// <summary>
        /// Pushes the toggles object from the panel in slot 1.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_toggles(RealStatePtr L)
        {
		    try {
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				BookGame.SchoolPKHallPanel gen_to_be_invoked = (BookGame.SchoolPKHallPanel)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.toggles);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        
        /// <summary>
        /// Static setter: with no receiver, the new value is in slot 1 rather than slot 2.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_instance(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // GetObject converts slot 1 to SchoolPKHallPanel, so Lua can replace the shared
			    // instance with a panel it obtained elsewhere.
			    BookGame.SchoolPKHallPanel.instance = (BookGame.SchoolPKHallPanel)translator.GetObject(L, 1, typeof(BookGame.SchoolPKHallPanel));
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        /// <summary>
        /// Instance setters read the receiver from slot 1 and the new value from slot 2, and push
        /// nothing back.
        /// </summary>
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_prefabHallCell(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    BookGame.SchoolPKHallPanel gen_to_be_invoked = (BookGame.SchoolPKHallPanel)translator.FastGetCSObj(L, 1);
                // The value in slot 2 is converted to GameObject before it is stored in the field.
                gen_to_be_invoked.prefabHallCell = (UnityEngine.GameObject)translator.GetObject(L, 2, typeof(UnityEngine.GameObject));
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_prefabRankCell(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    BookGame.SchoolPKHallPanel gen_to_be_invoked = (BookGame.SchoolPKHallPanel)translator.FastGetCSObj(L, 1);
                // Same conversion as prefabHallCell, storing into prefabRankCell.
                gen_to_be_invoked.prefabRankCell = (UnityEngine.GameObject)translator.GetObject(L, 2, typeof(UnityEngine.GameObject));
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_mvpPanel(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    BookGame.SchoolPKHallPanel gen_to_be_invoked = (BookGame.SchoolPKHallPanel)translator.FastGetCSObj(L, 1);
                // Converts slot 2 to GameObject and stores it in mvpPanel.
                gen_to_be_invoked.mvpPanel = (UnityEngine.GameObject)translator.GetObject(L, 2, typeof(UnityEngine.GameObject));
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_onRecMatchList(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    BookGame.SchoolPKHallPanel gen_to_be_invoked = (BookGame.SchoolPKHallPanel)translator.FastGetCSObj(L, 1);
                // GetDelegate turns the Lua function in slot 2 into an Action stored on the panel,
                // which keeps the Lua function reachable while the field holds it.
                gen_to_be_invoked.onRecMatchList = translator.GetDelegate<System.Action>(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_toggles(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    BookGame.SchoolPKHallPanel gen_to_be_invoked = (BookGame.SchoolPKHallPanel)translator.FastGetCSObj(L, 1);
                // Converts slot 2 to GameObject and stores it in toggles.
                gen_to_be_invoked.toggles = (UnityEngine.GameObject)translator.GetObject(L, 2, typeof(UnityEngine.GameObject));
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
		
		
		
		
    }
}
