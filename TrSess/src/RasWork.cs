/*
 * Wraps the Windows Remote Access Service API in rasapi32.dll to list phonebook entry names, dial
 * an entry, read the status of a connection and hang it up. StartDial loads the stored dial
 * parameters for a named entry into unmanaged memory and passes them to RasDial with no notifier
 * delegate. It keeps the returned connection handle in RasHandle, which HangUp and the status
 * logging then read. GetConnectionStatus copies a connection's state into the public Status*
 * fields, so callers should read those only after it returns true. Error codes are turned into
 * text by GetRasErrorString and logged under Uid.
 */
using System;
using System.Runtime.InteropServices;

namespace TrSess
{
    /// <summary>
    /// Each instance tracks a single RAS connection through RasHandle, so a new dial on the same
    /// instance overwrites the handle of the previous one.
    /// </summary>
    public class RasWork
    {
        #region import-structs

        /// <summary>
        /// Managed image of the native connection status block; each ByValTStr field is an inline
        /// fixed char array sized to the limit plus one for the terminating null.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
        public struct RASCONNSTATUS
        {
            /// <summary>
            /// Must equal Marshal.SizeOf(RASCONNSTATUS) before the call, because RAS uses this size
            /// to recognize the layout it was given.
            /// </summary>
            public int size;

            public RasConnectionState connectionState;
            public int errorCode;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxDeviceType + 1)]
            public string deviceType;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxDeviceName + 1)]
            public string deviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxPhoneNumber + 1)]
            public string phoneNumber;
        }

        /// <summary>
        /// Filled in by RasGetEntryDialParams from the stored entry named in entryName, then passed
        /// unchanged to RasDial.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
        public struct RASDIALPARAMS
        {
            public int size;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxEntryName + 1)]
            public string entryName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxPhoneNumber + 1)]
            public string phoneNumber;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxCallbackNumber + 1)]
            public string callbackNumber;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = UNLEN + 1)]
            public string userName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PWLEN + 1)]
            public string password;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DNLEN + 1)]
            public string domain;
            public int subEntryId;
            public IntPtr callbackId;
        }

        #endregion import-structs

        #region RAS-const

        /// <summary>
        /// These limits exclude the terminating null, which is why every struct field using them
        /// adds 1.
        /// </summary>
        private const int MAX_PATH = 260;
        private const int RAS_MaxEntryName = 256;
        public const int RAS_MaxPhoneNumber = 128;
        public const int RAS_MaxCallbackNumber = 128;

        public const int UNLEN = 256; //  Maximum user name length
        public const int PWLEN = 256; //  Maximum password length
        public const int DNLEN = 15; //  Maximum domain name length

        /// <summary>
        /// Win32 error code that HangUp and GetConnectionStatus log separately from other RAS
        /// errors, without looking up its text.
        /// </summary>
        public const int ERROR_INVALID_HANDLE = 6;
        public const int RAS_MaxDeviceType = 16;
        public const int RAS_MaxIpAddress = 15;
        public const int RAS_MaxIpxAddress = 21;
        public const int RAS_MaxDeviceName = 128;

        #endregion RAS-consts

        #region RAS-import

        /// <summary>
        /// lpcb is in/out: the byte size of the array on input, and the required size on return;
        /// lpcEntries receives the entry count.
        /// </summary>
        [DllImport("rasapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        extern static UInt32 RasEnumEntries(IntPtr reserved, IntPtr lpszPhonebook, [In, Out]RASENTRYNAME[] lprasentryname, ref int lpcb, ref int lpcEntries);

        /// <summary>
        /// The connection handle comes back through lphRasConn; StartDial passes RasHandle here, so
        /// the field is overwritten by every dial.
        /// </summary>
        [DllImport("rasapi32.dll", EntryPoint = "RasDial", CharSet = CharSet.Unicode)]
        public static extern int RasDial(IntPtr lpRasDialExtensions, String lpszPhonebook, IntPtr lpRasDialParams,
            RasNotifierType dwNotifierType, Delegate lpvNotifier, out IntPtr lphRasConn);

        [DllImport("rasapi32.dll", EntryPoint = "RasGetConnectStatus", CharSet = CharSet.Unicode)]
        static extern int RasGetConnectStatus(
                IntPtr hRasConn,
                IntPtr lpRasConnStatus);

        [DllImport("rasapi32.dll", EntryPoint = "RasGetErrorString", CharSet = CharSet.Unicode)]
        public static extern int RasGetErrorString(int uErrorValue, [In, Out]string lpszErrorString, int cBufSize);

        [DllImport("rasapi32.dll")]
        public static extern int RasHangUp(IntPtr hRasConn);

        /// <summary>
        /// The entry named in the parameter block selects which stored parameters are read;
        /// lpfPassword reports whether a password was retrieved.
        /// </summary>
        [DllImport("rasapi32.dll", CharSet = CharSet.Unicode)]
        public static extern int RasGetEntryDialParams(
            String lpszPhonebook,
            IntPtr lpRasDialParams,
            [MarshalAs(UnmanagedType.Bool)] ref bool lpfPassword
        );

        #endregion RAS-import

        #region RAS-structs

        /// <summary>
        /// CharSet.Auto matches the Auto import of RasEnumEntries, so both resolve to the same
        /// character width.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        struct RASENTRYNAME
        {
            public int dwSize;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RAS_MaxEntryName + 1)]
            public string szEntryName;

            public int dwFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH + 1)]
            public string szPhonebook;
        }

        /// <summary>
        /// Only RasDialFunc2 can be used, because the other two values are marked Obsolete with
        /// error set to true and fail at compile time.
        /// </summary>
        public enum RasNotifierType
        {
            [Obsolete("Use the RasDialFunc2 value.", true)]
            RasDialFunc = 0x00000000,
            [Obsolete("Use the RasDialFunc2 value.", true)]
            RasDialFunc1 = 0x00000001,
            RasDialFunc2 = 0x00000002,
        }


        #endregion RAS-structs

        #region properties

        public scutil.Log LogUtil;
        public Zaldebex.MsgWork msgWork;
        /// <summary>
        /// Set by StartDial through RasDial's out parameter and reset to zero only when HangUp
        /// succeeds.
        /// </summary>
        IntPtr RasHandle;
        public string Uid;

        /// <summary>
        /// The Status* fields change only when GetConnectionStatus succeeds, so after a failure
        /// they keep the values from an earlier call.
        /// </summary>
        public RasConnectionState StatusConnect;
        public string StatusDeviceName;
        public string StatusPhoneNumber;
        public string StatusConnError;
        public int StatusErrCode;

        #endregion properties

        /// <summary>
        /// Strings start empty rather than null, so the log and error messages can format them
        /// before any status has been read.
        /// </summary>
        public RasWork()
        {
            LogUtil = new scutil.Log();
            msgWork = new Zaldebex.MsgWork();
            RasHandle = new IntPtr();

            Uid = "";
            StatusDeviceName = "";
            StatusPhoneNumber = "";
            StatusConnError = "";
        }

        #region RAS-function

        /// <summary>
        /// Returns an empty string for a code of 0 or below, or when RasGetErrorString fails.
        /// Otherwise it fills a 512-character buffer of nulls and keeps the text up to the first
        /// null.
        /// </summary>
        public static string GetRasErrorString(int errorCode)
        {
            string Ret = "";

            if (errorCode > 0)
            {
                try
                {
                    string MsgBuf = new string((char)0, 512);
                    int rc = RasGetErrorString(errorCode, MsgBuf, MsgBuf.Length);
                    if (rc == 0)
                        Ret = MsgBuf.Substring(0, MsgBuf.IndexOf((char)0));
                }
                catch (EntryPointNotFoundException)
                {
                    Ret = "Failed get error code to string";
                }
            }

            return Ret;
        }

        /// <summary>
        /// Two passes. The first call uses a one-element array to learn the entry count (say 3) and
        /// the byte size needed. The second call uses an array of that many elements, each with
        /// dwSize set, and copies out the names.
        /// </summary>
        public static string[] GetRasEntryNames()
        {
            string[] ret = new string[0];

            int lpcb = System.Runtime.InteropServices.Marshal.SizeOf(typeof(RASENTRYNAME));
            int lpcEntries = 0;
            RASENTRYNAME[] rasEntryName = new RASENTRYNAME[1];
            rasEntryName[0].dwSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(RASENTRYNAME));
            RasEnumEntries(IntPtr.Zero, IntPtr.Zero, rasEntryName, ref lpcb, ref lpcEntries);

            // Returns an empty array, never null, when the phonebook has no entries.
            if (lpcEntries == 0) return ret;

            ret = new string[lpcEntries];
            rasEntryName = new RASENTRYNAME[lpcEntries];
            for (int i = 0; i < lpcEntries; i++)
            {
                rasEntryName[i].dwSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(RASENTRYNAME));
            }
            RasEnumEntries(IntPtr.Zero, IntPtr.Zero, rasEntryName, ref lpcb, ref lpcEntries);
            for (int i = 0; i < lpcEntries; i++)
            {
                ret[i] = rasEntryName[i].szEntryName;
            }

            return ret;
        }

        /// <summary>
        /// Returns true only when RasHangUp returns 0. On any other result RasHandle keeps its
        /// value, so a later call retries the same handle.
        /// </summary>
        public bool HangUp()
        {
            LogUtil.PutLogTmp(string.Format("RAS: do HangUp for ras handle <{0}>",
                RasHandle.ToInt32()), Uid);

            bool ret = false;

            try
            {
                int resr = RasHangUp(RasHandle);

                if (resr == TrSess.RasWork.ERROR_INVALID_HANDLE)
                {
                    LogUtil.PutLogTmp("RAS: failed HangUp ras handle, invalid handle", Uid);
                }
                else
                {
                    if (resr == 0)
                    {
                        LogUtil.PutLogTmp("RAS: success HangUp ras handle", Uid);
                        RasHandle = IntPtr.Zero;
                        ret = true;
                    }
                    else
                    {
                        string ErrorMessage = GetRasErrorString(resr);
                        LogUtil.PutLogTmp(string.Format("RAS: failed HangUp ras handle, error: <{0}>, <{1}>", resr, ErrorMessage), Uid);
                    }
                }
            }
            catch (EntryPointNotFoundException)
            {
                LogUtil.PutLogTmp("RAS: failed HangUp ras handle, exception", Uid);
            }

            return ret;
        }

        /// <summary>
        /// Copies a size-stamped status block into unmanaged memory, lets RAS overwrite it, then
        /// reads it back into the Status* fields. The finally block frees the memory on every path,
        /// the early returns included.
        /// </summary>
        public bool GetConnectionStatus(IntPtr handle)
        {
            // Cleared first so that error text from an earlier call does not survive a failed or
            // error-free query.
            StatusConnError = "";

            IntPtr st = IntPtr.Zero;
            try
            {
                int cb = Marshal.SizeOf(typeof(RASCONNSTATUS));
                RASCONNSTATUS rasConnStatus = new RASCONNSTATUS();
                rasConnStatus.size = cb;
                st = Marshal.AllocHGlobal(cb);
                Marshal.StructureToPtr(rasConnStatus, st, true);
                int rc = RasGetConnectStatus(handle, st);
                if (rc == ERROR_INVALID_HANDLE)
                {
                    LogUtil.PutLogTmp("RAS: failed get connect status, invalid handle", Uid);
                    return false;
                }
                else
                {
                    if (rc == 0)
                    {
                        rasConnStatus = (RASCONNSTATUS)Marshal.PtrToStructure(st, typeof(RASCONNSTATUS));
                        // A nonzero errorCode means the connection reported an error, even though
                        // the status query itself returned 0.
                        if (rasConnStatus.errorCode != 0)
                        {
                            StatusConnError = TrSess.RasWork.GetRasErrorString(rasConnStatus.errorCode);
                        }

                        StatusConnect = rasConnStatus.connectionState;
                        StatusErrCode = rasConnStatus.errorCode;
                        StatusDeviceName = rasConnStatus.deviceName;
                        StatusPhoneNumber = rasConnStatus.phoneNumber;
                        return true;
                    }
                    else
                    {
                        string ErrorMessage = GetRasErrorString(rc);
                        LogUtil.PutLogTmp(string.Format("RAS: get connect status, error: <{0}>, <{1}>", rc, ErrorMessage), Uid);
                        return false;
                    }
                }
            }
            catch (EntryPointNotFoundException)
            {
                LogUtil.PutLogTmp("RAS: get connect status, exception", Uid);
            }
            finally
            {
                if (st != IntPtr.Zero)
                    Marshal.FreeHGlobal(st);
            }
            return false;
        }

        /// <summary>
        /// phone is used as the phonebook entry name, not as a number to dial. Returns 1 on
        /// success, or -1 with a description in RetErr.
        /// </summary>
        public int StartDial(string phone, ref string RetErr)
        {
            IntPtr RasDialParams = IntPtr.Zero;
            RASDIALPARAMS rasDialParams = new RASDIALPARAMS();
            string ErrorMessage = "";
            rasDialParams.entryName = phone;
            int rc2 = System.Runtime.InteropServices.Marshal.SizeOf(typeof(RASDIALPARAMS));
            rasDialParams.size = rc2;
            RasDialParams = System.Runtime.InteropServices.Marshal.AllocHGlobal(rc2);
            System.Runtime.InteropServices.Marshal.StructureToPtr(rasDialParams, RasDialParams, true);
            bool password = true;
            // A null phonebook selects the default phonebook. On success the unmanaged block now
            // holds the stored parameters that RasDial reads.
            int dial_res = TrSess.RasWork.RasGetEntryDialParams(null, RasDialParams, ref password);

            if (dial_res != 0)
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(RasDialParams);
                ErrorMessage = GetRasErrorString(dial_res);
                // RasHandle still holds the handle from an earlier dial here, so the status logged
                // describes that earlier connection.
                if (RasHandle.ToInt32() > 0)
                {
                    if (GetConnectionStatus(RasHandle))
                    {
                        LogUtil.PutLogTmp(string.Format("RAS: connection status: connection state <{0}> error code <{1}>, error msg <{2}>, device <{3}>, phone number <{4}>",
                            StatusConnect, StatusErrCode, StatusConnError, StatusDeviceName, StatusPhoneNumber), Uid);
                    }
                }
                RetErr = string.Format("ERROR: failed start dialing RAS phone name <{0}>, error: <{1}> <{2}>, handle <{3}>",
                    phone, dial_res, ErrorMessage, RasHandle.ToInt32());

                return -1;
            }


            // RasHandle receives the new handle whether or not the dial succeeds, and the buffer
            // is freed right after the call on both paths.
            dial_res = TrSess.RasWork.RasDial(System.IntPtr.Zero, null, RasDialParams, TrSess.RasWork.RasNotifierType.RasDialFunc2, null, out RasHandle);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(RasDialParams);

            if (dial_res != 0)
            {
                ErrorMessage = GetRasErrorString(dial_res);
                if (RasHandle.ToInt32() > 0)
                {
                    if (GetConnectionStatus(RasHandle))
                    {
                        LogUtil.PutLogTmp(string.Format("RAS: connection status: connection state <{0}> error code <{1}>, error msg <{2}>, device <{3}>, phone number <{4}>",
                            StatusConnect, StatusErrCode, StatusConnError, StatusDeviceName, StatusPhoneNumber), Uid);
                    }
                }
                // Releases the handle RasDial returned for the failed attempt. After a successful
                // HangUp, the handle shown in RetErr is 0.
                HangUp();
                RetErr = string.Format("ERROR: failed start dialing RAS phone name <{0}>, error: <{1}> <{2}>, handle <{3}>",
                    phone, dial_res, ErrorMessage, RasHandle.ToInt32());

                return -1;
            }

            return 1;
        }

        #endregion RAS-function

    }
}
