using System;
using System.Runtime.InteropServices;

namespace FC
{
    /// <summary>
    /// OLE消息过滤器：COM服务器忙时重试调用，而不是直接报错
    /// </summary>
    public class MessageFilter : IOleMessageFilter
    {
        /// <summary>
        /// The filter applies only to the thread that calls this; COM message filters work only in
        /// a single-threaded apartment.
        /// </summary>
        public static void Register()
        {
            IOleMessageFilter newFilter = new MessageFilter();
            IOleMessageFilter oldFilter = null;
            CoRegisterMessageFilter(newFilter, out oldFilter);
        }

        public static void Revoke()
        {
            IOleMessageFilter oldFilter = null;
            // Passing null removes the filter; the previous filter is not put back.
            CoRegisterMessageFilter(null, out oldFilter);
        }

        int IOleMessageFilter.HandleInComingCall(int dwCallType, IntPtr hTaskCaller, int dwTickCount, IntPtr lpInterfaceInfo)
        {
            // SERVERCALL_ISHANDLED
            return 0;
        }

        int IOleMessageFilter.RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount, int dwRejectType)
        {
            // SERVERCALL_RETRYLATER：立即重试；其他拒绝：取消调用
            if (dwRejectType == 2)
            {
                // A return below 100 tells COM to retry the rejected call.
                return 99;
            }
            // -1 makes COM cancel the call, and the caller gets the rejection error.
            return -1;
        }

        int IOleMessageFilter.MessagePending(IntPtr hTaskCallee, int dwTickCount, int dwPendingType)
        {
            // PENDINGMSG_WAITDEFPROCESS
            return 2;
        }

        [DllImport("Ole32.dll")]
        private static extern int CoRegisterMessageFilter(IOleMessageFilter newFilter, out IOleMessageFilter oldFilter);
    }

    /// <summary>
    /// The GUID and the method order must match the system's message filter interface, or COM calls
    /// the wrong methods.
    /// </summary>
    [ComImport, Guid("00000016-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IOleMessageFilter
    {
        /// <summary>
        /// PreserveSig passes the int straight back to COM as the result code instead of turning it
        /// into an exception.
        /// </summary>
        [PreserveSig]
        int HandleInComingCall(int dwCallType, IntPtr hTaskCaller, int dwTickCount, IntPtr lpInterfaceInfo);

        [PreserveSig]
        int RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount, int dwRejectType);

        [PreserveSig]
        int MessagePending(IntPtr hTaskCallee, int dwTickCount, int dwPendingType);
    }
}
