using System;
using System.IO;
using System.Data;
using System.Text;
using System.Collections;
using Microsoft.Win32;
using System.Windows;
using System.Globalization;
using scutil;

namespace Zaldebex
{
    public partial class MsgWork
    {
        public void AdMsgInfToXMLlist( ref MsgInfo msgInf, ref FldNodeSet fldSet )
        {
            XMLmsgList.messageRow rMsg = fldSet.msgList.message.NewmessageRow();
            rMsg.ID = msgInf.ID;
            rMsg.fNameFull = msgInf.fNameFull;
            rMsg.fName = msgInf.fName;
            rMsg.charSet = msgInf.charSet;
            rMsg.Forwarded = msgInf.Forwarded;
            rMsg.fromEmail = msgInf.fromEmail;
            rMsg.fromName = msgInf.fromName;
            rMsg.mailerReceived = msgInf.mailerReceived;
            rMsg.mailerSent = msgInf.mailerSent;
            rMsg.msgCreatedDate = msgInf.msgCreatedDate;
            rMsg.Priority = msgInf.Priority;
            rMsg.Read = msgInf.Read;
            rMsg.Replied = msgInf.Replied;
            rMsg.RequestRead = msgInf.RequestRead;
            rMsg.ServerArrived = msgInf.ServerArrived;
            rMsg.Size = msgInf.Size;
            rMsg.MsgType = msgInf.MsgHdrType;
            rMsg.MsgStatusType = msgInf.MsgStatusType;
            rMsg.CompressedSize = msgInf.CompressedSize;
            rMsg.Subject = msgInf.Subject;
            rMsg.origMsgIDifReport = msgInf.OrigMsgIDifReport;
            if ( msgInf.MsgHdrType == (int)MSGTYPES.REPORT )
            {
                rMsg.reportMsgID = msgInf.ReportType;
            }
            else
            {
                rMsg.reportMsgID = msgInf.reportMsgID;
            }

            string attchStr = "";
            int i = 0;

            for ( i = 0; i < msgInf.bprtArr.GetCount(); i++ )
            {
                string attName = msgInf.bprtArr.GetItem( i ).attachName;

                if ( attName.Length >= 1 )
                {
                    if ( attchStr.Length < 1 )
                    {
                        attchStr += string.Format( "{0}:{1}:{2}", attName, msgInf.bprtArr.GetItem( i ).size, msgInf.bprtArr.GetItem( i ).fName );
                    }
                    else
                    {
                        attchStr += string.Format( ";{0}:{1}:{2}", attName, msgInf.bprtArr.GetItem( i ).size, msgInf.bprtArr.GetItem( i ).fName );
                    }
                }
            }

            rMsg.Attaches = attchStr;

            attchStr = "";
            for ( i = 0; i < msgInf.rcpArr.GetCount(); i++ )
            {
                RcpInf rcpinf = msgInf.rcpArr.GetItem( i );

                if ( rcpinf.Email.Length >= 1 )
                {
                    if ( attchStr.Length < 1 )
                    {
                        attchStr += string.Format( "{0}:{1}:{2}", rcpinf.mode, rcpinf.Email, rcpinf.Name );
                    }
                    else
                    {
                        attchStr += string.Format( ";{0}:{1}:{2}", rcpinf.mode, rcpinf.Email, rcpinf.Name );
                    }
                }
            }

            rMsg.Recipients = attchStr;
            fldSet.msgList.message.AddmessageRow( rMsg );
            if ( !msgInf.Read )
            {
                fldSet.MsgCntUnread++;
            }
        }

        public int ConvMobToMailerFormat( ref MsgInfo msgInf, string hdrBuf )
        {
            string newFname = string.Format( "{0}\\{1}.msg", iniSet.TempDir, msgInf.ID );
            string newfName = string.Format( "{0}.msg", msgInf.ID );

            if ( !FilesWork.TryDelFile( newFname, ref Err ) )
            {
                ULog.PutLog( string.Format( "Failed convert message ID <{0}>, error: <{1}>", msgInf.ID, Err ), (int)MESLEVEL.ERROR, (int)IN_OUT.OUT );
                return -1;
            }

            if ( hdrBuf.Length < 5 )
            {
                ULog.PutLog( string.Format( "Failed convert message ID <{0}>, error: message header lengh < 5", msgInf.ID ), (int)MESLEVEL.ERROR, (int)IN_OUT.OUT );
                return -1;
            }

            try
            {
                File.Copy( msgInf.fNameFull, newFname );
            }
            catch ( Exception e )
            {
                ULog.PutLog( string.Format( "Failed copy message ID <{0}> to temp folder, error: {1}", msgInf.ID, e.Message ), (int)MESLEVEL.ERROR, (int)IN_OUT.OUT );
                return -1;
            }

            msgInf.fName = newfName;
            msgInf.fNameFull = newFname;
            return (int)ZALDEBEX_RESULT.OK;
        }
        //-----------------------------------------------------------
        public int WriteMsgOutFile( ref MsgInfo msgInf, string hdrBuf, string bodyBuf )
        {
            string newFname = string.Format( "{0}\\{1}.msg", iniSet.TempDir, msgInf.ID );
            string newfName = string.Format( "{0}.msg", msgInf.ID );
            string cntBuf = "";
            int    i = 0;

            if ( !FilesWork.TryDelFile( newFname, ref Err ) )
            {
                ULog.PutLog( string.Format( "Failed convert message ID <{0}>, error: <{1}>", msgInf.ID, Err ), (int)MESLEVEL.ERROR, (int)IN_OUT.OUT );
                return -1;
            }

            if ( File.Exists( newFname ) ) File.Delete( newFname );

            if ( hdrBuf.Length < 5 )
            {
                ULog.PutLog( string.Format( "Failed convert message ID <{0}>, error: message header lengh < 5", msgInf.ID ), (int)MESLEVEL.ERROR, (int)IN_OUT.OUT );
                return -1;
            }

            int AttCnt = msgInf.bprtArr.GetCount();
            StreamWriter stOut;

            try
            {
                stOut = File.CreateText( newFname );
            }
            catch ( Exception e )
            {
                ULog.PutLog( string.Format( "Failed convert message ID <{0}>, error: <{1}>", msgInf.ID, e.Message ), (int)MESLEVEL.ERROR, (int)IN_OUT.OUT );
                return -1;
            }
            //structure of msg.file:
            //<hdr.lenb>hdr<body.lenb>body<attach.lenb>attacha
            byte[] wrBuf;

            try
            {
                wrBuf = Encoding.UTF8.GetBytes( hdrBuf );
                cntBuf = string.Format( "{0:000000000}", wrBuf.Length );
                stOut.Write( cntBuf, 0, cntBuf.Length );
                stOut.Flush();
                stOut.BaseStream.Write( wrBuf, 0, wrBuf.Length );
                stOut.Flush();

                if ( bodyBuf.Length > 0 )
                {
                    wrBuf = Encoding.UTF8.GetBytes( bodyBuf );
                    cntBuf = string.Format( "{0:000000000}", wrBuf.Length );
                    stOut.Write( cntBuf, 0, cntBuf.Length );
                    stOut.Flush();
                    stOut.BaseStream.Write( wrBuf, 0, wrBuf.Length );
                    stOut.Flush();
                }
                else
                {
                    cntBuf = "000000000";
                    stOut.Write( cntBuf, 0, cntBuf.Length );
                    stOut.Flush();
                }
            }
            catch ( Exception e )
            {
                stOut.Close();
                ULog.PutLog( string.Format( "Failed convert message ID <{0}>, error: <{1}>", msgInf.ID, e.Message ), (int)MESLEVEL.ERROR, (int)IN_OUT.OUT );
                return -1;
            }

            msgInf.fName = newfName;
            msgInf.fNameFull = newFname;

            if ( AttCnt < 1 )//no any attachs
            {
                stOut.Close();
                return (int)ZALDEBEX_RESULT.OK;
            }

            byte[] buf = null;
            BprtInf itemArr;
            FileStream stAtt = null;
            string fAttName = "";
            int lenghtAttF, readlen;

            for ( i = 0; i < AttCnt; i++ )
            {
                itemArr = msgInf.bprtArr.GetItem( i );
                fAttName = string.Format( "{0}", itemArr.fName );
                try
                {
                    stAtt = File.Open( fAttName, FileMode.Open, FileAccess.Read, FileShare.None );
                }
                catch ( Exception e )
                {
                    stOut.Close();
                    ULog.PutLog( string.Format( "Failed convert message ID <{0}>, failed open attach file <{1}>, error: <{2}>", msgInf.ID, fAttName, e.Message ), (int)MESLEVEL.ERROR, (int)IN_OUT.OUT );
                    return -3;
                }

                if ( stAtt.Length < (long)1 )
                {
                    stAtt.Close();
                }
                else
                {
                    buf = new byte[stAtt.Length];
                    readlen = stAtt.Read( buf, 0, (int)stAtt.Length );
                    if ( readlen < 1 )
                    {
                        stAtt.Close();
                        stOut.Close();
                        ULog.PutLog( string.Format( "Failed convert message ID <{0}>, failed read attach file <{1}>, lenght = 0", msgInf.ID, fAttName ), (int)MESLEVEL.ERROR, (int)IN_OUT.OUT );
                        return -3;
                    }
                    else
                    {
                        stAtt.Close();
                        cntBuf = string.Format( "{0:000000000}", readlen );
                        try
                        {
                            stOut.Write( cntBuf, 0, cntBuf.Length );
                            stOut.Flush();
                            stOut.BaseStream.Write( buf, 0, buf.Length );
                        }
                        catch ( Exception e )
                        {
                            stOut.Close();
                            ULog.PutLog( string.Format( "Failed convert message ID <{0}>, failed write attach file <{1}>, error: <{2}>", msgInf.ID, fAttName, e.Message ), (int)MESLEVEL.ERROR, (int)IN_OUT.OUT );
                            return -2;
                        }
                    }
                }
            }

            stOut.Close();
            return (int)ZALDEBEX_RESULT.OK;
        }
        //-----------------------------------------------------------
        public bool ParsMsgHeader( ArrayList inArr, ref MsgInfo msgInf )
        {
            int i = inArr.Count;
            string bufUp = "";
            string buf = "";

            string iStr = "";
            int iInt = 0;

            if ( i < 4 ) return false;

            for ( int n = 0; n < i; n++ )
            {
                buf = (string)inArr[n];
                bufUp = buf.ToUpper();

                if ( bufUp.IndexOf( "FROM: " ) == 0 )
                {
                    //sender email
                    buf = buf.Substring( 6 );
                    GetEmailName( buf, ref msgInf.fromEmail, ref msgInf.fromName );
                }
                else if ( bufUp.IndexOf( "TO: " ) == 0 ||
                          bufUp.IndexOf( "CC: " ) == 0 ||
                          bufUp.IndexOf( "BCC: " ) == 0 )
                {
                    //recipients
                    if ( bufUp.IndexOf( "TO: " ) == 0 || bufUp.IndexOf( "CC: " ) == 0 )
                    {
                        buf = buf.Substring( 4 );
                    }
                    else
                    {
                        buf = buf.Substring( 5 );
                    }

                    if ( buf.Length > 0 )
                    {
                        RcpInf rcpData = new RcpInf();
                        GetEmailName( buf, ref rcpData.Email, ref rcpData.Name );

                        if ( bufUp.IndexOf( "CC: " ) == 0 )
                        {
                            rcpData.mode = 1;
                        }
                        else if ( bufUp.IndexOf( "BCC: " ) == 0 )
                        {
                            rcpData.mode = 2;
                        }

                        msgInf.rcpArr.Add( rcpData );
                    }
                }
                else if ( bufUp.IndexOf( "X-TO: " ) == 0 )
                {
                    //recipients
                    msgInf.Xrcp.Add( buf.Substring( 6 ) );
                }
                else if ( bufUp.IndexOf( "MSGTYPE: " ) == 0 )
                {
                    //message type
                    buf = buf.Substring( 9 );

                    if ( !DataString.ConvertStrToInt( buf, ref iInt, ref iStr ) )
                    {
                        ULog.PutLog( string.Format( "WARNING: In message ID [{0}] header failed convert to number parameter [MSGTYPE:], error: {1}", msgInf.ID, iStr ), (int)MESLEVEL.ERROR, (int)IN_OUT.NO );
                    }
                    else
                    {
                        msgInf.MsgHdrType = iInt;
                    }
                }
                else if ( bufUp.IndexOf( "MSGSTATUSTYPE: " ) == 0 )
                {
                    //message status
                    buf = buf.Substring( 15 );

                    if ( !DataString.ConvertStrToInt( buf, ref iInt, ref iStr ) )
                    {
                        ULog.PutLog( string.Format( "WARNING: In message ID [{0}] header failed convert to number parameter [MSGSTATUSTYPE:], error: {1}", msgInf.ID, iStr ), (int)MESLEVEL.ERROR, (int)IN_OUT.NO );
                    }
                    else
                    {
                        msgInf.MsgStatusType = iInt;
                    }
                }
                else if ( bufUp.IndexOf( "SUBJECT: " ) == 0 )
                {
                    //message subj
                    msgInf.Subject = buf.Substring( 9 );
                }
                else if ( bufUp.IndexOf( "REPORT-ORIGMSGID: " ) == 0 )
                {
                    //message REPORT-ORIGMSGID: 
                    msgInf.OrigMsgIDifReport = buf.Substring( 18 );
                }
                else if ( bufUp.IndexOf( "REPORTMSGID: " ) == 0 )
                {
                    //message REPORTMSGID: 
                    msgInf.reportMsgID = buf.Substring( 13 );
                }
                else if ( bufUp.IndexOf( "REPORT-TYPE: " ) == 0 )
                {
                    //message REPORT-TYPE: 
                    msgInf.ReportType = buf.Substring( 13 );
                }
                else if ( bufUp.IndexOf( "DATE: " ) == 0 )
                {
                    //msg createate date
                    msgInf.msgCreatedDate = buf.Substring( 6 );
                }
                else if ( bufUp.IndexOf( "SRVARRIVED: " ) == 0 )
                {
                    //msg server arrived date
                    msgInf.ServerArrived = buf.Substring( 12 );
                }
                else if ( bufUp.IndexOf( "CLIENTRECEIVED: " ) == 0 )
                {
                    //msg client received date
                    msgInf.mailerReceived = buf.Substring( 16 );
                }
                else if ( bufUp.IndexOf( "CLIENTSENT: " ) == 0 )
                {
                    //msg client sent date
                    msgInf.mailerSent = buf.Substring( 12 );
                }
                else if ( bufUp.IndexOf( "CHARSET: " ) == 0 )
                {
                    //msg client char set
                    msgInf.charSet = buf.Substring( 9 );
                }
                else if ( bufUp.IndexOf( "SIZE: " ) == 0 )
                {
                    //msg size
                    buf = buf.Substring( 6 );
                    if ( buf.Length >= 1 )
                    {
                        if ( !DataString.ConvertStrToInt( buf, ref iInt, ref iStr ) )
                        {
                            ULog.PutLog( string.Format( "WARNING: In message ID [{0}] header failed convert to number parameter [SIZE:], error: {1}", msgInf.ID, iStr ), (int)MESLEVEL.ERROR, (int)IN_OUT.NO );
                        }
                        else
                        {
                            msgInf.Size = iInt;
                        }
                    }
                }
                else if ( bufUp.IndexOf( "SIZECOMPRESSED: " ) == 0 )
                {
                    //msg compressed size
                    buf = buf.Substring( 16 );
                    if ( buf.Length >= 1 )
                    {
                        if ( !DataString.ConvertStrToInt( buf, ref iInt, ref iStr ) )
                        {
                            ULog.PutLog( string.Format( "WARNING: In message ID [{0}] header failed convert to number parameter [SIZECOMPRESSED:], error: {1}", msgInf.ID, iStr ), (int)MESLEVEL.ERROR, (int)IN_OUT.NO );
                        }
                        else
                        {
                            msgInf.CompressedSize = iInt;
                        }
                    }
                }
                else if ( bufUp.IndexOf( "PRIORITY: " ) == 0 )
                {
                    //msg Priority
                    buf = buf.Substring( 10 );
                    if ( buf.Length >= 1 )
                    {
                        if ( !DataString.ConvertStrToInt( buf, ref iInt, ref iStr ) )
                        {
                            ULog.PutLog( string.Format( "WARNING: In message ID [{0}] header failed convert to number parameter [PRIORITY:], error: {1}", msgInf.ID, iStr ), (int)MESLEVEL.ERROR, (int)IN_OUT.NO );
                        }
                        else
                        {
                            msgInf.Priority = iInt;
                        }
                    }
                }
                else if ( bufUp.IndexOf( "REQUESTRAED: " ) == 0 )
                {
                    //msg RequestRead
                    buf = buf.Substring( 13 );
                    if ( buf.Length >= 1 )
                    {
                        if ( !DataString.ConvertStrToInt( buf, ref iInt, ref iStr ) )
                        {
                            ULog.PutLog( string.Format( "WARNING: In message ID [{0}] header failed convert to number parameter [REQUESTRAED:], error: {1}", msgInf.ID, iStr ), (int)MESLEVEL.ERROR, (int)IN_OUT.NO );
                        }
                        else if ( iInt > 0 )
                        {
                            msgInf.RequestRead = true;
                        }
                    }
                }
                else if ( bufUp.IndexOf( "READ: " ) == 0 )
                {
                    //msg Read flag
                    buf = buf.Substring( 6 );
                    if ( buf.Length >= 1 )
                    {
                        if ( !DataString.ConvertStrToInt( buf, ref iInt, ref iStr ) )
                        {
                            ULog.PutLog( string.Format( "WARNING: In message ID [{0}] header failed convert to number parameter [READ:], error: {1}", msgInf.ID, iStr ), (int)MESLEVEL.ERROR, (int)IN_OUT.NO );
                        }
                        else if ( iInt > 0 )
                        {
                            msgInf.Read = true;
                        }
                    }
                }
                else if ( bufUp.IndexOf( "FORWARDED: " ) == 0 )
                {
                    //msg Forwarded flag
                    buf = buf.Substring( 11 );
                    if ( buf.Length >= 1 )
                    {
                        if ( !DataString.ConvertStrToInt( buf, ref iInt, ref iStr ) )
                        {
                            ULog.PutLog( string.Format( "WARNING: In message ID [{0}] header failed convert to number parameter [FORWARDED:], error: {1}", msgInf.ID, iStr ), (int)MESLEVEL.ERROR, (int)IN_OUT.NO );
                        }
                        else if ( iInt > 0 )
                        {
                            msgInf.Forwarded = true;
                        }
                    }
                }
                else if ( bufUp.IndexOf( "REPLIED: " ) == 0 )
                {
                    //msg Replied flag
                    buf = buf.Substring( 9 );
                    if ( buf.Length >= 1 )
                    {
                        if ( !DataString.ConvertStrToInt( buf, ref iInt, ref iStr ) )
                        {
                            ULog.PutLog( string.Format( "WARNING: In message ID [{0}] header failed convert to number parameter [REPLIED:], error: {1}", msgInf.ID, iStr ), (int)MESLEVEL.ERROR, (int)IN_OUT.NO );
                        }
                        else if ( iInt > 0 )
                        {
                            msgInf.Replied = true;
                        }
                    }
                }
                else if ( bufUp.IndexOf( "ATTACH: " ) == 0 )
                {
                    //msg attaches
                    buf = buf.Substring( 8 );

                    SplitArrayList sarr = new SplitArrayList( buf, ";" );
                    int cntItem = sarr.GetCount();
                    BprtInf bpInf = new BprtInf();

                    for ( int i1 = 0; i1 < cntItem; i1++ )
                    {
                        buf = sarr.GetItem( i1 );
                        if ( buf.Length > 0 )
                        {
                            if ( i1 == 0 )
                            {
                                bpInf.fName = buf;
                            }
                            else if ( i1 == 1 )
                            {
                                bpInf.attachName = buf;
                            }
                            else if ( i1 == 2 )
                            {
                                int iSize = 0;
                                if ( DataString.ConvertStrToInt( buf, ref iSize, ref iStr ) )
                                {
                                    bpInf.size = iSize;
                                }
                            }
                        }
                    }

                    if ( bpInf.fName.Length > 0 )
                    {
                        msgInf.bprtArr.Add( bpInf );
                    }
                }
            }

            return true;
        }
        //-----------------------------------------------------------
        public void WriteAccessRules( string BodyBuf, string ID )
        {
            SplitArrayList arr = new SplitArrayList( BodyBuf, "\r\n" );
            string buf = "";
            string bufMid = "";
            string errMess = "";

            ULog.PutLog( string.Format( "Received SYSTEM message ID <{0}> access rules list", ID ), (int)MESLEVEL.ERROR, (int)IN_OUT.NO );

            RegistryKey regKey;
            if ( arr.GetCount() > 0 )
            {
                regKey = Registry.LocalMachine.OpenSubKey( ProgRootKey, true );
                if ( regKey == null )
                {
                    ULog.PutLog( string.Format( "Failed open registry key {0}", ProgRootKey ), (int)MESLEVEL.ERROR, (int)IN_OUT.OUT );
                    return;
                }

                WorkRegistry.DeleteKeySubKeys( ref regKey, "AccessRules", ref errMess );
                try
                {
                    regKey = regKey.CreateSubKey( "AccessRules", RegistryKeyPermissionCheck.ReadWriteSubTree );
                }
                catch ( Exception e )
                {
                    ULog.PutLog( string.Format( "Failed open registry key {0}\\AccessRules, err: {1}", ProgRootKey, e.Message ), (int)MESLEVEL.ERROR, (int)IN_OUT.OUT );
                    return;
                }
            }
            else
            {
                ULog.PutLog( string.Format( "In received SYSTEM message ID <{0}> not found access rules list", ID ), (int)MESLEVEL.ERROR, (int)IN_OUT.NO );
                return;
            }

            for ( int i = 0; i < arr.GetCount(); i++ )
            {
                buf = arr.GetItem( i );
                if ( buf.Length > 1 )
                {
                    SplitArrayList arrInfo = new SplitArrayList( buf, "=" );
                    string rootKey = "";
                    string rootVal = "";

                    for ( int i1 = 0; i1 < arrInfo.GetCount(); i1++ )
                    {
                        bufMid = arrInfo.GetItem( i1 );
                        if ( i1 == 0 && bufMid.Length > 0 )
                        {
                            rootKey = bufMid;
                        }
                        else if ( i1 == 1 && bufMid.Length > 0 )
                        {
                            rootVal = bufMid;
                        }
                    }

                    if ( rootKey.Length > 0 )
                    {
                        RegistryKey regItemAccessRules;
                        string accRulesKey = string.Format( "{0}\\AccessRules\\{1}", ProgRootKey, rootKey );
                        try
                        {
                            regItemAccessRules = regKey.CreateSubKey( rootKey, RegistryKeyPermissionCheck.ReadWriteSubTree );
                            ULog.PutLog( string.Format( "Created access rule <{0}>", rootKey ), (int)MESLEVEL.ERROR, (int)IN_OUT.NO );
                            if ( !WorkRegistry.SetStringVal( ref regItemAccessRules, "Info", rootVal, ref errMess ) )
                            {
                                Mbox( string.Format( "Failed set registry value, error: {0}", errMess ) );
                            }
                            regItemAccessRules.Close();
                        }
                        catch ( Exception e )
                        {
                            ULog.PutLog( string.Format( "Failed create registry key {0}, err: {1}", accRulesKey, e.Message ), (int)MESLEVEL.ERROR, (int)IN_OUT.OUT );
                        }
                    }
                }
            }
            regKey.Close();
        }
        //-----------------------------------------------------------
        public int ProcessMsgFromTransp( string fNameFull, string msgID, ref MsgInfo msgInf, ref FldNodeSet fldSetFrom )
        {
            string hdrFromMsgBuf = "";

            msgInf.fName = Path.GetFileName( fNameFull );
            msgInf.ID = msgID;
            msgInf.fNameFull = fNameFull;
            //-------------------------------

            int rc = ReadMessage( ref msgInf, ref hdrFromMsgBuf );

            if ( rc != (int)ZALDEBEX_RESULT.OK )
            {
                ULog.PutLog( string.Format( "Failed process incoming message ID <{0}>", msgID ), (int)MESLEVEL.ERROR, (int)IN_OUT.OUT );
                try
                {
                    string newFullBadFname = string.Format( "{0}\\{1}", iniSet.BadDir, Path.GetFileName( fNameFull ) );
                    File.Move( fNameFull, newFullBadFname );
                    ULog.PutLog( string.Format( "Moved failed to process incoming message ID <{0}> to BAD dir <{1}>", msgID, iniSet.BadDir ), (int)MESLEVEL.ERROR, (int)IN_OUT.NO );
                }
                catch ( Exception e )
                {
                    ULog.PutLog( string.Format( "ERROR: failed move failed to process incoming message ID <{0}> to BAD dir <{1}>, error: <{2}>", msgID, iniSet.BadDir, e.Message ), (int)MESLEVEL.ERROR, (int)IN_OUT.NO );
                }
                return -2;
            }

            string cDate = DateTime.Now.ToString( "dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture );
            msgInf.mailerReceived = cDate;

            if ( msgInf.MsgHdrType == (int)MSGTYPES.SYSTEM )//if received system message
            {
                string BodyBufForSys = "";
                string BodyBufHtmlForSys = "";

                rc = ReadMessageBody( ref msgInf, ref BodyBufForSys, ref BodyBufHtmlForSys );
                if ( rc > 0 )
                {
                    WriteAccessRules( BodyBufForSys, msgID );
                }
                else if ( rc < 0 )
                {
                    ULog.PutLog( string.Format( "Failed read body of incoming message ID <{0}>", msgID ), (int)MESLEVEL.ERROR, (int)IN_OUT.OUT );
                }
            }
            else if ( msgInf.MsgHdrType == (int)MSGTYPES.REPORT )//if received report message
            {
                ULog.PutLog( string.Format( "Received delivery report message ID <{0}>, for original msgID: {1}", msgID, msgInf.OrigMsgIDifReport ), (int)MESLEVEL.ERROR, (int)IN_OUT.NO );
            }

            rc = ConvMobToMailerFormat( ref msgInf, hdrFromMsgBuf );
            if ( rc == (int)ZALDEBEX_RESULT.OK )
            {
                ULog.PutLog( string.Format( "Success converted incoming message ID <{0}> from transport", msgID ), (int)MESLEVEL.ERROR, (int)IN_OUT.NO );
                string toCopyFname = msgInf.fNameFull;
                bool doSaved = false;
                SetMsgHdrDate( ref msgInf, cDate, "clientreceived: " );

                if ( fldSetFrom.FldName.Length > 0 )
                {
                    if ( (int)ZALDEBEX_RESULT.OK == CheckLocalUsersIncomingMsg( ref msgInf, msgID, fNameFull, ref fldSetFrom ) ) doSaved = true;

                    CheckAFTtaskForImport( ref msgInf, msgID, fNameFull );

                    if ( (int)ZALDEBEX_RESULT.OK == CheckMsgFilter( ref msgInf, msgID, fNameFull, ref fldSetFrom ) ) doSaved = true;
                }

                if ( doSaved ) //message saved by filter Mobile
                {
                    //delete temp received message file
                    if ( !FilesWork.TryDelFile( fNameFull, ref Err ) )
                    {
                        ULog.PutLog( string.Format( "Failed delete decompressed incoming message ID <{0}>, error: <{1}>", msgID, Err ), (int)MESLEVEL.ERROR, (int)IN_OUT.OUT );
                    }

                    //delete temp Mailer message file
                    if ( !FilesWork.TryDelFile( toCopyFname, ref Err ) )
                    {
                        ULog.PutLog( string.Format( "Failed delete temporary incoming message ID <{0}>, error: <{1}>", msgID, Err ), (int)MESLEVEL.ERROR, (int)IN_OUT.OUT );
                    }

                    return rc;
                }

                //put message to folder Inbox and add to messages folder list;
                string fldName = string.Format( "{0}\\inbox", iniSet.FoldersDir );
                string toPutFname = string.Format( "{0}\\{1}", fldName, msgInf.fName );

                if ( File.Exists( toPutFname ) ) //find some other file with same name
                {
                    for ( int i = 0; i < 1000; i++ )
                    {
                        toPutFname = string.Format( "{0}\\{1}-{2}.msg", fldName, msgID, i );
                        if ( !File.Exists( toPutFname ) ) //yes find
                        {
                            msgInf.ID += string.Format( "-{0}", i );
                            msgInf.fName = string.Format( "{0}-{1}.msg", msgID, i );
                            break;
                        }
                    }
                }

                if ( !FilesWork.TryCopyFile( msgInf.fNameFull, toPutFname, true, ref Err ) )
                {
                    ULog.PutLog( string.Format( "Failed copy incoming message ID <{0}> to folder <{1}>, error: <{2}>", msgID, fldName, Err ), (int)MESLEVEL.ERROR, (int)IN_OUT.OUT );
                }
                else
                {
                    //saved message new fname
                    ULog.PutLog( string.Format( "Incoming message ID <{0}> moved to folder <{1}>", msgID, fldName ), (int)MESLEVEL.ERROR, (int)IN_OUT.NO );

                    msgInf.fNameFull = toPutFname;
                    FldNodeSet toPutInFldSet = new FldNodeSet();

                    if ( (int)ZALDEBEX_RESULT.OK == delegGetFolderSet.Invoke( ref toPutInFldSet, fldName ) )
                    {
                        AdMsgInfToXMLlist( ref msgInf, ref toPutInFldSet );
                        toPutInFldSet.msgArrLoaded.Add( msgInf );
                        delegAddNewMsgToFolder( ref msgInf );
                    }
                }

                //delete temp Mailer message file
                if ( !FilesWork.TryDelFile( toCopyFname, ref Err ) )
                {
                    ULog.PutLog( string.Format( "Failed delete temporary incoming message ID <{0}>, error: <{1}>", msgID, Err ), (int)MESLEVEL.ERROR, (int)IN_OUT.OUT );
                }
            }
            else
            {
                try
                {
                    string newFullBadFname = string.Format( "{0}\\{1}", iniSet.BadDir, Path.GetFileName( fNameFull ) );
                    File.Move( fNameFull, newFullBadFname );
                    ULog.PutLog( string.Format( "Moved failed to process incoming message ID <{0}> to BAD dir <{1}>", msgID, iniSet.BadDir ), (int)MESLEVEL.ERROR, (int)IN_OUT.NO );
                }
                catch ( Exception e )
                {
                    ULog.PutLog( string.Format( "ERROR: failed move failed to process incoming message ID <{0}> to BAD dir <{1}>, error: <{2}>", msgID, iniSet.BadDir, e.Message ), (int)MESLEVEL.ERROR, (int)IN_OUT.NO );
                }
            }

            //delete original received temp file
            if ( !FilesWork.TryDelFile( fNameFull, ref Err ) )
            {
                ULog.PutLog( string.Format( "Failed delete temporary incoming message ID <{0}>, error: <{1}>", fNameFull, Err ), (int)MESLEVEL.ERROR, (int)IN_OUT.OUT );
            }

            return rc;
        }
        //-----------------------------------------------------------
        public int CheckLocalUsersIncomingMsg( ref MsgInfo msgInf, string ID, string hdrFname, ref FldNodeSet fldSetFrom )
        {
            if ( UsrsArr.GetCount() < 1 ) return (int)ZALDEBEX_RESULT.NOFILTER;
            bool find = false;
            int FltCntApply = 0;

            for ( int i = 0; i < UsrsArr.GetCount(); i++ )
            {
                UserInf uInfo = UsrsArr.GetItem( i );
                for ( int j = 0; j < msgInf.Xrcp.Count; j++ )
                {
                    ULog.PutLog( string.Format( "For incoming message ID <{0}> cehck local user <{1}> to rcp <{2}>", ID, uInfo.Email, (string)msgInf.Xrcp[j] ), (int)MESLEVEL.ERROR, (int)IN_OUT.NO );

                    if ( string.Compare( uInfo.Email, (string)msgInf.Xrcp[j], true ) == 0 &&
                         uInfo.FltInMsg > 0 &&
                         uInfo.FldInfArr.Count > 0 )
                    {
                        foreach ( FldInf FI in uInfo.FldInfArr )
                        {
                            FldNodeSet fldSetTo = new FldNodeSet();
                            MsgInfo fMsg = new MsgInfo( msgInf );

                            int rcF = delegGetFolderSet( ref fldSetTo, FI.FldPath );
                            if ( (int)ZALDEBEX_RESULT.OK != rcF )
                            {
                                ULog.PutLog( string.Format( "Failed write incoming message ID <{0}> to folder <{1}>, error: not found Folder Set", ID, FI.FldPath ), (int)MESLEVEL.ERROR, (int)IN_OUT.OUT );
                            }
                            else
                            {
                                rcF = MoveCopyMsgToFolder( ref msgInf, false, ref fldSetFrom, ref fldSetTo, ref fMsg );
                            }

                            if ( (int)ZALDEBEX_RESULT.OK == rcF )
                            {
                                delegAddNewMsgToFolder( ref fMsg );
                                if ( uInfo.FltSentMsg == (int)APP_PARAM.FLT_SET ||
                                     uInfo.FltInMsg == (int)APP_PARAM.FLT_SET )
                                {
                                    find = true;
                                }
                                FltCntApply++;
                            }
                        }
                    }
                }
            }

            if ( FltCntApply < 1 ) return (int)ZALDEBEX_RESULT.NOFILTER;
            if ( find ) return (int)ZALDEBEX_RESULT.OK;
            return (int)ZALDEBEX_RESULT.NF;
        }
        //-----------------------------------------------------------
        public void TrySaveAttachFile( string srcFname, string AttachName, string folder, string ID )
        {
            string newFName = FilesWork.TryCreateFname( AttachName, folder );
            string err = "";

            if ( !FilesWork.TryCopyFile( srcFname, newFName, true, ref err ) )
            {
                ULog.PutLog( string.Format( "Failed copy attachment <{0}> of message ID <{1}> to <{2}>, error: <{3}>", srcFname, ID, newFName, err ), (int)MESLEVEL.ERROR, (int)IN_OUT.OUT );
            }
            else
            {
                ULog.PutLog( string.Format( "Attachment <{0}> of message ID <{1}> copied to <{2}>", srcFname, ID, newFName ), (int)MESLEVEL.ERROR, (int)IN_OUT.NO );
            }
        }
        //-----------------------------------------------------------
        public int ApplyMsgFilter( ref MsgInfo msgInf, string ID, string hdrFname, ref Filter filter, ref FldNodeSet fldSetFrom )
        {
            bool find = false;

            if ( filter.FltCpyFolder > 0 && filter.FldInfArr.Count > 0 )
            {
                foreach ( FldInf FI in filter.FldInfArr )
                {
                    string fullFldPath = FI.FldPath;
                    FldNodeSet fldSetTo = new FldNodeSet();
                    MsgInfo fMsg = new MsgInfo( msgInf );

                    int rcF = delegGetFolderSet( ref fldSetTo, fullFldPath );
                    if ( (int)ZALDEBEX_RESULT.OK != rcF )
                    {
                        ULog.PutLog( string.Format( "Failed apply filter <{0}> for incoming message ID <{1}>, error: not found Folder Set for path <{2}>", filter.Name, ID, fullFldPath ), (int)MESLEVEL.ERROR, (int)IN_OUT.OUT );
                    }
                    else
                    {
                        rcF = MoveCopyMsgToFolder( ref msgInf, false, ref fldSetFrom, ref fldSetTo, ref fMsg );
                    }

                    if ( (int)ZALDEBEX_RESULT.OK == rcF )
                    {
                        delegAddNewMsgToFolder( ref fMsg );
                        if ( filter.FltCpyFolder == (int)APP_PARAM.FLT_SET )
                        {
                            find = true;
                        }
                    }
                }
            }

            if ( find ) return (int)ZALDEBEX_RESULT.OK;
            return (int)ZALDEBEX_RESULT.NF;
        }
        //-----------------------------------------------------------
        public int CheckMsgFilter( ref MsgInfo msgInf, string ID, string hdrFname, ref FldNodeSet fldSetFrom )
        {
            int i, j;
            string buf = "";
            bool find = false;

            for ( i = 0; i < MsgFltArr.GetCount(); i++ )
            {
                if ( MsgFltArr.GetItem( i ).Enable )
                {
                    Filter fl = MsgFltArr.GetItem( i );

                    bool doapply = false;

                    if ( fl.BySender )
                    {
                        for ( j = 0; j < fl.FltSenders.Count; j++ )
                        {
                            buf = (string)fl.FltSenders[j];
                            if ( DataString.CompareEmailTempl( msgInf.fromEmail, buf ) )
                            {
                                ULog.PutLog( string.Format( "For incoming message ID <{0}> found filter <{1}> to apply, (sender found)", ID, fl.Name ), (int)MESLEVEL.ERROR, (int)IN_OUT.NO );
                                doapply = true;
                                break;
                            }
                        }
                    }

                    if ( !doapply && fl.BySubj )
                    {
                        for ( j = 0; j < fl.FltSubjects.Count; j++ )
                        {
                            buf = (string)fl.FltSubjects[j];
                            if ( DataString.CompareStringTempl( msgInf.Subject, buf ) )
                            {
                                ULog.PutLog( string.Format( "For incoming message ID <{0}> found filter <{1}> to apply, (subject found)", ID, fl.Name ), (int)MESLEVEL.ERROR, (int)IN_OUT.NO );
                                doapply = true;
                                break;
                            }
                        }
                    }

                    if ( !doapply && fl.ByReportType && msgInf.MsgHdrType == (int)MSGTYPES.REPORT )
                    {
                        ULog.PutLog( string.Format( "For incoming message ID <{0}> found filter <{1}> to apply, (report type found)", ID, fl.Name ), (int)MESLEVEL.ERROR, (int)IN_OUT.NO );
                        doapply = true;
                    }

                    if ( doapply && (int)ZALDEBEX_RESULT.OK == ApplyMsgFilter( ref msgInf, ID, hdrFname, ref fl, ref fldSetFrom ) )
                    {
                        find = true;
                    }

                }
            }

            if ( find ) return (int)ZALDEBEX_RESULT.OK;
            return (int)ZALDEBEX_RESULT.NF;

        }
        //-----------------------------------------------------------
        public void ApplyAftImportTask( ref MsgInfo msgInf, string ID, string hdrFname, ref AftInf inf )
        {
            string buf = "";
            int i, j;

            if ( inf.SaveAttach )
            {
                if ( !inf.SaveAllAttach )
                {
                    for ( i = 0; i < msgInf.bprtArr.GetCount(); i++ )
                    {
                        for ( j = 0; j < inf.InAttachNames.Count; j++ )
                        {
                            buf = (string)inf.InAttachNames[j];

                            BprtInf bpi = msgInf.bprtArr.GetItem( i );

                            if ( DataString.CompareStringTempl( bpi.attachName, buf ) )
                            {
                                bpi.doSave = true;
                                break;
                            }
                        }
                    }
                }

                SaveAttachesFromAft( ref msgInf, inf.PathSaveAttach, inf.SaveAllAttach );

                //data for filters no more needed clear
                for ( i = 0; i < msgInf.bprtArr.GetCount(); i++ )
                {
                    msgInf.bprtArr.GetItem( i ).doSave = false;
                }
            }


            if ( inf.SaveTxt )
            {
                string toSaveFname = FilesWork.TryCreateFname( msgInf.fName, inf.PathSaveTxt );
                string TxtBuf = GetBufPrintMessage( ref msgInf );

                try
                {
                    StreamWriter sw = new StreamWriter( toSaveFname, false, Encoding.UTF8 );
                    sw.Write( TxtBuf );
                    sw.Close();
                    ULog.PutLog( string.Format( "Plain text content of message ID <{0}> saved to file <{1}>", ID, toSaveFname ), (int)MESLEVEL.ERROR, (int)IN_OUT.NO );
                }
                catch ( Exception e )
                {
                    ULog.PutLog( string.Format( "Failed save to file <{0}> plain text content of message ID <{1}>, error: <{2}>", toSaveFname, ID, e.Message ), (int)MESLEVEL.ERROR, (int)IN_OUT.OUT );
                }
            }

        }
    }
}
