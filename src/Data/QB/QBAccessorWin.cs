using System;
using System.ComponentModel;//InvalidEnumArgumentException
using System.Runtime.InteropServices;
using Interop.QBXMLRP2;//I.e., Interop.QBXMLRP2.dll
using System.Security.Cryptography;
using NorviDex.Common;
using NorviDex.Source.Common;
using System.Runtime.InteropServices.ComTypes;
using NorviDex.Business.Sync;

namespace NorviDex.Data.QB
{
    #region .NET Interop wrapper definitions

    /// <summary>
    /// These values match the Win32 COINIT constants. COINIT_MULTITHREADED is 0, so HasFlag on it
    /// is always true; compare for equality instead.
    /// </summary>
    [Flags]
    enum COINIT : uint
    {
        COINIT_MULTITHREADED        = 0x0,  // OLE calls objects on any thread.
        COINIT_APARTMENTTHREADED    = 0x2,  // Single thread access.
        COINIT_DISABLE_OLE1DDE      = 0x4,  // Disable DDE for OLE1 support.
        COINIT_SPEED_OVER_MEMORY    = 0x8,  // Increase memory usage for speed.
    }

    /// <summary>
    /// REGCLS_SINGLEUSE is 0 and is the absence of the other bits, not a bit that can be combined.
    /// </summary>
    [Flags]
    enum REGCLS : uint
    {
        REGCLS_SINGLEUSE = 0,       // Class object will be used by only one connection at a time.
        REGCLS_MULTIPLEUSE = 1,     // Class object will be used by multiple connections simultaneously.
        REGCLS_MULTI_SEPARATE = 2,  // ACTIVEX ONLY: Multiple use, but separate control over each connection.
        REGCLS_SUSPENDED = 4,       // Register other half of APARTMENTTHREADED COM Apt
        REGCLS_SURROGATE = 8,       // EXE/DLL running as surrogate for activator's process
    }

    /// <summary>
    /// The composites come out as CLSCTX_INPROC = 0x3 and CLSCTX_ALL = 0x1F, which sets all five
    /// low bits.
    /// </summary>
    [Flags]
    enum CLSCTX : uint
    {
        CLSCTX_INPROC_SERVER = 0x1,     // The code that creates and manages objects of this class is a DLL that runs in the same process as the caller of the function specifying the class context.
        CLSCTX_INPROC_HANDLER = 0x2,    // The code that manages objects of this class is an in-process handler. This is a DLL that runs in the client process and implements client-side structures of this class when instances of the class are accessed remotely.
        CLSCTX_LOCAL_SERVER = 0x4,      // The EXE code that creates and manages objects of this class runs on same machine but is loaded in a separate process space.
        CLSCTX_INPROC_SERVER16 = 0x8,   // A 16-bit server that runs in the same process as the caller.
        CLSCTX_REMOTE_SERVER = 0x10,    // A remote machine.
        CLSCTX_INPROC_HANDLER16 = 0x20, // The 16-bit handler code that manages objects of this class is an in-process handler. This is a DLL that runs in the client process and implements client-side structures of this class when instances of the class are accessed remotely.
        CLSCTX_RESERVED1 = 0x40,        // Used internally; do not use.
        CLSCTX_RESERVED2 = 0x80,        // Used internally; do not use.
        CLSCTX_RESERVED3 = 0x100,       // Used internally; do not use.
        CLSCTX_RESERVED4 = 0x200,       // Used internally; do not use.
        CLSCTX_NO_CODE_DOWNLOAD = 0x400,// The calling thread cannot tolerate downloading the implementation code for the requested object's class, such as when downloading the code would result in a modal dialog box being displayed.
        CLSCTX_RESERVED5 = 0x800,       // Used internally; do not use.
        CLSCTX_NO_CUSTOM_MARSHAL = 0x1000, // Return an error if the class requires a custom marshaler.
        CLSCTX_ENABLE_CODE_DOWNLOAD = 0x2000,// Permits downloading the code for an object class if it is not already installed on the system.
        CLSCTX_NO_FAILURE_LOG = 0x4000,      // The caller does not want registry failures logged.
        CLSCTX_DISABLE_AAA = 0x8000,    // Disable Activate-as-Activator. Used by the service control manager (SCM), it is an error for anyone else to use it.
        CLSCTX_ENABLE_AAA = 0x10000,    // Enable Activate-as-Activator. Requested by SCM to get the additional reg key support that enables AAA.
        CLSCTX_FROM_DEFAULT_CONTEXT = 0x20000, // AppID is default context value, it is an error for anyone else to use it.
        CLSCTX_INPROC = CLSCTX_INPROC_SERVER | CLSCTX_INPROC_HANDLER,
        CLSCTX_SERVER = CLSCTX_INPROC_SERVER16 | CLSCTX_LOCAL_SERVER | CLSCTX_REMOTE_SERVER,
        CLSCTX_ALL = CLSCTX_INPROC | CLSCTX_SERVER
    }

    /// <summary>
    /// Sequential layout marshals x then y as two 32-bit ints; reordering or retyping the fields
    /// breaks the native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int x;

        public int y;
    }

    /// <summary>
    /// Native code reads this struct field by field in declared order. The IntPtr fields are 4 or 8
    /// bytes depending on process bitness, so the struct's size differs between 32- and 64-bit.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [ComVisible(false)]
    public struct MSG
    {
        public IntPtr hwnd;
        public uint message;
        public IntPtr wParam;
        public IntPtr lParam;
        public uint time;
        /// <summary>
        /// Embedded by value, so its two ints sit inline at the end of the struct.
        /// </summary>
        public POINT pt;
    }

    #endregion .NET Interop wrapper definitions
}
