/*
 * Runs Lua through LuaEnv against the game's classes. It reads and sets panel members and catches
 * the errors the wraps raise for wrong arguments. It swaps a message's methods with xlua.hotfix
 * and takes them off again. It loads a prefab by Lua through MyXluaVm from the test file server,
 * and checks the XmlOperation key store across a restart. Frames steps the engine by hand, one
 * thirtieth of a second at a time, until a condition holds.
 */
extern alias server;
using System;
using System.Diagnostics;
using System.IO;
using BookMsg;
using UnityEngine;
using XLua;
using Xunit;

namespace BookGame.Tests
{
    /// <summary>Lua scripts through the xLua stand-in: the wraps, hot fixes, loading a prefab; the XML store.</summary>
    public class LuaTests
    {
        /// <summary>
        /// Advances the engine one 1/30 s frame at a time, sleeping 5 ms between frames, and fails
        /// once 10 seconds of real time pass without until returning true.
        /// </summary>
        static void Frames(Func<bool> until)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!until())
            {
                Assert.True(watch.ElapsedMilliseconds < 10000, "timed out");
                Engine.Frame(1f / 30);
                System.Threading.Thread.Sleep(5);
            }
        }

        [Fact]
        public void AScriptReadsSetsAndCallsThePanelsThroughTheWrapsWhichRefuseWrongArguments()
        {
            // The instance fields are static, so a panel made by an earlier test in the same
            // process is reused rather than made twice.
            if (LoginPanel.instance == null)
                new GameObject("LoginPanel").AddComponent<LoginPanel>();
            if (SchoolPKHallPanel.instance == null)
                new GameObject("SchoolPKHallPanel").AddComponent<SchoolPKHallPanel>();
            using (LuaEnv lua = new LuaEnv())
            {
                // Each pcall catches the error a wrong call raises so its text can be returned.
                // The function assigned to onRecMatchList becomes a C# delegate that sets a Lua
                // global when called.
                object[] r = lua.DoString(@"
                    local p = CS.BookGame.LoginPanel.instance
                    p.platform = 'pc'
                    p.labelVersion.text = 'from lua'
                    local ok, err = pcall(function() p:reqLogout(1, 2) end)
                    local h = CS.BookGame.SchoolPKHallPanel.instance
                    local ok2, err2 = pcall(function() h:showRankWindow(1, nil, 2) end)
                    h.onRecMatchList = function() called = 'yes' end
                    return p.platform, p.loginWay, p:IsFaceMode(), err, err2, h.toggles.name");
                Assert.Equal("pc", LoginPanel.instance.platform);
                Assert.Equal("from lua", LoginPanel.instance.labelVersion.text);
                // Lua integers come back to C# as long, hence 0L for loginWay.
                Assert.Equal(0L, r[1]);
                Assert.Equal(false, r[2]);
                Assert.Contains("invalid arguments to BookGame.LoginPanel.reqLogout!", (string)r[3]);
                Assert.Contains("invalid arguments to BookGame.SchoolPKHallPanel.showRankWindow!", (string)r[4]);
                Assert.Equal("toggles", r[5]);
                // Calling the delegate from C# runs the Lua function, whose global is then read
                // back.
                SchoolPKHallPanel.instance.onRecMatchList();
                Assert.Equal("yes", lua.DoString("return called")[0]);
            }
        }

        [Fact]
        public void AHotFixReplacesTheMethodUntilItIsTakenOff()
        {
            // The frame is written field by field; with no hot fix it parses to the match name
            // checked at the end.
            ByteArray ba = new ByteArray();
            ba.write(0u); ba.write(23529u); ba.write(0ul);
            ba.write(7ul); ba.write("读书节"); ba.write((byte)3); ba.write("小明"); ba.write((ushort)0);
            byte[] frame = ba.getBytes();
            using (LuaEnv lua = new LuaEnv())
            {
                // While hooked, getData only counts its calls, so the message keeps an empty match
                // name, and the constructor hook sets type to 7.
                lua.DoString(@"xlua.hotfix(CS.BookMsg.OnInterscholasticOver, 'getData', function(self, ba) hooked = (hooked or 0) + 1 end)
                    xlua.hotfix(CS.BookMsg.ReqInterscholasticRank, 'ctor', function(self) self.type = 7 end)");
                Assert.Equal(string.Empty, new OnInterscholasticOver(frame).matchName);
                Assert.Equal(1L, lua.DoString("return hooked")[0]);
                Assert.Equal(7, new ReqInterscholasticRank().type);
                // Passing nil takes each hot fix off, so parsing and the default type 0 come back.
                lua.DoString("xlua.hotfix(CS.BookMsg.OnInterscholasticOver, 'getData', nil) xlua.hotfix(CS.BookMsg.ReqInterscholasticRank, 'ctor', nil)");
                Assert.Equal("读书节", new OnInterscholasticOver(frame).matchName);
                Assert.Equal(0, new ReqInterscholasticRank().type);
            }
        }

        [Fact]
        public void LoadResourceFetchesAPrefabFromTheFileServer()
        {
            using (Game game = new Game())
            {
                // The data path is set to the game's player folder, and a Lua file is written
                // under MyLuaFile in the persistent path before the component is added.
                Application.dataPath = game.playerData;
                Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "MyLuaFile"));
                File.WriteAllText(Path.Combine(Application.persistentDataPath, "MyLuaFile", "myLuaFile.lua.txt"), "loaded = true");
                // Asset bundles are fetched from the test server's HTTP port.
                MyXluaVm.fileUrl = "http://127.0.0.1:" + game.server.httpPort + "/AssetBundles/";
                new GameObject("XLua").AddComponent<MyXluaVm>();
                using (LuaEnv lua = new LuaEnv())
                    lua.DoString("CS.UnityEngine.GameObject.Find('XLua'):GetComponent('MyXluaVm'):LoadResource('哈士奇', 'child')");
                // The load does not finish within the Lua call, so frames are stepped until the
                // object can be found by name.
                Frames(() => MyXluaVm.GetGameObject("哈士奇") != null);
                Assert.Equal("哈士奇", MyXluaVm.GetGameObject("哈士奇").name);
            }
        }

        [Fact]
        public void TheXmlStoreKeepsKeysAcrossARestartAndGivesDefaultsForMissingOnes()
        {
            // A new folder under temp for each run, so no file from an earlier run is read back.
            Application.dataPath = Path.Combine(Path.GetTempPath(), "bookgame-xml-" + Guid.NewGuid().ToString("N"));
            if (DebugManager.instance == null)
                new GameObject("DebugManager").AddComponent<DebugManager>();
            GameObject store = new GameObject("XmlOperation");
            store.AddComponent<XmlOperation>();
            // One frame lets the component start before the first Set.
            Engine.Frame(1f / 30);
            XmlOperation.SetString("name", "小明");
            XmlOperation.SetInt("level", 3);
            XmlOperation.SetFloat("volume", 0.5f);
            // Setting level twice keeps only the last value, 4.
            XmlOperation.SetInt("level", 4);
            // Destroying the store and stepping a frame ends that component, so the new one must
            // read the values back from the file.
            UnityEngine.Object.Destroy(store);
            Engine.Frame(1f / 30);
            new GameObject("XmlOperation").AddComponent<XmlOperation>();
            Assert.Equal("小明", XmlOperation.GetString("name"));
            Assert.Equal(4, XmlOperation.GetInt("level"));
            Assert.Equal(0.5f, XmlOperation.GetFloat("volume"));
            Assert.Contains("<value>4</value>", File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.xml")));
            XmlOperation.DeleteKey("name");
            Assert.False(XmlOperation.HasKey("name"));
            Assert.Null(XmlOperation.GetString("name"));
            // Missing keys give null for strings and -1 for ints and floats.
            Assert.Equal(-1, XmlOperation.GetInt("missing"));
            Assert.Equal(-1f, XmlOperation.GetFloat("missing"));
        }
    }
}
