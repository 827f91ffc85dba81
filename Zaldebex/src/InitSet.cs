/*
 * Holds the program's settings and mail data in plain classes with public fields, plus one thin
 * typed wrapper over ArrayList for each item type. The wrappers share one shape: Add appends and
 * returns the new index, GetItem casts back to the item type, and DelAt ignores positions at or
 * past the end. Several holders have a copy constructor that builds new lists, and for recipients
 * and attachments also new item objects, so a copy can be edited without touching its source.
 * Entries of the plain ArrayLists stay shared references. The holders nest: MsgInfo owns recipient
 * and attachment arrays, and FldNodeSet owns loaded messages along with its own ListView and
 * sorter.
 */
namespace Zaldebex
{
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Net.Sockets;

using System.Data.Sql;






//  =====================   InitSet   =============================

	public class InitSet
	{

            /// <summary>
            /// Settings are public fields whose defaults come from initializers, e.g. TcpPort 8100
            /// and LogLevel 1. Nothing in this class loads or checks them, so an instance that is
            /// never filled keeps these values.
            /// </summary>
            public int MsgSignType = 0;

            /// <summary>
            /// Directory fields start as empty strings rather than null, so string operations on a
            /// value that was never set do not throw.
            /// </summary>
            public string WorkDir = "";
            public string LogDir = "";
            public int LogLevel = 1;

            public string FoldersDir = "";
            public string TransportDir = "";
            public string TransOutDir = "";
            public string TransInDir = "";
            public string TransComprDir = "";
            public string TransDecomprDir = "";
            public string BadDir = "";
            public string TempDir = "";

            public string SenderName = "";
            public string SenderMail = "";

            public string MsgSignatureText = "";

            public int MaxRcvCmdTimeOut = 30;
            public int TransfTimeout = 30;  //sec
            /// <summary>
            /// TransfBlockSize and TcpPort share their defaults (1000 and 8100) with
            /// ConnectProfile, which keeps its own copy of each per profile.
            /// </summary>
            public int TransfBlockSize = 1000;

            public int TcpPort = 8100;
            //radm
            public int RadmTcpPort = 8101;


            // SMPT server
            public string SrvLightIP = "";  // IP  localhost,  адрес посылаемого(локального)
            public int SrvLightPort = 3302;      //SMTP порт , необходим для чужих почтовиков
            public string SrvLightUser = "";
            public int TransfMaxRepair = 0;     // ремонтировать мусорные блоки  0 - отключено


            /// <summary>
            /// The print font name defaults to empty, while the editor font below defaults to
            /// Tahoma at size 12.
            /// </summary>
            public int PrnFntSize = 10;
            public string PrnFntName = "";

            public string MsgEditFontName = "Tahoma";
            public int MsgEditFontSize = 12;


            // window location
            public int mainWndLocationX;
            /// <summary>
            /// Like X above, Y has no initializer and starts at 0.
            /// </summary>
            public int mainWndLocationY;

            //RCMserver
            public bool isRmcClient;
            /// <summary>
            /// isRmcClient starts false and ListenRadm starts 0, because neither has an
            /// initializer.
            /// </summary>
            public int ListenRadm;

	};



//  =======================   ConnectDBInfArray   ==========================

	public class ConnectDBInfArray
	{

		/// <summary>
		/// Untyped backing store. Add is the only member that inserts, and its typed parameter is
		/// what lets the cast in GetItem succeed.
		/// </summary>
		ArrayList array;

		public ConnectDBInfArray()
		{
			array = new ArrayList();
		}


		public int GetCount()
		{
			return( array.Count );
		}


		/// <summary>
		/// Returns the index ArrayList.Add assigned, which is the count before the call: adding to
		/// a list of 3 items returns 3.
		/// </summary>
		public int Add( ConnectDBInf item )
		{
		return( array.Add( item ) );
		}

		/// <summary>
		/// There is no range check here. A pos below 0, or at or past GetCount(), makes the
		/// ArrayList indexer throw ArgumentOutOfRangeException.
		/// </summary>
		public ConnectDBInf GetItem( int pos )
		{
		return( (ConnectDBInf)array[ pos ] );
		}


		/// <summary>
		/// Searches with ArrayList.IndexOf, which tests each element for equality with the given
		/// string and returns -1 when none is equal.
		/// </summary>
		public int GetPos( string item )
		{
		return( array.IndexOf( item ) );
		}


		public void Clear()
		{
			array.Clear();
		}

		/// <summary>
		/// A position at or past the end is ignored without error. A negative position still
		/// reaches RemoveAt, which throws ArgumentOutOfRangeException. Items after pos shift down
		/// by one, so any index a caller holds beyond pos moves.
		/// </summary>
		public void DelAt( int pos )
		{
		int count = array.Count;
			if( pos < count )
			{
			array.RemoveAt( pos );
			}
			return;
		}
	}

//  ===================    ConnectDBInf       ======================
public class ConnectDBInf
{

           /// <summary>
           /// Session counters start at 0 and IDs at empty strings. Dates are plain strings, so no
           /// format is enforced here.
           /// </summary>
           public string SessID = "";
           public string profile = "";
           public string srvAddress = "";

           public string dateStart = "";
           public string dateStop = "";

           public int    duration = 0;

           public int    sentSize = 0;
           public int    recvdSize = 0;

           public int    sentMsg = 0;
           public int    recvdMsg = 0;

           public int    MsgToSend = 0;
           public int    MsgConfirmed = 0;

           public int    MsgToRcv = 0;

           public string sndMsgID = "";
           public string rcvMsgID = "";

           public int Status = 0;

           public int SessionMode = 0;  //0-server_mode                1-outgoing_mode
}


//  =======================   Rcp Inf Array  ==========================


	public class RcpInfArray
	{

		/// <summary>
		/// Same wrapper pattern as ConnectDBInfArray, typed for RcpInf, with the same behaviour on
		/// bad positions.
		/// </summary>
		ArrayList array;

		public RcpInfArray()
		{
			array = new ArrayList();
		}


		public int GetCount()
		{
			return( array.Count );
		}


		public int Add( RcpInf item )
		{
		return( array.Add( item ) );
		}

		public RcpInf GetItem( int pos )
		{
		return( (RcpInf)array[ pos ] );
		}


		public int GetPos( string item )
		{
		return( array.IndexOf( item ) );
		}


		public void Clear()
		{
			array.Clear();
		}

		public void DelAt( int pos )
		{
		int count = array.Count;
			if( pos < count )
			{
			array.RemoveAt( pos );
			}
			return;
		}
	}

    //  =================== Rcipient           ======================


public class RcpInf
{

             /// <summary>
             /// xmode and mode have no initializer and start at 0.
             /// </summary>
             public int xmode;

             public string  Email = "";
             public string  Name = "" ;


             public int     mode;

             public string  RtfName = "";

}







 //  =======================     Bproperty  =====================

   public class BprtArray
    {

      /// <summary>
      /// Same wrapper pattern, typed for BprtInf.
      /// </summary>
      ArrayList array;

      public BprtArray()
      {
            array = new ArrayList();
      }


      public int GetCount()
      {
            return (array.Count);
      }


      public int Add(BprtInf item)
      {
            return (array.Add(item));
      }

      public BprtInf GetItem(int pos)
      {
            return ((BprtInf)array[pos]);
      }


      public int GetPos(string item)
      {
            return (array.IndexOf(item));
      }


      public void Clear()
      {
           array.Clear();
      }

      public void DelAt(int pos)
      {
       int count = array.Count;

         if (pos < count)
         {
           array.RemoveAt(pos);
         }
      }
    }


  /// <summary>
  /// One attachment entry. When a MsgInfo is copied, each BprtInf is rebuilt field by field into a
  /// new object.
  /// </summary>
  public class BprtInf
  {

               public string fName = "";
               public string attachName = "";



               public string ConvertFname = "";
               public string ConvertFullName = "";

               public int size = 0;

               /// <summary>
               /// doSave has no initializer, so it starts false.
               /// </summary>
               public bool  doSave;
    }





   //    ===========================  Msg Array  ===================



    public class MsgsArray
    {

      /// <summary>
      /// Same wrapper pattern, typed for MsgInfo.
      /// </summary>
      ArrayList array;

      public MsgsArray()
      {
            array = new ArrayList();
      }


      public int GetCount()
      {
            return (array.Count);
      }


      public int Add(MsgInfo item)
      {
            return (array.Add(item));
      }

      public MsgInfo GetItem(int pos)
      {
            return ((MsgInfo)array[pos]);
      }


      public int GetPos(string item)
      {
            return (array.IndexOf(item));
      }


      public void Clear()
      {
            array.Clear();
      }

      public void DelAt(int pos)
      {
        int count = array.Count;
        if (pos < count)
        {
            array.RemoveAt(pos);
        }
      }

  }


  /// <summary>
  /// The recipient and attachment arrays and Xrcp are created for each instance, so they are never
  /// null on a newly built MsgInfo.
  /// </summary>
  public class MsgInfo
  {

               public RcpInfArray rcpArr = new RcpInfArray();
               public BprtArray   bprtArr = new BprtArray();
               /// <summary>
               /// An untyped list; the copy constructor puts the same element references into the
               /// copy instead of cloning them.
               /// </summary>
               public ArrayList Xrcp = new ArrayList();

               public string ID = "";

               public string fNameFull = "";
               public string fName = "";

               public string fromEmail = "";
               public string fromName = "";

               public string Subject = "";

               public string msgCreatedDate = "";
               public string ServerArrived = "";

               public string mailerReceived = "";
               public string mailerSent = "";

               public string charSet = "";

               /// <summary>
               /// Priority has no initializer and starts at 0.
               /// </summary>
               public int Priority;
               public bool RequestRead = false;


               public int Size = 0;
               public int CompressedSize = 0;

               /// <summary>
               /// Stored as a plain int. MsgHdrTypes below names 1 and 11, and a new instance
               /// starts at 0, which is neither.
               /// </summary>
               public int MsgHdrType;
               public bool Read = false;
               
               /// <summary>
               /// Also a plain int. MsgStatusTypes names 2 and 5, and a new instance starts at 0.
               /// </summary>
               public int MsgStatusType;

               public bool Forwarded = false;
               public bool Replied = false;

               public string FldName = "";
               public string FldFullName = "";
               


               public string OrigMsgIDifReport = "";
               public string reportMsgID = "";
               public string ReportType = "";


               public string BodyText = "";

               public enum MsgHdrTypes { MSGH_MAIL = 1, MSGH_REPORT = 11 }
               public enum MsgStatusTypes { MSGST_SENDING = 2, MSGST_SENT = 5 }
               // column IDs of the message list views (see Mailer.AddColumnd)
               public enum MsgColumnMap { COLUMN_MSGTIME = 6, COLUMN_FlDTIME = 7, COLUMN_MSGSIZE = 8, COLUMN_MSGBODYSIZE = 9, COLUMN_FROM_TIME = 12 }

          /// <summary>
          /// Leaves every field at its initializer.
          /// </summary>
          public MsgInfo ()
          {
          }

          /// <summary>
          /// A null source returns early, giving the same state as the parameterless constructor.
          /// Otherwise the scalar fields are copied first, then recipients and attachments are
          /// rebuilt as new objects, so editing the copy's lists or items leaves the source
          /// unchanged.
          /// </summary>
          public MsgInfo (  MsgInfo mInf )
          {
                 if ( mInf == null )
                 {
                     return;
                 }


           int i = 0;

           this.ID = mInf.ID;
           
           this.fNameFull = mInf.fNameFull;
           this.fName = mInf.fName;
           
           this.fromEmail = mInf.fromEmail;
           this.fromName = mInf.fromName;

           this.Subject = mInf.Subject;

           this.msgCreatedDate = mInf.msgCreatedDate;
           this.ServerArrived = mInf.ServerArrived;

           this.mailerReceived = mInf.mailerReceived;
           this.mailerSent = mInf.mailerSent;

           this.charSet = mInf.charSet;

           this.Priority = mInf.Priority;
           this.RequestRead = mInf.RequestRead;


           this.Size = mInf.Size;
           this.CompressedSize = mInf.CompressedSize;
           
           this.MsgHdrType = mInf.MsgHdrType;
           this.MsgStatusType = mInf.MsgStatusType;
                 
           this.Read = mInf.Read;
           this.Forwarded = mInf.Forwarded;
           this.Replied = mInf.Replied;

           this.FldName = mInf.FldName;
           this.FldFullName = mInf.FldFullName;

           this.OrigMsgIDifReport = mInf.OrigMsgIDifReport;
           this.reportMsgID = mInf.reportMsgID;
           this.ReportType = mInf.ReportType;

              // Each recipient becomes a fresh RcpInf carrying Email, Name, xmode and mode. With 2
              // source recipients, the copy's rcpArr ends with 2 new objects at indexes 0 and 1,
              // in the source order.
              for ( i = 0; i < mInf.rcpArr.GetCount(); i++ )
              {
               RcpInf r = new RcpInf();
               RcpInf rtmp = mInf.rcpArr.GetItem(i);

               r.Email = rtmp.Email;
               r.Name = rtmp.Name;
               r.xmode = rtmp.xmode;
               r.mode = rtmp.mode;

               this.rcpArr.Add(r);
              }

              // Attachments are rebuilt into new BprtInf objects, in the same order as the source.
              for ( i = 0; i < mInf.bprtArr.GetCount(); i++ )
              {
               BprtInf b = new BprtInf();
               BprtInf btmp = mInf.bprtArr.GetItem(i);

               b.fName = btmp.fName;

               b.attachName = btmp.attachName;
               

               b.ConvertFname = btmp.ConvertFname;
               b.ConvertFullName = btmp.ConvertFullName;

               b.size = btmp.size;

               b.doSave = btmp.doSave;

               this.bprtArr.Add(b);
              }


              // Only the list is new here: each element added is the same reference that the
              // source's Xrcp holds.
              for (i = 0; i < mInf.Xrcp.Count; i++)
              {
                  this.Xrcp.Add(mInf.Xrcp[i]);
              }
          }


   }




//  =========================   FldNodeSet  ===========================

public class FldNodeSet
{


          /// <summary>
          /// Counts start at 0, and nothing in this class updates them.
          /// </summary>
          public int MsgCnt = 0;
          public int MsgCntUnread = 0;

          public bool isUnreadChiled = false;


          public string FldName = "";
          public string FldMboxPath = "";
          public string FldFullName = "";


          public int ImgIndex = 0;
          /// <summary>
          /// Mode has no initializer and starts at 0.
          /// </summary>
          public int Mode;
          // modes below 20 are disk folders, 21/22 the server's in/out views
          public enum FldMode { FLDM_SERVER_LIGHT = 21 }


          /// <summary>
          /// Each FldNodeSet builds its own column lists, message lists, ListView and sorter when
          /// created, so no two folder nodes share UI or sort state.
          /// </summary>
          public ArrayList             columns     = new ArrayList();
          public XMLcolumList          columnList  = new XMLcolumList();


          public MsgsArray             msgArrLoaded = new MsgsArray();
          public XMLmsgList            msgList = new XMLmsgList();


          public ListView              msgLV = new ListView();
          public ListViewItemComparer  lvwColumnSorter = new ListViewItemComparer();
          /// <summary>
          /// One SortOrder slot for each column index from 0 to 19, all starting at SortOrder.None,
          /// the enum's zero value. Indexing column 20 or higher throws IndexOutOfRangeException.
          /// </summary>
          public SortOrder[]           OrderColumn = new SortOrder[20];

}



//  ==========================  FiltersArray   =========================

	public class FiltersArray
	{

		/// <summary>
		/// Same wrapper pattern, typed for Filter.
		/// </summary>
		ArrayList array;

		public FiltersArray()
		{
			array = new ArrayList();
		}


		public int GetCount()
		{
			return( array.Count );
		}


		public int Add( Filter item )
		{
		return( array.Add( item ) );
		}

		public Filter GetItem( int pos )
		{
		return( (Filter)array[ pos ] );
		}


		public int GetPos( string item )
		{
		return( array.IndexOf( item ) );
		}


		public void Clear()
		{
			array.Clear();
		}

		public void DelAt( int pos )
		{
		int count = array.Count;
			if( pos < count )
			{
			array.RemoveAt( pos );
			}
			return;
		}
	}


//  ===========================  Filter   =============================


public class  Filter
{
          /// <summary>
          /// Filter declares only a copy constructor, so it has no parameterless one. A blank
          /// filter is made with new Filter(null), which keeps every initializer.
          /// </summary>
          public string Name ="";
          public string Info = "";
          
          /// <summary>
          /// Enable has no initializer and starts false; FltCpyFolder likewise starts at 0.
          /// </summary>
          public bool   Enable;

          public bool   BySender = false;
          public bool   BySubj = false;

         public ArrayList FltSenders = new ArrayList();
         public ArrayList FltSubjects = new ArrayList();

         /// <summary>
         /// FldInfArr entries are shared by reference between a filter and its copies.
         /// </summary>
         public ArrayList FldInfArr = new ArrayList();

         public int       FltCpyFolder;
         public bool      ByReportType = false;




        /// <summary>
        /// Copies the flags and text first, then the two string lists, skipping empty strings. For
        /// example, a source FltSenders of "a", "", "b" gives "a", "b". Each entry is cast to
        /// string, so a non-string element throws InvalidCastException and a null one fails when
        /// its Length is read.
        /// </summary>
        public Filter ( Filter inf )
        {
                     if( inf == null )
                     {
                        return;
                     }
         this.Name = inf.Name;
         this.Enable = inf.Enable;

         this.BySender = inf.BySender;
         this.BySubj = inf.BySubj;

         this.Info = inf.Info;


           int i = 0;


           string sbj = "";

      
         for( i = 0; i < inf.FltSenders.Count; i++ )
         {
          sbj = ( string )inf.FltSenders[ i ];
              if( sbj.Length > 0 )
              {
               this.FltSenders.Add( sbj );
              }
         }


         for( i = 0; i < inf.FltSubjects.Count; i++ )
         {
          sbj = ( string )inf.FltSubjects[ i ];
              if( sbj.Length > 0 )
              {
               this.FltSubjects.Add( sbj );
              }
         }

         for ( i = 0; i < inf.FldInfArr.Count; i++ )
         {
             this.FldInfArr.Add( inf.FldInfArr[i] );
         }

         this.FltCpyFolder = inf.FltCpyFolder;
         this.ByReportType = inf.ByReportType;

        }

}




//  ==========================  AftTasksArray   =========================

	public class AftTasksArray
	{

		/// <summary>
		/// Same wrapper pattern, typed for AftInf.
		/// </summary>
		ArrayList array;

		public AftTasksArray()
		{
			array = new ArrayList();
		}


		public int GetCount()
		{
			return( array.Count );
		}


		public int Add( AftInf item )
		{
		return( array.Add( item ) );
		}

		public AftInf GetItem( int pos )
		{
		return( (AftInf)array[ pos ] );
		}


		public int GetPos( string item )
		{
		return( array.IndexOf( item ) );
		}


		public void Clear()
		{
			array.Clear();
		}

		public void DelAt( int pos )
		{
		int count = array.Count;
			if( pos < count )
			{
			array.RemoveAt( pos );
			}
			return;
		}
	}


//  ===========================  AftInf   =============================


public class  AftInf
{

         /// <summary>
         /// Like Filter, AftInf has only a copy constructor, so new AftInf(null) is how a default
         /// instance is made.
         /// </summary>
         public string Name = "";
         public string Info = "";


         /// <summary>
         /// Enable has no initializer and starts false.
         /// </summary>
         public bool   Enable;

         public int    RunMin = 0;


          public bool    AttachNameToSubj = false;

              //filters
              public bool   BySender = false;
              public bool   ByRcp = false;
              public bool   BySubj = false;

           public string Subject = "";
           public ArrayList AttachNames = new ArrayList();

           public string FindPath = "";
           /// <summary>
           /// Recipients belong to each instance; the copy constructor rebuilds them instead of
           /// sharing them.
           /// </summary>
           public RcpInfArray rcpArr = new RcpInfArray();

           public ArrayList FltSenders = new ArrayList();
           public ArrayList FltSubjects = new ArrayList();

             //do
              public bool   SaveTxt = false;
              public bool   SaveAttach = false;

              public bool   SaveAllAttach = false;


              public string PathSaveTxt = "";
              public string PathSaveAttach = "";

           public ArrayList InAttachNames = new ArrayList();
           public string Originator = "";

           public bool   StartSess = false;



        /// <summary>
        /// A null source returns early, with all initializers intact. Non-empty strings from
        /// AttachNames, FltSenders, FltSubjects and InAttachNames go into the new lists and empty
        /// ones are dropped, so a list in the copy can be shorter than in the source. Each entry is
        /// cast to string, as in Filter.
        /// </summary>
        public AftInf ( AftInf inf )
        {
                     if(inf == null )
                     {
                        return;
                     }
         this.Name = inf.Name;

         this.Enable = inf.Enable;

         this.Info = inf.Info;
         this.RunMin = inf.RunMin;

         this.Subject = inf.Subject;

         this.FindPath = inf.FindPath;

         this.AttachNameToSubj = inf.AttachNameToSubj;
          
         int i = 0;
         string sbj = "";

         for(i=0; i < inf.AttachNames.Count; i++)
         {
          sbj = (string)inf.AttachNames[i];
              if(sbj.Length>0)
              {
               this.AttachNames.Add(sbj);
              }
         }

             // Each recipient is rebuilt into a new RcpInf from its Email, Name and mode.
             for(i=0; i < inf.rcpArr.GetCount(); i++)
             {
              RcpInf r = new RcpInf();
              r.Email = inf.rcpArr.GetItem(i).Email;
              r.Name = inf.rcpArr.GetItem(i).Name;
              r.mode = inf.rcpArr.GetItem(i).mode;
              this.rcpArr.Add(r);
             }


             this.BySender = inf.BySender;
             this.ByRcp = inf.ByRcp;
             this.BySubj = inf.BySubj;


             this.PathSaveTxt = inf.PathSaveTxt;
             this.PathSaveAttach = inf.PathSaveAttach;
             this.SaveTxt = inf.SaveTxt;
             this.SaveAttach = inf.SaveAttach;
             this.SaveAllAttach = inf.SaveAllAttach;



                 sbj = "";

                 for(i=0; i < inf.FltSenders.Count; i++)
                 {
                  sbj = (string)inf.FltSenders[i];
                      if(sbj.Length > 0)
                      {
                       this.FltSenders.Add(sbj);
                      }
                 }

                     for(i=0; i < inf.FltSubjects.Count; i++)
                     {
                      sbj = (string)inf.FltSubjects[i];
                          if(sbj.Length > 0)
                          {
                           this.FltSubjects.Add(sbj);
                          }
                     }


                         sbj = "";

                         for(i=0; i < inf.InAttachNames.Count; i++)
                         {
                          sbj = (string)inf.InAttachNames[i];
                              if(sbj.Length > 0)
                              {
                               this.InAttachNames.Add(sbj);
                              }
                         }

                         this.Originator = inf.Originator;

                         this.StartSess = inf.StartSess;
        }     //  constr

}






//  ==========================  ConnectProfArray   =========================

	public class ConnProfArray
	{

		/// <summary>
		/// Same wrapper pattern, typed for ConnectProfile.
		/// </summary>
		ArrayList array;

		public ConnProfArray()
		{
			array = new ArrayList();
		}


		public int GetCount()
		{
			return( array.Count );
		}


		public int Add( ConnectProfile item )
		{
		return( array.Add( item ) );
		}

		public ConnectProfile GetItem( int pos )
		{
		return( (ConnectProfile)array[ pos ] );
		}


		public int GetPos( string item )
		{
		return( array.IndexOf( item ) );
		}


		public void Clear()
		{
			array.Clear();
		}

		public void DelAt( int pos )
		{
		int count = array.Count;
			if( pos < count )
			{
			array.RemoveAt( pos );
			}
			return;
		}
	}


//  ===========================  profile   =============================


       /// <summary>
       ///                connect profile
       /// </summary>
public class  ConnectProfile
{

          public string Name = "";
          public string DialNum = "";
          public string ServerIP = "";
          public string ServerName = "";
          public string RasProfileName = "";
          public string UserName = "";
          public string UserPassw = "";
          public string ComPort = "";
          public string Modem = "";


           /// <summary>
           /// UseRas has no initializer and starts false.
           /// </summary>
           public bool   UseRas;

           public bool DialTone = true;   //flag for parser

           /// <summary>
           /// These are per-profile values of the transfer settings that InitSet also defines with
           /// the same defaults.
           /// </summary>
           public int    TcpPort = 8100;
           public int    TransfBlockSize = 1000;

          public int    DeviceType;

          public int    TransfMaxBadBlocks = 0;
          public int    TransfSndBlockDelay = 0;
          public int    TransfUseCRCcheck = 0;
          public int    TransfMaxRepair = 0;
          /// <summary>
          /// TransfTimeout has no initializer, so a new profile starts at 0, while InitSet's
          /// TransfTimeout starts at 30.
          /// </summary>
          public int    TransfTimeout;


         public bool isDefault = false;
                                    //autoconnect
          public bool    DoAutoConnect = false;
          public int     AutoConnTout;
          /// <summary>
          /// LastAutoConnect starts at default(DateTime), which is DateTime.MinValue; AutoConnTout
          /// starts at 0.
          /// </summary>
          public DateTime LastAutoConnect;

          /// <summary>
          /// The copy constructor does not assign this field, so a copied profile starts with
          /// socketConnectOK false.
          /// </summary>
          public bool    socketConnectOK = false;




        /// <summary>
        /// Leaves every field at its initializer.
        /// </summary>
        public ConnectProfile ()
        {
        }

        /// <summary>
        /// A null source returns early, giving the same state as the parameterless constructor.
        /// Otherwise each setting is copied by value, the strings and the DateTime included, so
        /// assigning a field on either profile later does not change the other.
        /// </summary>
        public ConnectProfile ( ConnectProfile prof )
        {
                     if( prof == null )
                     {
                        return;
                     }
         this.Name = prof.Name;
         this.DialNum = prof.DialNum;
         this.ServerIP = prof.ServerIP;
         this.ServerName = prof.ServerName;
         this.RasProfileName = prof.RasProfileName;

         this.UserName = prof.UserName;
         this.UserPassw = prof.UserPassw;
         this.ComPort = prof.ComPort;
         this.Modem = prof.Modem;


         this.UseRas = prof.UseRas;

         this.DialTone = prof.DialTone;

         this.TcpPort = prof.TcpPort;

         this.DeviceType = prof.DeviceType;
         this.TransfBlockSize = prof.TransfBlockSize;
         this.TransfMaxRepair = prof.TransfMaxRepair;

         this.TransfTimeout = prof.TransfTimeout;


         this.isDefault = prof.isDefault;
         this.DoAutoConnect = prof.DoAutoConnect;
         this.AutoConnTout = prof.AutoConnTout;
         this.LastAutoConnect = prof.LastAutoConnect;


         this.TransfMaxBadBlocks = prof.TransfMaxBadBlocks;
         this.TransfSndBlockDelay = prof.TransfSndBlockDelay;
         this.TransfUseCRCcheck = prof.TransfUseCRCcheck;
        }
}










//  ==========================  UsersArray   =========================

	public class UsersArray
	{

		/// <summary>
		/// Same wrapper pattern, typed for UserInf, except that GetPos searches by name.
		/// </summary>
		ArrayList array;

		public UsersArray()
		{
			array = new ArrayList();
		}


		public int GetCount()
		{
			return( array.Count );
		}


		public int Add( UserInf item )
		{
		return( array.Add( item ) );
		}

		public UserInf GetItem( int pos )
		{
		return( (UserInf)array[ pos ] );
		}


		/// <summary>
		/// Matches Name case-insensitively with string.Compare under the current culture and
		/// returns the first hit. With users "Ann" then "ann", GetPos("ANN") returns 0, and no
		/// match returns -1. A null item matches only a user whose Name is null.
		/// </summary>
		public int GetPos( string item )
		{
		for( int i = 0; i < array.Count; i++ )
			if( string.Compare( GetItem( i ).Name, item, true ) == 0 ) return( i );
		return( -1 );
		}


		public void Clear()
		{
			array.Clear();
		}

		public void DelAt( int pos )
		{
		int count = array.Count;
			if( pos < count )
			{
			array.RemoveAt( pos );
			}
			return;
		}
	}



//  == Fld Inf  =========================
public class  FldInf
{

            /// <summary>
            /// A folder name and path pair, both empty by default.
            /// </summary>
            public string FldName = "";
            public string FldPath = "";

}




//  ===========================  UserInf   =============================

public class  UserInf
{


          /// <summary>
          /// Only a copy constructor is declared, so new UserInf(null) gives a user with empty
          /// name, email and lists.
          /// </summary>
          public string Name = "";
          public string Email = "";

      
          public ArrayList FldInfArr = new ArrayList();
          /// <summary>
          /// FltInMsg and FltSentMsg have no initializer and start at 0.
          /// </summary>
          public int       FltInMsg;

          public ArrayList FldSentInfArr = new ArrayList();
          public int       FltSentMsg;


            /// <summary>
            /// Builds new FldInfArr and FldSentInfArr lists that hold the source's element
            /// references. Adding or removing entries in the copy leaves the source lists
            /// unchanged, but a change made through a shared element shows in both.
            /// </summary>
            public UserInf ( UserInf usr )
            {
                     if( usr == null )
                     {
                        return;
                     }



               this.Name = usr.Name;
               this.Email = usr.Email;

               for ( int i = 0; i < usr.FldInfArr.Count; i++ )
               {
                   this.FldInfArr.Add( usr.FldInfArr[ i ] );
               }

               this.FltInMsg = usr.FltInMsg;

               for ( int i = 0; i < usr.FldSentInfArr.Count; i++ )
               {
                   this.FldSentInfArr.Add( usr.FldSentInfArr[ i ] );
               }

               this.FltSentMsg = usr.FltSentMsg;

           }

}



}  // namespace

/* end of InitSet.cs */
