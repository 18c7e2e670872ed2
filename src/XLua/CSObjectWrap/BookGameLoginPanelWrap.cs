/*
 * Exposes BookGame.LoginPanel to Lua scripts through xLua. __Register builds a method table, a
 * getter table and a setter table for panel instances, plus a class table that holds a constructor
 * and the static instance field. Every callback below is a static function that Lua calls with its
 * arguments on the Lua stack L. Each instance callback looks up the ObjectTranslator for L, takes
 * the receiver panel from stack slot 1, converts the other slots to C# values, then calls, reads
 * or writes the matching LoginPanel member and pushes any result. The int a callback returns is
 * the number of values it leaves for Lua, and each one turns a thrown C# exception into a Lua
 * error.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using System;
using XLua;

namespace XLua.CSObjectWrap
{
    /// <summary>
    /// Holds no per-object state, only registration and static callbacks, so the same callbacks
    /// serve every panel and every Lua state; each callback finds its own translator from the L it
    /// is given.
    /// </summary>
    public class BookGameLoginPanelWrap
    {
        /// <summary>
        /// Empty constructor; no callback here creates or uses an instance of this wrapper.
        /// </summary>
        public BookGameLoginPanelWrap()
        {
        }
        public static void __Register(RealStatePtr L)
        {
            // The translator tied to this Lua state maps C# objects to and from Lua values; the
            // Begin/End register calls below use it to build the type's metatables.
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            // All registrations below target this one type, so every callback can cast slot 1
            // straight to BookGame.LoginPanel.
            System.Type type = typeof(BookGame.LoginPanel);
            // The counts 0, 14, 16 and 16 size the metamethod, method, getter and setter tables,
            // and they match the registrations that follow: 14 methods, 16 getters and 16 setters.
            // Adding or removing a member means changing the matching count. The call leaves the
            // method, getter and setter tables on the stack in that order.
            Utils.BeginObjectRegister(type, L, translator, 0, 14, 16, 16, -1);
            // Index -3 is the method table, so each name registered here becomes callable from Lua
            // as panel:name(...), with the panel arriving in slot 1.
            Utils.RegisterFunc(L, -3, "refresh", (LuaDLL.lua_CSFunction)_m_refresh);
            Utils.RegisterFunc(L, -3, "showPanel", (LuaDLL.lua_CSFunction)_m_showPanel);
            Utils.RegisterFunc(L, -3, "autoLogin", (LuaDLL.lua_CSFunction)_m_autoLogin);
            // The Lua-side name matches the C# method name exactly, autoLoginByAccout, so scripts
            // must use that spelling.
            Utils.RegisterFunc(L, -3, "autoLoginByAccout", (LuaDLL.lua_CSFunction)_m_autoLoginByAccout);
            Utils.RegisterFunc(L, -3, "reqLoginConfig", (LuaDLL.lua_CSFunction)_m_reqLoginConfig);
            // recLoginConfig and recCopywriting take the same arguments, an integer and a byte
            // string; see their callbacks below.
            Utils.RegisterFunc(L, -3, "recLoginConfig", (LuaDLL.lua_CSFunction)_m_recLoginConfig);
            Utils.RegisterFunc(L, -3, "reqCopywriting", (LuaDLL.lua_CSFunction)_m_reqCopywriting);
            Utils.RegisterFunc(L, -3, "recCopywriting", (LuaDLL.lua_CSFunction)_m_recCopywriting);
            // Two entries, reqLogout and logout, reach two separate C# methods; only reqLogout
            // accepts an optional callback.
            Utils.RegisterFunc(L, -3, "reqLogout", (LuaDLL.lua_CSFunction)_m_reqLogout);
            Utils.RegisterFunc(L, -3, "logout", (LuaDLL.lua_CSFunction)_m_logout);
            Utils.RegisterFunc(L, -3, "checkBackdoor", (LuaDLL.lua_CSFunction)_m_checkBackdoor);
            // The two upload entries differ in where the data comes from: httpByteUploadFile takes
            // raw bytes from Lua, while httpUploadFile takes a file path.
            Utils.RegisterFunc(L, -3, "httpByteUploadFile", (LuaDLL.lua_CSFunction)_m_httpByteUploadFile);
            Utils.RegisterFunc(L, -3, "httpUploadFile", (LuaDLL.lua_CSFunction)_m_httpUploadFile);
            // IsFaceMode and checkBackdoor are the only methods here that return a value to Lua.
            Utils.RegisterFunc(L, -3, "IsFaceMode", (LuaDLL.lua_CSFunction)_m_IsFaceMode);


			// Index -2 is the getter table, so reading panel.window in Lua runs _g_get_window; the
			// other 15 fields follow the same pattern.
			Utils.RegisterFunc(L, -2, "window", (LuaDLL.lua_CSFunction)_g_get_window);
            Utils.RegisterFunc(L, -2, "inputStudentID", (LuaDLL.lua_CSFunction)_g_get_inputStudentID);
            Utils.RegisterFunc(L, -2, "inputPassword", (LuaDLL.lua_CSFunction)_g_get_inputPassword);
            Utils.RegisterFunc(L, -2, "btnLogin", (LuaDLL.lua_CSFunction)_g_get_btnLogin);
            Utils.RegisterFunc(L, -2, "btnFinger", (LuaDLL.lua_CSFunction)_g_get_btnFinger);
            Utils.RegisterFunc(L, -2, "btnQrcode", (LuaDLL.lua_CSFunction)_g_get_btnQrcode);
            Utils.RegisterFunc(L, -2, "btnFace", (LuaDLL.lua_CSFunction)_g_get_btnFace);
            Utils.RegisterFunc(L, -2, "duplicateWindow", (LuaDLL.lua_CSFunction)_g_get_duplicateWindow);
            Utils.RegisterFunc(L, -2, "duplicateMask", (LuaDLL.lua_CSFunction)_g_get_duplicateMask);
            Utils.RegisterFunc(L, -2, "gridName", (LuaDLL.lua_CSFunction)_g_get_gridName);
            // The Lua names match the C# field names, so prefabName here is the field of that
            // name, whatever object it holds.
            Utils.RegisterFunc(L, -2, "prefabName", (LuaDLL.lua_CSFunction)_g_get_prefabName);
            Utils.RegisterFunc(L, -2, "labelVersion", (LuaDLL.lua_CSFunction)_g_get_labelVersion);
            Utils.RegisterFunc(L, -2, "spriteLogo", (LuaDLL.lua_CSFunction)_g_get_spriteLogo);
            Utils.RegisterFunc(L, -2, "btnExperience", (LuaDLL.lua_CSFunction)_g_get_btnExperience);
            // platform and loginWay are the two fields that are not Unity or UI components; their
            // getters and setters convert a string and an enum.
            Utils.RegisterFunc(L, -2, "platform", (LuaDLL.lua_CSFunction)_g_get_platform);
            Utils.RegisterFunc(L, -2, "loginWay", (LuaDLL.lua_CSFunction)_g_get_loginWay);

			// Index -1 is the setter table, so assigning panel.window = x in Lua runs
			// _s_set_window; every one of the 16 fields is both readable and writable.
			Utils.RegisterFunc(L, -1, "window", (LuaDLL.lua_CSFunction)_s_set_window);
            Utils.RegisterFunc(L, -1, "inputStudentID", (LuaDLL.lua_CSFunction)_s_set_inputStudentID);
            Utils.RegisterFunc(L, -1, "inputPassword", (LuaDLL.lua_CSFunction)_s_set_inputPassword);
            Utils.RegisterFunc(L, -1, "btnLogin", (LuaDLL.lua_CSFunction)_s_set_btnLogin);
            Utils.RegisterFunc(L, -1, "btnFinger", (LuaDLL.lua_CSFunction)_s_set_btnFinger);
            Utils.RegisterFunc(L, -1, "btnQrcode", (LuaDLL.lua_CSFunction)_s_set_btnQrcode);
            Utils.RegisterFunc(L, -1, "btnFace", (LuaDLL.lua_CSFunction)_s_set_btnFace);
            Utils.RegisterFunc(L, -1, "duplicateWindow", (LuaDLL.lua_CSFunction)_s_set_duplicateWindow);
            Utils.RegisterFunc(L, -1, "duplicateMask", (LuaDLL.lua_CSFunction)_s_set_duplicateMask);
            Utils.RegisterFunc(L, -1, "gridName", (LuaDLL.lua_CSFunction)_s_set_gridName);
            Utils.RegisterFunc(L, -1, "prefabName", (LuaDLL.lua_CSFunction)_s_set_prefabName);
            Utils.RegisterFunc(L, -1, "labelVersion", (LuaDLL.lua_CSFunction)_s_set_labelVersion);
            Utils.RegisterFunc(L, -1, "spriteLogo", (LuaDLL.lua_CSFunction)_s_set_spriteLogo);
            Utils.RegisterFunc(L, -1, "btnExperience", (LuaDLL.lua_CSFunction)_s_set_btnExperience);
            Utils.RegisterFunc(L, -1, "platform", (LuaDLL.lua_CSFunction)_s_set_platform);
            // This is the last setter; it pairs with the loginWay getter registered above, making
            // 16 of each.
            Utils.RegisterFunc(L, -1, "loginWay", (LuaDLL.lua_CSFunction)_s_set_loginWay);

            // EndObjectRegister consumes the three tables and wires them into the type's instance
            // metatable. The null arguments supply nothing beyond those three tables.
            Utils.EndObjectRegister(type, L, translator, null, null,
                null, null, null);

            // Class side: calling the class table from Lua runs __CreateInstance, and the counts
            // 1, 1 and 1 size the class table and the static getter and setter tables for the
            // single static field instance.
            Utils.BeginClassRegister(type, L, __CreateInstance, 1, 1, 1);
            // As on the instance side, -2 is the static getter table and -1 the static setter
            // table. The same name, instance, is registered in both.
            Utils.RegisterFunc(L, -2, "instance", _g_get_instance);
            Utils.RegisterFunc(L, -1, "instance", _s_set_instance);
            
			// Completes the class table, after which Lua can read or assign
			// BookGame.LoginPanel.instance and call BookGame.LoginPanel() to construct a panel.
			Utils.EndClassRegister(type, L, translator);
        }

        /// <summary>
        /// MonoPInvokeCallback marks the static method so it can be handed to native Lua as a
        /// function pointer under ahead-of-time compilation; every callback in this class carries
        /// it.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // When the class table is called as a constructor, the table itself occupies slot
                // 1, so a top of 1 means no user arguments. BookGame.LoginPanel() gives a top of 1
                // and builds a panel, while BookGame.LoginPanel(1) gives a top of 2 and falls
                // through to the argument error below.
                if(LuaAPI.lua_gettop(L) == 1)
                {
                    
                    BookGame.LoginPanel gen_ret = new BookGame.LoginPanel();
                    // Pushes the new object and returns 1, so the Lua call yields exactly one
                    // value, the panel.
                    translator.Push(L, gen_ret);
                    return 1;
                }
                
            }
            catch(System.Exception gen_e) {
                // Exception.ToString puts the exception type, message and stack trace into the Lua
                // error text, which is the pattern every catch in this class follows.
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Reached only when the argument count did not match; an exception thrown by the
            // constructor is reported by the catch above instead.
            return LuaAPI.luaL_error(L, "invalid arguments to BookGame.LoginPanel constructor!");
            
        }
        
        /// <summary>
        /// Lua calls this as panel:refresh(), so slot 1 is the receiver. If slot 1 holds some other
        /// object, the cast or the call throws, and the catch reports it as a Lua error rather than
        /// letting it cross into native code.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_refresh(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                
                
                // Extra arguments after the receiver are ignored here, because only slot 1 is
                // read.
                gen_to_be_invoked.refresh(  );
                
                
                
                // Zero results: refresh returns nothing to Lua, and the same holds for every void
                // method below.
                return 0;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_showPanel(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // Lua truthiness applies: only nil and false give false. So panel:showPanel(0) or
                // panel:showPanel("") enables the panel, and a call with no argument reads a
                // missing slot and gives false.
                bool _enable = LuaAPI.lua_toboolean(L, 2);
                
                gen_to_be_invoked.showPanel( _enable );
                
                
                
                return 0;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Takes only the receiver, like refresh; anything autoLogin does or throws happens inside
        /// the try.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_autoLogin(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                
                
                gen_to_be_invoked.autoLogin(  );
                
                
                
                return 0;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Same shape as autoLogin: the receiver only, no arguments read and no results pushed.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_autoLoginByAccout(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                
                
                gen_to_be_invoked.autoLoginByAccout(  );
                
                
                
                return 0;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Receiver only. reqLoginConfig and recLoginConfig are separate entries, so this callback
        /// passes nothing from Lua into the request.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_reqLoginConfig(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                
                
                gen_to_be_invoked.reqLoginConfig(  );
                
                
                
                return 0;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_recLoginConfig(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // Slot 2 is read as an integer and slot 3 as a byte array, so binary content
                // reaches recLoginConfig as raw bytes with no conversion through a C# string.
                int _result = LuaAPI.xlua_tointeger(L, 2);
                byte[] _content = LuaAPI.lua_tobytes(L, 3);
                
                gen_to_be_invoked.recLoginConfig( _result, _content );
                
                
                
                return 0;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        /// <summary>
        /// Receiver only, mirroring reqLoginConfig; the matching recCopywriting below takes the
        /// same argument shape as recLoginConfig.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_reqCopywriting(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                
                
                gen_to_be_invoked.reqCopywriting(  );
                
                
                
                return 0;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_recCopywriting(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // Same conversion as recLoginConfig: the integer from slot 2, the bytes from slot
                // 3, and no result pushed.
                int _result = LuaAPI.xlua_tointeger(L, 2);
                byte[] _content = LuaAPI.lua_tobytes(L, 3);
                
                gen_to_be_invoked.recCopywriting( _result, _content );
                
                
                
                return 0;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_reqLogout(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
            
            
            
                // reqLogout is chosen by argument count because its callback is optional. The
                // count includes the receiver, so panel:reqLogout() gives 1 and panel:reqLogout(f)
                // gives 2.
                int gen_param_count = LuaAPI.lua_gettop(L);
            
                // The two-argument form needs slot 2 to be something the translator can turn into
                // System.Action, such as a Lua function. That value is wrapped as a delegate and
                // handed to reqLogout.
                if(gen_param_count == 2&& translator.Assignable<System.Action>(L, 2)) 
                {
                    System.Action cb = translator.GetDelegate<System.Action>(L, 2);
                    
                    gen_to_be_invoked.reqLogout( cb );
                    
                    
                    
                    return 0;
                }
                if(gen_param_count == 1) 
                {
                    
                    // Receiver only: reqLogout is still called, with a null callback.
                    gen_to_be_invoked.reqLogout( null );
                    
                    
                    
                    // Both branches return 0; reqLogout gives Lua no value in either form.
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Any other shape, such as three arguments or a second argument the translator cannot
            // treat as System.Action, ends here with a Lua error. Exceptions thrown inside
            // reqLogout itself go to the catch above instead.
            return LuaAPI.luaL_error(L, "invalid arguments to BookGame.LoginPanel.reqLogout!");
        }
        
        /// <summary>
        /// Receiver only, no results. This entry is separate from reqLogout and takes no callback.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_logout(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                
                
                gen_to_be_invoked.logout(  );
                
                
                
                return 0;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_checkBackdoor(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // Slot 2 is converted to a C# string before the call.
                string _str = LuaAPI.lua_tostring(L, 2);
                
                    bool gen_ret = gen_to_be_invoked.checkBackdoor( _str );
                    // The boolean result is pushed so the Lua call returns it.
                    LuaAPI.lua_pushboolean(L, gen_ret);
                    
                

                
                // One result, the boolean pushed above.
                return 1;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_httpByteUploadFile(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // Arguments in order: bytes to send in slot 2, then a file name in slot 3 and a
                // key name in slot 4. All three are read before the call.
                byte[] _data = LuaAPI.lua_tobytes(L, 2);
                string _fileName = LuaAPI.lua_tostring(L, 3);
                string _keyName = LuaAPI.lua_tostring(L, 4);
                
                gen_to_be_invoked.httpByteUploadFile( _data, _fileName, _keyName );
                
                
                
                // No result is pushed, so Lua gets nothing back from this call.
                return 0;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_httpUploadFile(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // Path form of the upload: a full path in slot 2 and the key name in slot 3, one
                // argument fewer than httpByteUploadFile.
                string _fullPath = LuaAPI.lua_tostring(L, 2);
                string _keyName = LuaAPI.lua_tostring(L, 3);
                
                // Whatever httpUploadFile does with the path happens inside the try, so an
                // exception it throws becomes a Lua error.
                gen_to_be_invoked.httpUploadFile( _fullPath, _keyName );
                
                
                
                return 0;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _m_IsFaceMode(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                
                    // Receiver only; the boolean from IsFaceMode is pushed as the single result.
                    bool gen_ret = gen_to_be_invoked.IsFaceMode(  );
                    LuaAPI.lua_pushboolean(L, gen_ret);
                    
                

                
                // One result, the boolean pushed above.
                return 1;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        
        /// <summary>
        /// Static getter: there is no receiver, so nothing is read from the stack and the current
        /// value of BookGame.LoginPanel.instance is pushed.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_instance(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                    translator.Push(L, BookGame.LoginPanel.instance);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // return 1 sits after the try so the pushed value is the one result; the catch path
            // leaves through luaL_error instead. The instance getters below share this layout.
            return 1;
        }
        
        /// <summary>
        /// Instance getters take the panel from slot 1, as for methods, and push the field's
        /// current value as their single result.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_window(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Slot 1 is the table-access target, so reading the field on a value that is not a
                // LoginPanel makes the cast throw and raises a Lua error.
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.window);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_inputStudentID(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // inputStudentID is pushed through the translator like every other component
                // field; it is not converted to text.
                translator.Push(L, gen_to_be_invoked.inputStudentID);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_inputPassword(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // Pushes the inputPassword field itself through the translator, the same way as
                // inputStudentID.
                translator.Push(L, gen_to_be_invoked.inputPassword);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_btnLogin(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // Each button getter, including this one, pushes the field through the translator
                // with no conversion.
                translator.Push(L, gen_to_be_invoked.btnLogin);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_btnFinger(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // Same pattern for btnFinger: the receiver comes from slot 1 and the field's value
                // is pushed.
                translator.Push(L, gen_to_be_invoked.btnFinger);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_btnQrcode(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // Same pattern for btnQrcode.
                translator.Push(L, gen_to_be_invoked.btnQrcode);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_btnFace(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // Same pattern for btnFace.
                translator.Push(L, gen_to_be_invoked.btnFace);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_duplicateWindow(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // Same pattern for duplicateWindow.
                translator.Push(L, gen_to_be_invoked.duplicateWindow);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_duplicateMask(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // Same pattern for duplicateMask.
                translator.Push(L, gen_to_be_invoked.duplicateMask);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_gridName(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // gridName is pushed through the translator like every other component field.
                translator.Push(L, gen_to_be_invoked.gridName);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_prefabName(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // prefabName is pushed like any other object field.
                translator.Push(L, gen_to_be_invoked.prefabName);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_labelVersion(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // Pushes the labelVersion field through the translator.
                translator.Push(L, gen_to_be_invoked.labelVersion);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_spriteLogo(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // Pushes the spriteLogo field through the translator.
                translator.Push(L, gen_to_be_invoked.spriteLogo);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_btnExperience(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // Pushes the btnExperience field through the translator.
                translator.Push(L, gen_to_be_invoked.btnExperience);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_platform(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // platform is a C# string, so it is pushed directly as a Lua string rather than
                // through the translator.
                LuaAPI.lua_pushstring(L, gen_to_be_invoked.platform);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _g_get_loginWay(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // loginWay has the nested enum type BookGame.LoginPanel.LoginWay and goes through
                // the translator's general Push.
                translator.Push(L, gen_to_be_invoked.loginWay);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        
        /// <summary>
        /// Static setter: with no receiver, the new value is in slot 1.
        /// BookGame.LoginPanel.instance = p in Lua replaces the shared value that _g_get_instance
        /// returns.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_instance(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			    // GetObject converts slot 1 toward LoginPanel. If it yields an object of another
			    // type, the explicit cast throws, and the catch raises a Lua error before instance
			    // is changed.
			    BookGame.LoginPanel.instance = (BookGame.LoginPanel)translator.GetObject(L, 1, typeof(BookGame.LoginPanel));
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Zero results: an assignment gives Lua nothing back.
            return 0;
        }
        
        /// <summary>
        /// Instance setters take the panel in slot 1 and the new value in slot 2.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_window(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // If GetObject yields something other than a GameObject, the cast throws before
                // the assignment, so window keeps its old value and Lua gets an error.
                gen_to_be_invoked.window = (UnityEngine.GameObject)translator.GetObject(L, 2, typeof(UnityEngine.GameObject));
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_inputStudentID(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // The value is cast to UIInput, so only that component type, not its GameObject,
                // is accepted for inputStudentID.
                gen_to_be_invoked.inputStudentID = (UIInput)translator.GetObject(L, 2, typeof(UIInput));
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_inputPassword(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // The same UIInput cast applies to inputPassword.
                gen_to_be_invoked.inputPassword = (UIInput)translator.GetObject(L, 2, typeof(UIInput));
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_btnLogin(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // btnLogin stores a GameObject; each button setter below casts to GameObject in
                // the same way.
                gen_to_be_invoked.btnLogin = (UnityEngine.GameObject)translator.GetObject(L, 2, typeof(UnityEngine.GameObject));
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_btnFinger(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // btnFinger is assigned only after the GameObject cast succeeds.
                gen_to_be_invoked.btnFinger = (UnityEngine.GameObject)translator.GetObject(L, 2, typeof(UnityEngine.GameObject));
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_btnQrcode(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // btnQrcode is assigned only after the GameObject cast succeeds.
                gen_to_be_invoked.btnQrcode = (UnityEngine.GameObject)translator.GetObject(L, 2, typeof(UnityEngine.GameObject));
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_btnFace(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // btnFace is assigned only after the GameObject cast succeeds.
                gen_to_be_invoked.btnFace = (UnityEngine.GameObject)translator.GetObject(L, 2, typeof(UnityEngine.GameObject));
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_duplicateWindow(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // duplicateWindow is assigned only after the GameObject cast succeeds.
                gen_to_be_invoked.duplicateWindow = (UnityEngine.GameObject)translator.GetObject(L, 2, typeof(UnityEngine.GameObject));
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_duplicateMask(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // duplicateMask is assigned only after the GameObject cast succeeds.
                gen_to_be_invoked.duplicateMask = (UnityEngine.GameObject)translator.GetObject(L, 2, typeof(UnityEngine.GameObject));
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_gridName(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // The value is cast to UIGrid, so gridName accepts that component and not a
                // GameObject.
                gen_to_be_invoked.gridName = (UIGrid)translator.GetObject(L, 2, typeof(UIGrid));
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_prefabName(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // prefabName stores a GameObject, and the cast follows the same rule as the button
                // fields.
                gen_to_be_invoked.prefabName = (UnityEngine.GameObject)translator.GetObject(L, 2, typeof(UnityEngine.GameObject));
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_labelVersion(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // The value is cast to UILabel for labelVersion.
                gen_to_be_invoked.labelVersion = (UILabel)translator.GetObject(L, 2, typeof(UILabel));
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_spriteLogo(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // The value is cast to UISprite for spriteLogo.
                gen_to_be_invoked.spriteLogo = (UISprite)translator.GetObject(L, 2, typeof(UISprite));
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_btnExperience(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // btnExperience is assigned only after the GameObject cast succeeds.
                gen_to_be_invoked.btnExperience = (UnityEngine.GameObject)translator.GetObject(L, 2, typeof(UnityEngine.GameObject));
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_platform(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // platform takes slot 2 through lua_tostring rather than GetObject, matching the
                // string push in its getter.
                gen_to_be_invoked.platform = LuaAPI.lua_tostring(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
        static int _s_set_loginWay(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                BookGame.LoginPanel gen_to_be_invoked = (BookGame.LoginPanel)translator.FastGetCSObj(L, 1);
                // translator.Get converts slot 2 into the LoginWay enum through an out parameter,
                // and the next statement assigns it. If the conversion throws, the assignment is
                // skipped and loginWay keeps its old value.
                BookGame.LoginPanel.LoginWay gen_value;translator.Get(L, 2, out gen_value);
				gen_to_be_invoked.loginWay = gen_value;
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            // Zero results, like every other setter here.
            return 0;
        }
    }
}
