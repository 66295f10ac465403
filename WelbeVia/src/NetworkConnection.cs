/*
 * Connects a socket within a time limit by pairing an asynchronous BeginConnect with a wait on a
 * shared reset event. ConnectServer resets the event, records the socket as current under a lock,
 * starts the connect and blocks. ConnectCallBack ends the connect, stores success or the caught
 * exception in static fields and signals the event. All of this state is static, so every call
 * shares one event, one result flag and one stored exception.
 */
using System;
using System.Net.Sockets;
using System.Threading;

namespace WelbeVia
{
    class NetworkConnection
    {
        private static Boolean IsConnectionSuccessful = false;
        private static ManualResetEvent TimeoutObject = new ManualResetEvent(false);
        private static Exception socketexception;
        private static readonly object ConnectLock = new object();
        private static Socket CurrentSocket;

        public static bool ConnectServer(Socket Controller, string host, int port, int timeout)
        {
            // The reset has to come before BeginConnect, so a signal left from an earlier attempt
            // is not read as this attempt's result.
            TimeoutObject.Reset();
            lock (ConnectLock)
            {
                CurrentSocket = Controller;
            }
            Controller.BeginConnect(host, port, ConnectCallBack, Controller);
            if (TimeoutObject.WaitOne(timeout, false))
            {
                if (IsConnectionSuccessful)
                    return true;
                else
                {
                    Controller.Disconnect(false);
                    // Rethrows the exception that ConnectCallBack stored for this socket.
                    throw socketexception;
                }
            }
            else
            {
                lock (ConnectLock)
                {
                    // With CurrentSocket cleared, a late callback for this socket takes the
                    // early-exit branch and leaves the shared result alone.
                    CurrentSocket = null;
                }
                // Closing cancels the pending connect; its callback is then ignored.
                Controller.Close();
                throw new TimeoutException("TimeOut Exception");
            }
        }

        private static void ConnectCallBack(IAsyncResult asyncresult)
        {
            Socket socket = asyncresult.AsyncState as Socket;
            Monitor.Enter(ConnectLock);
            // A callback for a socket that is no longer current only ends its connect, swallowing
            // any error, and neither sets the event nor changes the stored result.
            if (socket != CurrentSocket)
            {
                Monitor.Exit(ConnectLock);
                try { socket.EndConnect(asyncresult); } catch (Exception) { }
                return;
            }
            try
            {
                IsConnectionSuccessful = false;
                socket.EndConnect(asyncresult);

                if (socket.Connected)
                    IsConnectionSuccessful = true;
            }
            catch (Exception ex)
            {
                socketexception = ex;
                IsConnectionSuccessful = false;
            }
            finally
            {
                TimeoutObject.Set();
                Monitor.Exit(ConnectLock);
            }
        }
    }
}
