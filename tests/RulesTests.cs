/*
 * Drives the game's own data, title and network classes directly, with no screen involved. The
 * tests parse book and question XML, look up titles by star count, and deliver a framed message
 * from a loopback socket to a registered handler. Component reuses a component of the type if one
 * exists, or creates it on a new object. Run steps the engine until a condition holds. The
 * assembly attribute runs the tests one at a time over the same scene objects and static handler
 * registry.
 */
extern alias server;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using BookGame;
using BookMsg;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BookGame.Tests
{
    /// <summary>The rules the jobs rest on, through the game's own classes in the engine stand-in.</summary>
    public class RulesTests
    {
        static T Component<T>() where T : Component
        {
            // Reusing a component already in the scene gives every test the same instance. A new
            // object, named after the type, is made only when none exists.
            T found = UnityEngine.Object.FindObjectOfType<T>();
            return found != null ? found : new GameObject(typeof(T).Name).AddComponent<T>();
        }

        [Fact]
        public void BookFilesBecomeNumberedChaptersWithTheirQuestions()
        {
            Component<DebugManager>();
            DataManager data = Component<DataManager>();
            data.loadBook("<database><table><id>77</id><bookname>测试书</bookname><author>作者</author><booknote>简介</booknote><booktype>2</booktype></table></database>");
            // Returns the picture names that the questions refer to. The first question's NULL
            // picname is left out and the second's p6.png is kept.
            List<string> pictures = data.loadQuestion("<database>"
                + "<table><bookid>77</bookid><bookguanid>1</bookguanid><id>5</id><isexp>1</isexp><type>2</type><question>问</question><rightanswer>2</rightanswer><answer1>甲</answer1><answer2>乙</answer2><picname>NULL</picname></table>"
                + "<table><bookid>77</bookid><bookguanid>3</bookguanid><id>6</id><isexp>0</isexp><type>1</type><question>猜</question><answer1>书</answer1><picname>p6.png</picname></table>"
                + "</database>");

            BookData book = data.bookData[77];
            // The highest bookguanid, 3, yields three chapters. Chapter 2 has no row of its own
            // and stays empty.
            Assert.Equal(new[] { "第一章", "第二章", "第三章" }, book.chapterData.ConvertAll(c => c.chapterName));
            // Only the first chapter starts unlocked.
            Assert.False(book.chapterData[0].isLock);
            Assert.True(book.chapterData[1].isLock);
            QuestionData q = book.chapterData[0].questionData[0];
            // Checks id, isexp read as classify, type, rightanswer, and the second answer, in that
            // order.
            Assert.Equal((5, 1, 2, 2, "乙"), (q.questionID, q.classify, q.type, q.rightAnswer, q.answer[1]));
            Assert.Empty(book.chapterData[1].questionData);
            Assert.Equal(new List<string> { "p6.png" }, pictures);
        }

        [Fact]
        public void TitlesFollowTheStarThresholds()
        {
            Component<DebugManager>();
            DataManager data = Component<DataManager>();
            Assert.Equal("阅读新星", data.getTitleData(0).name);
            // 29 stars still give the second title, and 30 gives the third.
            Assert.Equal("阅读能手", data.getTitleData(29).name);
            Assert.Equal("阅读达人", data.getTitleData(30).name);
            Assert.Equal("阅读之星", data.getTitleData(1000).name);
        }

        [Fact]
        public void AFrameReadOffTheSocketReachesTheHandlerForItsId()
        {
            Component<DebugManager>();
            NetManager net = Component<NetManager>();
            // Port 0 lets the OS choose a free port, which the next line reads back.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            List<string> events = new List<string>();
            RecAnswerBegin got = null;
            MessageManager.register((int)MSG_ID.CONNECT, (id, data) => events.Add("connect"));
            MessageManager.register((int)MSG_ID.DISCONNECT, (id, data) => events.Add("disconnect"));
            // 22220 is the id carried by the reply frame built below.
            MessageManager.register(22220, (id, data) => got = new RecAnswerBegin(data));

            net.connect("127.0.0.1", port, SEVER_TYPE.GAME_SERVER, true);
            TcpClient peer = listener.AcceptTcpClient();
            // The connection completes on engine frames, so Run steps them until the connect
            // handler has fired.
            Run(() => events.Contains("connect"));
            // Frame id 22220 with an 8-bit -1 and a 32-bit 90, which the handler reads back as
            // result and cd.
            server::GameServer.Frame reply = new server::GameServer.Frame(22220).I8(-1).U32(90);
            peer.GetStream().Write(reply.Bytes());
            Run(() => got != null);
            // Closing the server side must surface as the disconnect message.
            peer.Close();
            Run(() => events.Contains("disconnect"));
            listener.Stop();

            Assert.Equal((-1, 90u), ((int)got.result, got.cd));
            Assert.False(net.isConn(SEVER_TYPE.GAME_SERVER));
        }

        static void Run(Func<bool> until)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Each pass advances the engine by a thirtieth of a second and sleeps 5 ms so socket
            // work can arrive. After 5 s of wall time, the assert fails the test.
            while (!until())
            {
                Assert.True(watch.ElapsedMilliseconds < 5000, "timed out");
                Engine.Frame(1f / 30);
                System.Threading.Thread.Sleep(5);
            }
        }
    }
}
