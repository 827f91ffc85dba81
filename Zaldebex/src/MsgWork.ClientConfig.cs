/*
 * Loads a client configuration text file into the program's settings, section by section. A
 * top-level loader reads lines and dispatches on section headers such as [MAILSET], [TRANSPORT]
 * and [CONNECTION_PROFILES]. Each section reader consumes lines from the same StreamReader and
 * returns a line that becomes the next dispatch key. Profile blocks between START_PROFILE and
 * END_PROFILE are parsed into a ConnectProfile and handed to LoadClientConfigAddDialProfile, which
 * either sends them as a delimited command through radmWork.ProcessCmd or merges them into
 * ConnProfArr and writes them under the registry profiles key. A separate helper class sends list
 * view messages to set extended styles and subitem images.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;
using System.Configuration ;
using System.Runtime.InteropServices ;
using scutil;

namespace Zaldebex 
{
    public partial class MsgWork
    
    {
//-------------------------------------------------
        public static System.Configuration.AppSettingsReader configurationAppSettings
            = new System.Configuration.AppSettingsReader();

        /// <summary>
        /// Callback signatures. The MsgInfo and FldNodeSet arguments are passed by ref, so a callee
        /// can change the caller's variable, not just its contents.
        /// </summary>
        public delegate void AddNewMsgToFolder( ref MsgInfo msgInf) ;
        public delegate int GetFolderSet(ref FldNodeSet fldSet, string path);
        public delegate void DoTransferSession() ;
        public delegate void ComprProgress(int cnt);
        public delegate void ComprProgressWnd(int cnt);
        public delegate void SetUnComprWnd(string buf , int sz) ;
    
        /// <summary>
        /// Managed layout of the Win32 SHFILEINFO structure. Its fields must stay in this order and
        /// keep these types for marshalling to line up with the native structure.
        /// </summary>
        public struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            /// <summary>
            /// ByValTStr with SizeConst 260 embeds a fixed 260-character buffer inline in the
            /// struct instead of a pointer. Longer strings are truncated when marshalled.
            /// </summary>
            [MarshalAs (UnmanagedType.ByValTStr,SizeConst=260)] public string szDisplayName;
            [MarshalAs (UnmanagedType.ByValTStr,SizeConst=80)] public string szTypeName;
        };


        /// <summary>
        /// Applies one parsed profile in one of two ways. When toSrvLight is true, the profile is
        /// sent as a single command and nothing is stored locally. Otherwise it is merged into
        /// ConnProfArr by case-insensitive name and written under HKLM. Errors are reported through
        /// Mbox and never thrown to the caller.
        /// </summary>
        public void LoadClientConfigAddDialProfile(ConnectProfile prof, bool toSrvLight )
        {   bool exists ;
            string  lastErr="";
            string val="";
            int ret;
            ConnectProfile pProf;
            int i;
            string subKeyName ;
            RegistryKey hKey;

            // A profile without a Name cannot be keyed in ConnProfArr or the registry, so it is
            // rejected before anything is sent or stored. This also catches blocks that had no
            // Name= line.
            if( prof.Name.Length < 1 )
            {   Mbox("Name of the loading profile is empty") ;
                return;
            }

            // Only device types 0 (COM port) and 1 (TCP) pass this check. Later branches treat 0
            // as serial and every other accepted value as TCP.
            if( prof.DeviceType > 1 )
            {   Mbox("Device type {0} not correct fro the profile {1}", prof.DeviceType, prof.Name);
                return;
            }

            exists = false ;

            if (toSrvLight)
            {
                string cmd;

                // Builds the command as a fixed code, then \x05, then \x01-separated fields. The
                // profile name fills the first two fields, because {0} is used twice. For Name
                // "A", UserName "u", DeviceType 1 and the rest zero, the command starts
                // "004\x05A\x01A\x01u\x01". The field order is positional, so the receiver depends
                // on it.
                cmd = string.Format("004\x05{0}\x01{0}\x01{1}\x01{2}\x01{3}\x01{4}\x01{5}\x01{6}\x01{7}\x01{8}\x01{9}",
                prof.Name ,
                prof.UserName ,
                prof.UserPassw ,
                prof.DeviceType ,
                prof.TransfTimeout,
                prof.TransfBlockSize ,
                prof.TransfSndBlockDelay ,
                Convert.ToInt32( prof.DoAutoConnect ),
                prof.AutoConnTout,
                prof.TransfUseCRCcheck);

                // Appends six device-specific fields. The serial branch sends COM port, dial
                // number, modem, dial tone as 0/1, a literal 0 and the default flag. The TCP
                // branch sends IP, server name, port, RAS profile name, UseRas as 0/1 and the
                // default flag.
                if (prof.DeviceType == 0)
                {
                    cmd += string.Format("\x01{0}\x01{1}\x01{2}\x01{3}\x01{4}\x01{5}"
                    ,prof.ComPort,
                    prof.DialNum,
                    prof.Modem,
                    Convert.ToInt32( prof.DialTone ),
                    0,
                    Convert.ToInt32( prof.isDefault )) ;
                }
                else
                {
                    cmd += string.Format("\x01{0}\x01{1}\x01{2}\x01{3}\x01{4}\x01{5}"
                    , prof.ServerIP
                        ,prof.ServerName
                        ,prof.TcpPort
                        ,prof.RasProfileName
                        ,Convert.ToInt32(prof.UseRas)
                        ,Convert.ToInt32(prof.isDefault));
                }

                string retStr = "";

                ret = radmWork.ProcessCmd(cmd , ref retStr );
                // Any result of zero or below is reported as a failure using radmWork.retErr.
                // Positive results are accepted silently.
                if (ret != 1  && ret <= 0 )
                 {   Mbox("Failed add connection profile {0}\r\nReceived error from FleetMail Server Light, error: {1}",
                                 prof.Name ,radmWork.retErr);
                 }

                // The server path ends here, so ConnProfArr and the registry are left untouched.
                return ;
            }

            ConnectProfile nProf = new ConnectProfile(null);
            // Case-insensitive search by name. On a match, nProf refers to the matching entry and
            // the loop stops.
            for(i=0; i<ConnProfArr.GetCount(); i++)
            {   nProf = ConnProfArr.GetItem(i);
                if( string.Compare(prof.Name , nProf.Name ,true) == 0)
                {   exists = true ;
                    break;
                }
            }

            // For a known name, the incoming settings are copied onto the found entry. Name and
            // isDefault are not copied, and only the fields of the incoming device type are
            // overwritten.
            if( exists) // exists
            {   nProf.UserName= prof.UserName ;
                nProf.UserPassw = prof.UserPassw ;
                nProf.DeviceType = prof.DeviceType ;
                nProf.TransfTimeout = prof.TransfTimeout ;
                nProf.TransfBlockSize = prof.TransfBlockSize ;
                nProf.AutoConnTout = prof.AutoConnTout ;
                nProf.DoAutoConnect = prof.DoAutoConnect ;
                nProf.TransfSndBlockDelay  = prof.TransfSndBlockDelay ;
                nProf.TransfUseCRCcheck  = prof.TransfUseCRCcheck ;

                if( prof.DeviceType == 0 )    // Com port device
                {   nProf.ComPort  = prof.ComPort ;
                    nProf.Modem  = prof.Modem ;
                    nProf.DialNum= prof.DialNum ;
                    nProf.DialTone = prof.DialTone ;
                }

                else                           // remote server TCP
                {   nProf.ServerIP = prof.ServerIP ;
                    nProf.ServerName = prof.ServerName ;
                    nProf.RasProfileName = prof.RasProfileName ;
                    nProf.UseRas = prof.UseRas ;
                    nProf.TcpPort = prof.TcpPort ;
                }
            }

            else
            {   ConnProfArr.Add( prof);
            }

            // One subkey per profile under ProgRootKey\transport\profiles in HKLM. Registry key
            // names are case-insensitive, so a name that differs only in case writes to the same
            // subkey that the ConnProfArr lookup matched.
            subKeyName = string.Format("{0}\\transport\\profiles\\{1}" , ProgRootKey, prof.Name) ;

            try
            {   hKey = Registry.LocalMachine.CreateSubKey( subKeyName);

                if( ! WorkRegistry.SetStringVal( ref hKey, "UserName", prof.UserName, ref lastErr ) )
                {   Mbox( string.Format("ERROR: failed write registry value, err: {0}", lastErr ) );
                }

                if( ! WorkRegistry.SetStringVal( ref hKey, "UserPassw", prof.UserPassw , ref lastErr ) )
                {   Mbox( string.Format("ERROR: failed write registry value, err: {0}", lastErr ) );
                }


                if( ! WorkRegistry.SetDwordVal( ref hKey, "DeviceType", prof.DeviceType , ref lastErr ) )
                {   Mbox( string.Format("ERROR: failed write registry value, err: {0}", lastErr ) );
                }

                if( ! WorkRegistry.SetDwordVal( ref hKey, "TransfTimeout", prof.TransfTimeout, ref lastErr ) )
                {   Mbox( string.Format("ERROR: failed write registry value, err: {0}", lastErr ) );
                }

                if( ! WorkRegistry.SetDwordVal( ref hKey, "TransfBlockSize", prof.TransfBlockSize, ref lastErr ) )
                {   Mbox( string.Format("ERROR: failed write registry value, err: {0}", lastErr ) );
                }

                if( ! WorkRegistry.SetDwordVal( ref hKey, "AutoConnTimeout", prof.AutoConnTout, ref lastErr ) )
                {   Mbox( string.Format("ERROR: failed write registry value, err: {0}", lastErr ) );
                }

                // Booleans are stored as DWORD 0 or 1 by Convert.ToInt32.
                if( ! WorkRegistry.SetDwordVal( ref hKey, "DoAutoConnect", Convert.ToInt32( prof.DoAutoConnect), ref lastErr ) )
                {   Mbox( string.Format("ERROR: failed write registry value, err: {0}", lastErr ) );
                }

                if( ! WorkRegistry.SetDwordVal( ref hKey, "TransfSndBlockDelay", prof.TransfSndBlockDelay, ref lastErr ) )
                {   Mbox( string.Format("ERROR: failed write registry value, err: {0}", lastErr ) );
                }

                if( ! WorkRegistry.SetDwordVal( ref hKey, "TransfUseCRCcheck", prof.TransfUseCRCcheck, ref lastErr ) )
                {   Mbox( string.Format("ERROR: failed write registry value, err: {0}", lastErr ) );
                }

                // Only the fields for the profile's device type are written. Values left from a
                // previous profile of the other type stay in the subkey.
                if( prof.DeviceType == 0 )
                {
                    if( ! WorkRegistry.SetStringVal( ref hKey, "ComPort", prof.ComPort, ref lastErr ) )
                    {   Mbox( string.Format("ERROR: failed write registry value, err: {0}", lastErr ) );
                    }

                    if( ! WorkRegistry.SetStringVal( ref hKey, "Modem", prof.Modem, ref lastErr ) )
                    {   Mbox( string.Format("ERROR: failed write registry value, err: {0}", lastErr ) );
                    }

                    if( ! WorkRegistry.SetStringVal( ref hKey, "DialNum", prof.DialNum, ref lastErr ) )
                    {   Mbox( string.Format("ERROR: failed write registry value, err: {0}", lastErr ) );
                    }

                    if( ! WorkRegistry.SetDwordVal( ref hKey, "DialTone", Convert.ToInt32( prof.DialTone), ref lastErr ) )
                    {   Mbox( string.Format("ERROR: failed write registry value, err: {0}", lastErr ) );
                    }
                }
                else            // DeviceType is Remote server TCP
                {
                    if( ! WorkRegistry.SetStringVal( ref hKey, "ServerIP", prof.ServerIP, ref lastErr ) )
                    {   Mbox( string.Format("ERROR: failed write registry value, err: {0}", lastErr ) );
                    }

                    if( ! WorkRegistry.SetStringVal( ref hKey, "ServerName", prof.ServerName, ref lastErr ) )
                    {   Mbox( string.Format("ERROR: failed write registry value, err: {0}", lastErr ) );
                    }

                    if( ! WorkRegistry.SetStringVal( ref hKey, "RasProfileName", prof.RasProfileName, ref lastErr ) )
                    {   Mbox( string.Format("ERROR: failed write registry value, err: {0}", lastErr ) );
                    }

                    if( ! WorkRegistry.SetDwordVal( ref hKey, "UseRas", Convert.ToInt32(prof.UseRas), ref lastErr ) )
                    {   Mbox( string.Format("ERROR: failed write registry value, err: {0}", lastErr ) );
                    }

                    if( ! WorkRegistry.SetDwordVal( ref hKey, "TcpPort", prof.TcpPort, ref lastErr ) )
                    {   Mbox( string.Format("ERROR: failed write registry value, err: {0}", lastErr ) );
                    }
                }

                hKey.Close();
              }
            catch (Exception e)
            {   Mbox("ERROR loading config START_PROFILE section, err={0}" , e.Message );
            }
        
        }


        /// <summary>
        /// Parses one profile block from sr, starting just after a START_PROFILE line. Lines are
        /// matched by case-insensitive prefix "Key=". A key whose value is empty is ignored,
        /// because each test also requires the line to be longer than the prefix. Unknown lines are
        /// skipped. The block ends at END_PROFILE, at a "[" header or at end of file, and the
        /// profile is then passed to LoadClientConfigAddDialProfile. Returns the last line read.
        /// </summary>
        public string LoadClientConfigDialProfile( StreamReader sr , bool toSrvLight, string defProf)
        {
        
            string buf="";
            string valStr = "";
            string lastErr="";
            int val = 0;
            string sectName ;


            try
            {
                ConnectProfile prof = new ConnectProfile(null);


                while( sr.Peek() >= 0)
                {   
                    buf = sr.ReadLine();
                    
                    // A section header ends the profile even without END_PROFILE. The profile
                    // parsed so far is still applied at the end of the method.
                    if( String.Compare(buf , 0 , "[", 0 , 1 ,true) == 0 )
                    {   break;
                    }

                    else if( String.Compare(buf , "START_PROFILE" ,true) == 0 )
                    {   buf = LoadClientConfigDialProfile( sr, toSrvLight,  defProf);
                    }

                    else if( String.Compare(buf , 0 ,  "Name=" , 0 , 5 , true ) == 0 &&
                        buf.Length > 5)
                    {   prof.Name = buf.Substring(5);
                        // The profile is marked default only if a DefaultProfile= line came before
                        // this START_PROFILE in the section. defProf is passed by value when the
                        // block starts, so a later DefaultProfile= line does not affect it.
                        if(defProf.Length > 0 && String.Compare(defProf, prof.Name, true) == 0 )
                        {   prof.isDefault = true;
                        }
                    }

                    else if( String.Compare(buf , 0 , "UserName=" ,0 ,9 , true ) == 0 && 
                        buf.Length > 9)
                    {   prof.UserName = buf.Substring(9);
                    }

                    else if( String.Compare(buf , 0 , "UserPassw=" , 0 , 10 ,true) == 0 && 
                        buf.Length > 10)
                    {   prof.UserPassw = buf.Substring(10);
                    }

                    else if( String.Compare(buf , 0 , "DeviceType=" ,0 , 11 , true) == 0 && 
                        buf.Length > 11)
                    {   valStr = buf.Substring(11);
                        // When conversion fails, the field keeps the value it had from the
                        // ConnectProfile constructor or from an earlier line, and a message is
                        // shown. A later valid line for the same key overwrites it.
                        if( !DataString.ConvertStrToInt( valStr , ref val , ref lastErr ))
                        {   Mbox( "Failed read value DeviceType, err: {0}", lastErr);
                        }
                        else
                        {   prof.DeviceType = val;
                        }
                    }

                    else if( string.Compare(buf , 0 , "TransfTimeout=" , 0 , 14 , true) == 0 && 
                        buf.Length > 14)
                    {   valStr = buf.Substring(14);
                        if( !DataString.ConvertStrToInt( valStr , ref val , ref lastErr ))
                        {   Mbox( "Failed read value TransfTimeout, err: {0}", lastErr);
                        }
                        else
                        {   prof.TransfTimeout = val;
                        }
                    }

                    else if( string.Compare(buf , 0 , "TransfBlockSize=" ,0 ,16 , true) == 0 && 
                        buf.Length > 16)
                    {   valStr = buf.Substring(16);
                        if( !DataString.ConvertStrToInt( valStr , ref val , ref lastErr ))
                        {   Mbox( "Failed read value TransfBlockSize, err: {0}", lastErr);
                        }
                        else
                        {   prof.TransfBlockSize = val;
                        }
                    }

                    else if( string.Compare(buf , 0 , "AutoConnTimeout=" , 0 ,16 , true) == 0 && 
                        buf.Length > 16)
                    {   valStr = buf.Substring(16);
                        if( !DataString.ConvertStrToInt( valStr , ref val , ref lastErr ))
                        {   Mbox( "Failed read value AutoConnTimeout, err: {0}", lastErr);
                        }
                        else
                        {   prof.AutoConnTout = val;
                        }
                    }

                    else if( string.Compare(buf , 0 , "DoAutoConnect=" , 0 ,14 , true) == 0  && 
                        buf.Length > 14)
                    {   valStr = buf.Substring(14);
                        // DoAutoConnect is true for any value above zero. Zero and negative values
                        // give false.
                        if( !DataString.ConvertStrToInt( valStr , ref val , ref lastErr ))
                        {   Mbox( "Failed read value AutoConnTimeout, err: {0}", lastErr);
                        }
                        else if( val > 0)
                        {   prof.DoAutoConnect = true;
                        }
                        else
                        {   prof.DoAutoConnect = false;
                        }
                    }

                    else if( string.Compare(buf , 0 , "TransfSndBlockDelay=" , 0 , 20 , true) == 0  && 
                        buf.Length > 20)
                    {   valStr = buf.Substring(20);
                        if( !DataString.ConvertStrToInt( valStr , ref val , ref lastErr ))
                        {   Mbox( "Failed read value TransfSndBlockDelay, err: {0}", lastErr);
                        }
                        else
                        {   prof.TransfSndBlockDelay = val;
                        }
                    }

                    else if( string.Compare(buf , 0 , "TransfUseCRCcheck=" , 0 , 18 , true) == 0  && 
                        buf.Length > 18)
                    {   valStr = buf.Substring(18);
                        if( !DataString.ConvertStrToInt( valStr , ref val , ref lastErr ))
                        {   Mbox( "Failed read value TransfUseCRCcheck, err: {0}", lastErr);
                        }
                        else
                        {   prof.TransfUseCRCcheck = val;
                        }
                    }

                    else if( string.Compare(buf , 0 , "ComPort=" , 0 , 8 ,true) == 0  && 
                        buf.Length > 8)
                    {   prof.ComPort = buf.Substring(8);
                    }

                    else if( string.Compare(buf , 0 , "Modem=" , 0 , 6 ,true) == 0 && 
                        buf.Length > 6)
                    {   prof.Modem = buf.Substring(6);
                    }

                    else if( string.Compare(buf , 0 , "DialNum=" , 0 , 8 ,true) == 0 && 
                        buf.Length > 8)
                    {   prof.DialNum = buf.Substring(8);
                    }

                    else if( string.Compare(buf , 0 , "DialTone=" , 0 , 9 , true) == 0 && 
                        buf.Length > 9)
                    {   valStr = buf.Substring(9);
                        // Same mapping as DoAutoConnect: "DialTone=1" gives true, while
                        // "DialTone=0" or "DialTone=-1" gives false.
                        if( !DataString.ConvertStrToInt( valStr , ref val , ref lastErr ))
                        {   Mbox( "Failed read value DialTone, err: {0}", lastErr);
                        }
                        else if( val > 0)
                        {   prof.DialTone = true;
                        }
                        else
                        {   prof.DialTone = false;
                        }
                    }

                    else if( string.Compare(buf , 0 , "ServerIP=" , 0 ,9 ,true) == 0 && 
                        buf.Length > 9)
                    {   prof.ServerIP = buf.Substring(9);
                    }

                    else if( string.Compare(buf , 0 , "ServerName=" ,0 , 11 ,true) == 0  && 
                        buf.Length > 11)
                    {   prof.ServerName = buf.Substring(11);
                    }

                    else if( string.Compare(buf , 0 , "RasProfileName=" , 0 , 15 ,true) == 0 && 
                        buf.Length > 15)
                    {   prof.RasProfileName = buf.Substring(15);
                    }

                    else if( string.Compare(buf , 0 , "TcpPort=" , 0 , 8 , true) == 0  && 
                        buf.Length > 8)
                    {   valStr = buf.Substring(8);
                        if( !DataString.ConvertStrToInt( valStr , ref val , ref lastErr ))
                        {   Mbox( "Failed read value TcpPort, err: {0}", lastErr);
                        }
                        else
                        {   prof.TcpPort = val;
                        }
                    }

                    else if( string.Compare(buf , 0 , "UseRas=" , 0 , 7 ,true) == 0 && 
                        buf.Length > 7)
                    {   valStr = buf.Substring(7);
                        if( !DataString.ConvertStrToInt( valStr , ref val , ref lastErr ))
                        {   Mbox( "Failed read value UseRas, err: {0}", lastErr);
                        }
                        else if( val > 0)
                        {   prof.UseRas = true;
                        }
                        else
                        {   prof.UseRas = false;
                        }
                    }

                    // Checked after every line, including one returned by a nested profile. Both
                    // END_PROFILE and a header stop the loop.
                    if( string.Compare(buf , 0 ,"[" ,0 ,1, true) == 0 ||
                        string.Compare(buf , "END_PROFILE" , true) == 0  )
                    {   break;
                    }
                }
                // Runs once per block, including when input ran out before END_PROFILE. A block
                // with no Name is rejected inside the call.
                LoadClientConfigAddDialProfile( prof , toSrvLight);

            }
            catch (Exception e)
            {   Mbox("ERROR loading config START_PROFILE section, err={0}" , e.Message );
            }
       
            // If an exception occurs, buf holds the last line read before it.
            return buf;
        }


        /// <summary>
        /// Reads the [CONNECTION_PROFILES] section until the next "[" header or end of file, and
        /// returns that stopping line. DefaultProfile= is remembered for the profile blocks that
        /// follow it, and each START_PROFILE block is parsed and applied. The value returned by
        /// LoadClientConfigDialProfile is ignored here.
        /// </summary>
        public  string LoadClientConfigProfilesSec( StreamReader sr, bool toSrvLight)
        {
            string buf="";
            string defProf="";

            string sectName ;
            string lastErr="";

            try
            {   
                while( sr.Peek() >= 0)
                {   buf = sr.ReadLine();
          
                    if( String.Compare(buf , 0 , "[", 0 , 1 ,true) == 0 )
                    {   break;
                    }

                    else if( string.Compare( buf , 0 , "DefaultProfile=" , 0 , 15 , true) == 0 && 
                        buf.Length > 15)
                    {   defProf = buf.Substring(15);
                    }

                    else if( String.Compare(buf , "START_PROFILE" ,true) == 0 )
                    {   LoadClientConfigDialProfile( sr, toSrvLight, defProf);
                    }
                }
           
                // The registry default is only updated on the local path. On the server path, the
                // default flag has already been sent inside each profile command.
                if( defProf.Length >0 && !toSrvLight) 
                {   RegistryKey hKey;

                    sectName =string.Format("{0}\\transport\\profiles" , ProgRootKey );
                    // Opens the key for writing. The profile subkeys below it were created by
                    // LoadClientConfigAddDialProfile.
                    hKey = Registry.LocalMachine.OpenSubKey( sectName , true );
                    if( hKey == null)
                    {   ULog.PutLog( string.Format("Failed open registry key {0}\\transport\\profiles" ,ProgRootKey), 
                            1 , 1);
                    }
                    else
                    {   bool writeReg = false ;
                        string regDefProf = "";

                        // The default is written when the stored value cannot be read, or when it
                        // is non-empty and differs case-insensitively from defProf. An existing
                        // empty value, or one equal to defProf, is left alone.
                        if( ! WorkRegistry.GetStringVal( ref hKey, "DefaultProfile" ,ref regDefProf ,ref lastErr ) )
                        {   writeReg = true;
                        }
                        else if( regDefProf.Length > 0 && string.Compare(regDefProf, defProf, true) != 0 )  
                        {   writeReg = true;
                        }

                        if( writeReg )
                        {   
                            if( ! WorkRegistry.SetStringVal( ref hKey, "DefaultProfile" ,defProf ,ref lastErr ) )
                            {   Mbox( string.Format("Failed write registry value, error: {0}", lastErr) ) ;
                            }

                            // After a write, exactly the entries whose name matches defProf
                            // case-insensitively get isDefault true, and all others are cleared.
                            // This runs only when writeReg is set.
                            for( int i=0; i < ConnProfArr.GetCount(); i++)
                            {   if( String.Compare(defProf , ConnProfArr.GetItem(i).Name , true ) == 0)
                                {   ConnProfArr.GetItem(i).isDefault = true;
                                }
                                else
                                {   ConnProfArr.GetItem(i).isDefault = false ;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {   Mbox("ERROR loading config [CONNECTION_PROFILES] section, err={0}" , e.Message );
            }
             return(buf );
        }


        /// <summary>
        /// Drives parsing of the whole file. curSect holds the most recent line and is compared
        /// against the known headers. A known header passes the reader to its section loader, whose
        /// returned string becomes the next curSect. Any other line is simply read past.
        /// Exceptions, including a missing file, are shown through Mbox.
        /// </summary>
        public void LoadClientConfigFromFile( string cfgFName )
        {   string curSect="" ;

            try
            {   string buf="";
                StreamReader sr = new StreamReader( cfgFName );

                while( sr.Peek() >= 0)
                {   
                    if( string.Compare(curSect , "[MAILSET]" , true) == 0 )
                    {   curSect = LoadClientConfigMainSec( sr );   
                    }

                    else if( string.Compare(curSect , "[TRANSPORT]" , true) == 0 )
                    {   curSect = LoadClientConfigTransportSec( sr );   
                    }

                    else if( string.Compare(curSect , "[CONNECTION_PROFILES]" , true) == 0 )
                    {   
                        // Passing false selects the local path, so profiles are stored in
                        // ConnProfArr and the registry.
                        curSect = LoadClientConfigProfilesSec( sr, false);   
                    }

                    else
                    {   curSect = sr.ReadLine();
                    }

                    // Ensures each pass starts on a header where possible. If curSect is not a "["
                    // line, one more line is read. For the lines "x" then "[MAILSET]", the else
                    // branch reads "x", this step reads "[MAILSET]", and the next pass dispatches
                    // to LoadClientConfigMainSec.
                    if( string.Compare(curSect, 0 , "[" ,0,1 , true) != 0 )
                    {   curSect = sr.ReadLine();
                    }
                }
                sr.Close();
            }
            catch (Exception e)
            {   Mbox("ERROR loading config, err={0}" , e.Message );
            }
        }

        /// <summary>
        /// Same dispatch loop as LoadClientConfigFromFile, but only [MAILSET] is handled. All other
        /// sections, including profiles, are read past line by line.
        /// </summary>
        public void LoadRMCClientConfigFromFile( string cfgFName )
        {   string curSect="" ;

            try
            {   string buf="";
                StreamReader sr = new StreamReader( cfgFName );

                while( sr.Peek() >= 0)
                {   
                    if( string.Compare(curSect , "[MAILSET]" , true) == 0 )
                    {   curSect = LoadClientConfigMainSec( sr );   
                    }

                    else
                    {   curSect = sr.ReadLine();
                    }

                    if( string.Compare(curSect, 0 , "[" ,0,1 , true) != 0 )
                    {   curSect = sr.ReadLine();
                    }
                }
                sr.Close();
            }
            catch (Exception e)
            {   Mbox("ERROR loading config, err={0}" , e.Message );
            }
        }

        /// <summary>
        /// Reads the [MAILSET] section for the server path. Only AdminMail= is acted on: it is sent
        /// as a command through radmWork.ProcessCmd, and other keys are skipped. Returns the "["
        /// line that ended the section, or the last line read.
        /// </summary>
        public string LoadSrvLightConfigMainSec( StreamReader sr )
        {
            string buf="";
            RegistryKey hKey ;
            string lastErr="";


            try
            {   hKey = Registry.LocalMachine.OpenSubKey ( ProgRootKey , true );
                // If ProgRootKey cannot be opened, a message is shown and the next line is
                // returned without reading the section. The caller's dispatch loop then continues
                // from that line.
                if( hKey == null)
                {   Mbox("ERROR loading config [MAILSET] section, failed open registry key {0}", ProgRootKey);
                    buf = sr.ReadLine(); 
                    return buf;
                }

                while( sr.Peek() >= 0)
                {   buf = sr.ReadLine();
                    if( String.Compare(buf , 0 , "[", 0 , 1 ,true) == 0 )
                    {   break;
                    }

                    // AdminMail ;
                    else if( string.Compare( buf , 0 , "AdminMail=" , 0 , 10 , true) == 0 && 
                        buf.Length > 10)
                    {   string val;
                        val = buf.Substring(10);

                        string cmd ;
                        // Command format is a fixed code, \x05, then the setting name and value
                        // separated by \x01. For "AdminMail=a@b", the command is
                        // "043\x05AdminMail\x01a@b".
                        cmd = string.Format("043\x05{0}\x01{1}","AdminMail" , val);

                        string retStr = "";

                        int ret;

                        ret = radmWork.ProcessCmd(cmd , ref retStr );
                        // As elsewhere, a result of zero or below is reported and parsing
                        // continues with the next line.
                        if ( ret != 1  && ret <= 0)
                        {   Mbox("Received error from FleetMail Server Light, error: {0}",radmWork.retErr);
                        }
                    }
                }


                hKey.Close();
            }
            catch (Exception e)
            {   Mbox("ERROR loading config [MAILSET] section, err={0}" , e.Message );
            }
            return(buf);
        }

        /// <summary>
        /// Same dispatch loop as LoadClientConfigFromFile, targeting the server path. [MAILSET] is
        /// read by LoadSrvLightConfigMainSec, and profiles are loaded with toSrvLight true. Each
        /// profile is therefore sent as a command, and neither ConnProfArr nor the registry default
        /// is updated. [TRANSPORT] is not handled and is read past.
        /// </summary>
        public void LoadSrvLightConfigFromFile( string cfgFName )
        {   string curSect="" ;

            try
            {   string buf="";
                StreamReader sr = new StreamReader( cfgFName );

                while( sr.Peek() >= 0)
                {   
                    if( string.Compare(curSect , "[MAILSET]" , true) == 0 )
                    {   curSect = LoadSrvLightConfigMainSec( sr );   
                    }

                    else if( string.Compare(curSect , "[CONNECTION_PROFILES]" , true) == 0 )
                    {   curSect = LoadClientConfigProfilesSec( sr, true );   
                    }

                    else
                    {   curSect = sr.ReadLine();
                    }

                    if( string.Compare(curSect, 0 , "[" ,0,1 , true) != 0 )
                    {   curSect = sr.ReadLine();
                    }
                }
                sr.Close();
            }
            catch (Exception e)
            {   Mbox("ERROR loading config, err={0}" , e.Message );
            }
        }


    }//1end

}






namespace Zaldebex 
{
    /// <summary>
    /// Thin wrapper over user32 SendMessage for list view controls. It sets extended styles and
    /// assigns text and image indexes to individual subitems by window handle.
    /// </summary>
    public class LVItemImg
    {   public const int LVW_FIRST = 0x1000;
        /// <summary>
        /// LVW_FIRST and LVM_FIRST are both 0x1000. This gives 0x1032, the same value as the Win32
        /// LVM_SETCOLUMN message.
        /// </summary>
        public const int LVM_SETCOLUMN = (LVW_FIRST + 50);

        // ListView messages
        public const int LVM_FIRST =  0x1000 ;
        /// <summary>
        /// Message IDs are offsets from 0x1000. For example, LVM_SETITEM is 0x1000 + 6 = 0x1006,
        /// and LVM_SETEXTENDEDLISTVIEWSTYLE is 0x1000 + 54 = 0x1036.
        /// </summary>
        public const int LVM_GETITEM = (LVM_FIRST + 5);
        public const int LVM_SETITEM = (LVM_FIRST + 6);

        // mask members of LV_ITEM structure
        public const int LVIF_TEXT = 0x00000001;
        public const int LVIF_IMAGE = 0x00000002;

        public const int LVM_SETEXTENDEDLISTVIEWSTYLE = (LVM_FIRST + 54);

        /// <summary>
        /// Extended style bits are single-bit flags, so any combination can be OR-ed together.
        /// </summary>
        public const int LVS_EX_GRIDLINES = 0x00000001;
        public const int LVS_EX_SUBITEMIMAGES = 0x00000002;
        public const int LVS_EX_CHECKBOXES = 0x00000004;
        public const int LVS_EX_TRACKSELECT = 0x00000008;
        public const int LVS_EX_HEADERDRAGDROP = 0x00000010;
        public const int LVS_EX_FULLROWSELECT = 0x00000020;
        public const int LVS_EX_ONECLICKACTIVATE = 0x00000040;

        // LV_ITEM structure
        public struct LV_ITEM
        {
            /// <summary>
            /// mask tells the control which of the fields below are valid. Fields not named in mask
            /// are ignored by LVM_SETITEM.
            /// </summary>
            public uint mask;
            public int iItem;
            public int iSubItem;
            public uint state;
            public uint stateMask;
            /// <summary>
            /// The managed string is marshalled to a native string pointer for the call. The
            /// control copies the text when the item is set.
            /// </summary>
            public string pszText;
            public int cchTextMax;
            public int iImage;
            public IntPtr lParam;

        }

        /// <summary>
        /// The raw IntPtr overload is used for messages whose parameters are plain integers, such
        /// as style bits.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);
        /// <summary>
        /// The ref LV_ITEM overload marshals the struct by address, as LVM_SETITEM expects in
        /// lParam.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern bool SendMessage(IntPtr hWnd, int msg, int wParam, ref LV_ITEM lParam);

        public LVItemImg()
        {
     
        }

        public void SetExtendedPropSubItemMsg( IntPtr Hwnd)
        {

            // For this message, a wParam of zero means every style bit is affected. The control's
            // extended style becomes exactly 0x20 | 0x02 = 0x22, and any other extended styles it
            // had, such as gridlines or checkboxes, are cleared. SUBITEMIMAGES must be on for
            // images in columns other than the first to be drawn.
            SendMessage(Hwnd, LVM_SETEXTENDEDLISTVIEWSTYLE, IntPtr.Zero, (IntPtr)(LVS_EX_FULLROWSELECT | LVS_EX_SUBITEMIMAGES));
        }

        /// <summary>
        /// Sets both the text and the image index of one cell; the mask is LVIF_TEXT | LVIF_IMAGE =
        /// 3. Images for subItem &gt; 0 only show after SetExtendedPropSubItemMsg has enabled
        /// subitem images on the same control.
        /// </summary>
        public void SetSubItemImg( IntPtr Hwnd, int item, int subItem, int ImgIndex , string Text)
        {
            LV_ITEM lvItem = new LV_ITEM();
 
            lvItem.iItem = item;
            lvItem.iSubItem = subItem;
            lvItem.pszText = Text;
            lvItem.mask = LVIF_TEXT | LVIF_IMAGE;
            lvItem.iImage = ImgIndex;
 
            // The return value is ignored, so an invalid item or subitem index fails without
            // notice.
            SendMessage(Hwnd, LVM_SETITEM, 0, ref lvItem);
        }

        /// <summary>
        /// Changes only the image index of one cell. The mask is LVIF_IMAGE = 2, so the cell's
        /// existing text is left as is.
        /// </summary>
        public void SetSubItemOnlyImg( IntPtr Hwnd, int item, int subItem, int ImgIndex )
        {
            LV_ITEM lvItem = new LV_ITEM();
 
            lvItem.iItem = item;
            lvItem.iSubItem = subItem;
            lvItem.mask =  LVIF_IMAGE;
            lvItem.iImage = ImgIndex;
 
            SendMessage(Hwnd, LVM_SETITEM, 0, ref lvItem);
        }
    }



}
