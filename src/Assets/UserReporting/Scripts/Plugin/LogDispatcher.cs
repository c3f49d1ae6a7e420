/*
 * Passes Unity log messages on to registered ILogListener objects without keeping those listeners
 * alive. The static constructor hooks Application.logMessageReceivedThreaded once. Each message
 * then goes to every listener that still exists, and entries whose target has been
 * garbage-collected are dropped as they are found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.UserReporting.Scripts.Plugin
{
    public static class LogDispatcher
    {
        private static List<WeakReference> listeners = new List<WeakReference>();

        static LogDispatcher()
        {
            Application.logMessageReceivedThreaded += (logString, stackTrace, logType) =>
            {
                // The callback can run on any thread, so the list is locked here and in Register.
                lock (listeners)
                {
                    int i = 0;
                    while (i < listeners.Count)
                    {
                        var logListener = listeners[i].Target as ILogListener;

                        if (logListener != null)
                        {
                            logListener.ReceiveLogMessage(logString, stackTrace, logType);
                            i++;
                        }
                        else
                        {
                            // i is not advanced after RemoveAt, since the next entry slides into
                            // index i.
                            listeners.RemoveAt(i);
                        }
                    }
                }
            };
        }

        public static void Register(ILogListener logListener)
        {
            lock (listeners)
            {
                listeners.Add(new WeakReference(logListener));
            }
        }
    }
}
