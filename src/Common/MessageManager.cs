/*
 * Maps protocol ids to handlers in a static table shared by all instances. NetManager feeds frames
 * to dispatch, and an id with no handler only logs a warning.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BookGame
{
    /// <summary>
    /// 消息分发：按协议号登记处理函数，同一协议号可登记多个
    /// </summary>
    public class MessageManager : MonoBehaviour
    {
        static Dictionary<int, MessageHandle> handlers = new Dictionary<int, MessageHandle>();

        public static void register(int id, MessageHandle handle)
        {
            MessageHandle old;
            handlers.TryGetValue(id, out old);
            // Delegate addition chains the handlers, so all of those registered for an id run in
            // registration order, and a handler registered twice runs twice.
            handlers[id] = old + handle;
        }

        /// <summary>
        /// 把一帧交给登记在其协议号下的处理函数
        /// </summary>
        public static void dispatch(int id, byte[] data)
        {
            MessageHandle handle;
            if (handlers.TryGetValue(id, out handle) && handle != null)
            {
                handle(id, data);
            }
            else
            {
                DebugManager.instance.addWarning("no handler for message " + id);
            }
        }
    }
}
