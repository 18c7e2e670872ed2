/*
 * Keeps one TCP connection per server type and reads length-prefixed frames on a background thread
 * for each connection. Results are queued so that handlers run through MessageManager.dispatch on
 * the main thread in Update. A closing flag marks sockets this code closed itself, so deliberate
 * closes stay silent, while unexpected ones raise CONNECT_FAIL or DISCONNECT.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using BookMsg;

namespace BookGame
{
    /// <summary>
    /// 网络：每种服务器一条 TCP 连接。收到的帧放进队列，在主线程的 Update 里交给 MessageManager；
    /// 连接成功、失败与断开分别以 MSG_ID.CONNECT、CONNECT_FAIL、DISCONNECT 通知。
    /// </summary>
    public class NetManager : MonoBehaviour
    {
        public static NetManager instance;

        class Connection
        {
            public TcpClient client;
            public NetworkStream stream;
            /// <summary>
            /// Set before Close whenever this code ends the connection, so its pending connect or
            /// read callback sends no event.
            /// </summary>
            public bool closing;
        }

        Dictionary<SEVER_TYPE, Connection> connections = new Dictionary<SEVER_TYPE, Connection>();
        /// <summary>
        /// Filled from thread-pool and reader threads and drained on the main thread, hence the
        /// lock.
        /// </summary>
        Queue<Action> received = new Queue<Action>();

        void Awake()
        {
            instance = this;
        }

        void post(Action action)
        {
            lock (received)
                received.Enqueue(action);
        }

        void Update()
        {
            while (true)
            {
                Action action;
                // Only the dequeue is locked; running the action outside the lock keeps reader
                // threads from waiting on handlers. Actions posted during the drain run in the
                // same frame.
                lock (received)
                {
                    if (received.Count == 0)
                        return;
                    action = received.Dequeue();
                }
                action();
            }
        }

        /// <summary>
        /// 连接服务器；reconnect 为 true 时先断开已有的连接
        /// </summary>
        public void connect(string host, int port, SEVER_TYPE type, bool reconnect)
        {
            if (isConn(type))
            {
                if (!reconnect)
                {
                    // When already connected, the caller still gets CONNECT, synchronously, and no
                    // new socket is made.
                    MessageManager.dispatch((int)MSG_ID.CONNECT, new byte[0]);
                    return;
                }
                disconnect(type);
            }
            Connection old;
            // An entry can remain for a connect still in progress; marking it closing makes its
            // callback drop the result quietly.
            if (connections.TryGetValue(type, out old))
            {
                old.closing = true;
                old.client.Close();
            }
            Connection conn = new Connection();
            conn.client = new TcpClient();
            connections[type] = conn;
            conn.client.ConnectAsync(host, port).ContinueWith(t =>
            {
                post(() =>
                {
                    if (t.IsFaulted || conn.closing)
                    {
                        // The identity check matters because a newer connect may already own this
                        // type's slot.
                        if (connections.ContainsKey(type) && connections[type] == conn)
                            connections.Remove(type);
                        DebugManager.instance.addWarning("connect " + host + ":" + port + " failed");
                        // A socket that this code closed itself reports no failure.
                        if (!conn.closing)
                            MessageManager.dispatch((int)MSG_ID.CONNECT_FAIL, new byte[0]);
                        return;
                    }
                    conn.stream = conn.client.GetStream();
                    Thread reader = new Thread(() => read(type, conn));
                    // The thread is made a background thread so the blocking reader does not keep
                    // the process alive.
                    reader.IsBackground = true;
                    reader.Start();
                    MessageManager.dispatch((int)MSG_ID.CONNECT, new byte[0]);
                });
            });
        }

        /// <summary>
        /// 读帧：data_len(4) 之后还有 data_len 个字节，protocol_id 在第 4 个字节
        /// </summary>
        void read(SEVER_TYPE type, Connection conn)
        {
            try
            {
                while (true)
                {
                    // A length of 10 reads 10 more bytes, giving a 14-byte frame that is handed on
                    // with its length prefix intact.
                    byte[] head = readFully(conn.stream, 4);
                    if (head == null)
                        break;
                    uint len = 0;
                    new ByteArray(head).read(ref len);
                    byte[] rest = readFully(conn.stream, (int)len);
                    if (rest == null)
                        break;
                    byte[] frame = new byte[4 + len];
                    Array.Copy(head, frame, 4);
                    Array.Copy(rest, 0, frame, 4, len);
                    uint id = 0;
                    new ByteArray(frame, 4).read(ref id);
                    // frame and id are declared inside the loop, so each queued dispatch keeps its
                    // own values.
                    post(() => MessageManager.dispatch((int)id, frame));
                }
            }
            catch (Exception)
            {
            }
            // Reached at end of stream or on any read exception. On the main thread a deliberate
            // close is ignored; otherwise the entry is dropped, the socket closed and DISCONNECT
            // sent.
            post(() =>
            {
                if (conn.closing)
                    return;
                conn.closing = true;
                if (connections.ContainsKey(type) && connections[type] == conn)
                    connections.Remove(type);
                conn.client.Close();
                MessageManager.dispatch((int)MSG_ID.DISCONNECT, new byte[0]);
            });
        }

        static byte[] readFully(NetworkStream stream, int count)
        {
            byte[] buf = new byte[count];
            int got = 0;
            // Read can return fewer bytes than asked for, so it loops; a return of 0 means the
            // peer closed, which is reported as null.
            while (got < count)
            {
                int n = stream.Read(buf, got, count - got);
                if (n <= 0)
                    return null;
                got += n;
            }
            return buf;
        }

        public bool isConn(SEVER_TYPE type)
        {
            Connection conn;
            // stream is set only after a successful connect, so a connection still pending counts
            // as not connected.
            return connections.TryGetValue(type, out conn) && conn.stream != null && conn.client.Connected;
        }

        /// <summary>
        /// 主动断开：不发出 DISCONNECT
        /// </summary>
        public void disconnect(SEVER_TYPE type)
        {
            Connection conn;
            if (connections.TryGetValue(type, out conn))
            {
                connections.Remove(type);
                // Removing the entry and setting closing first keeps the reader's later exit from
                // sending DISCONNECT.
                conn.closing = true;
                conn.client.Close();
            }
        }

        public void sendMessage(MsgHead msg, SEVER_TYPE type)
        {
            if (!isConn(type))
            {
                DebugManager.instance.addWarning("not connected, message " + msg.protocol_id + " dropped");
                return;
            }
            ByteArray ba = new ByteArray();
            msg.packData(ba);
            byte[] bytes = ba.getBytes();
            try
            {
                // Write blocks the calling thread; on error the failure is logged and the
                // connection is left as it is.
                connections[type].stream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception e)
            {
                DebugManager.instance.addWarning("send " + msg.protocol_id + " failed: " + e.Message);
            }
        }

        void OnDestroy()
        {
            // The keys are copied because disconnect removes entries while the loop runs.
            foreach (SEVER_TYPE type in new List<SEVER_TYPE>(connections.Keys))
                disconnect(type);
        }
    }
}
