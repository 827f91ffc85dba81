/*
 * Shows log files and connection files in a two-root tree ("Logs" first, "Connections" second)
 * beside a detail list, and lets the user open a file in a viewer or send it as a message
 * attachment. WorkMode, set before the form loads, chooses where the entries come from. Mode 0
 * reads *.log and *.con from LogDir, mode 1 reads only *.log, and mode 2 asks a remote peer
 * through radmWork and parses its separated reply. Every tree child and list item carries an
 * ArrayList Tag whose element 0 is the file name, and the open and send paths read that name.
 * Sending and message lookups are handed to the owner through delegSndNewMsg and delegFindOpenMsg.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Configuration;

namespace logcon
{
	public class logconWnd : System.Windows.Forms.Form
	{
		/// <summary>
		/// Configuration: AppSettingsReader
		/// </summary>
		public static System.Configuration.AppSettingsReader configurationAppSettings = new System.Configuration.AppSettingsReader();
        private System.Windows.Forms.ToolBar toolBar1;
        private System.Windows.Forms.TreeView treeView;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.ListView listView;

        private System.Windows.Forms.ToolBarButton tbBtnOpen;

        private System.Windows.Forms.ToolBarButton tbBtnSend;

        private System.Windows.Forms.ColumnHeader clmHdrFname;
		private System.Windows.Forms.ColumnHeader clmHdrSize;
        private System.ComponentModel.IContainer components;

        public int Xpos;
        public int Ypos;
        private System.Windows.Forms.ImageList imageList32;
        private System.Windows.Forms.ImageList imageList16;
		
        /// <summary>
        /// One connection object shared by this window and every LogView and ConnView it opens; the
        /// same reference is assigned to each child rather than a new one.
        /// </summary>
        public Zaldebex.RadmSockFn radmWork = new Zaldebex.RadmSockFn();
		/// <summary>
		/// Supplies iniSet.LogDir, used for local paths, and iniSet.TempDir, where mode 2 saves
		/// downloaded files before attaching them.
		/// </summary>
		public Zaldebex.MsgWork msgWork= new Zaldebex.MsgWork();
        /// <summary>
        /// Signature of the owner's handler that takes a built message; the Send button passes one
        /// MsgInfo holding a single attachment.
        /// </summary>
        public delegate void SndNewMsg(Zaldebex.MsgInfo msgInf);
        public SndNewMsg delegSndNewMsg;
        /// <summary>
        /// Read on every load, open and send: 0 means local logs and connections, 1 means local
        /// logs only, and 2 means remote. With any other value the tree keeps just its two empty
        /// roots.
        /// </summary>
        public int WorkMode;
        /// <summary>
        /// Last sort direction per column, indexed by column number. Entries start as
        /// SortOrder.None, so the first click on a column sorts ascending.
        /// </summary>
        public System.Windows.Forms.SortOrder[] OrderColumn = new System.Windows.Forms.SortOrder[20];
        /// <summary>
        /// Signature shared with ConnView's callback; doFindOpenMsg forwards through it.
        /// </summary>
        public delegate void FindOpenMsg(string ID);
        public FindOpenMsg delegFindOpenMsg;

        public logconWnd()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components owns the two image lists created in InitializeComponent, so they are
				// released here.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(logconWnd));
			System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Logs", 1, 1);
			System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Connections", 0, 0);
			this.toolBar1 = new System.Windows.Forms.ToolBar();
			this.tbBtnOpen = new System.Windows.Forms.ToolBarButton();
			this.tbBtnSend = new System.Windows.Forms.ToolBarButton();
			this.imageList32 = new System.Windows.Forms.ImageList(this.components);
			this.treeView = new System.Windows.Forms.TreeView();
			this.imageList16 = new System.Windows.Forms.ImageList(this.components);
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.listView = new System.Windows.Forms.ListView();
			this.clmHdrFname = new System.Windows.Forms.ColumnHeader();
			this.clmHdrSize = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// toolBar1
			// 
			this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						this.tbBtnOpen,
																						this.tbBtnSend});
			this.toolBar1.ButtonSize = new System.Drawing.Size(70, 55);
			this.toolBar1.DropDownArrows = true;
			this.toolBar1.ImageList = this.imageList32;
			this.toolBar1.Location = new System.Drawing.Point(0, 0);
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.ShowToolTips = true;
			this.toolBar1.Size = new System.Drawing.Size(640, 58);
			this.toolBar1.TabIndex = 0;
			this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
			// 
			// tbBtnOpen
			// 
			this.tbBtnOpen.ImageIndex = 0;
			this.tbBtnOpen.Name = "tbBtnOpen";
			this.tbBtnOpen.Text = ((string)(configurationAppSettings.GetValue("tbBtnOpen.Text", typeof(string))));
			// 
			// tbBtnSend
			// 
			this.tbBtnSend.ImageIndex = 1;
			this.tbBtnSend.Name = "tbBtnSend";
			this.tbBtnSend.Text = ((string)(configurationAppSettings.GetValue("tbBtnSend.Text", typeof(string))));
			// 
			// imageList32
			// 
			this.imageList32.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList32.ImageStream")));
			this.imageList32.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList32.Images.SetKeyName(0, "");
			this.imageList32.Images.SetKeyName(1, "");
			// 
			// treeView
			// 
			this.treeView.Dock = System.Windows.Forms.DockStyle.Left;
			this.treeView.HideSelection = false;
			this.treeView.ImageIndex = 0;
			this.treeView.ImageList = this.imageList16;
			this.treeView.Location = new System.Drawing.Point(0, 58);
			this.treeView.Name = "treeView";
			treeNode2.ImageIndex = 1;
			treeNode2.Name = "";
			treeNode2.SelectedImageIndex = 1;
			treeNode2.Text = "Logs";
			treeNode3.ImageIndex = 0;
			treeNode3.Name = "";
			treeNode3.SelectedImageIndex = 0;
			treeNode3.Text = "Connections";
			this.treeView.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
																				 treeNode2,
																				 treeNode3});
			this.treeView.SelectedImageIndex = 0;
			this.treeView.Size = new System.Drawing.Size(152, 379);
			this.treeView.TabIndex = 1;
			this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
			// 
			// imageList16
			// 
			this.imageList16.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList16.ImageStream")));
			this.imageList16.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList16.Images.SetKeyName(0, "");
			this.imageList16.Images.SetKeyName(1, "");
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(152, 58);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(4, 379);
			this.splitter1.TabIndex = 2;
			this.splitter1.TabStop = false;
			// 
			// listView
			// 
			this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.clmHdrFname,
																					   this.clmHdrSize});
			this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView.HideSelection = false;
			this.listView.Location = new System.Drawing.Point(156, 58);
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size(484, 379);
			this.listView.TabIndex = 3;
			this.listView.UseCompatibleStateImageBehavior = false;
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView_ColumnClick);
			this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
			// 
			// clmHdrFname
			// 
			this.clmHdrFname.Text = ((string)(configurationAppSettings.GetValue("clmHdrFname.Text", typeof(string))));
			this.clmHdrFname.Width = 104;
			// 
			// clmHdrSize
			// 
			this.clmHdrSize.Text = ((string)(configurationAppSettings.GetValue("clmHdrSize.Text", typeof(string))));
			this.clmHdrSize.Width = 74;
			// 
			// logconWnd
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(640, 437);
			this.Controls.Add(this.listView);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.treeView);
			this.Controls.Add(this.toolBar1);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "logconWnd";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = ((string)(configurationAppSettings.GetValue("logconWndDlgName.Text", typeof(string))));
			this.Load += new System.EventHandler(this.logconWnd_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Modal OK box with an exclamation icon and a fixed caption, used for error reports in the
		/// send path.
		/// </summary>
		public void Mbox(string buf)
		{
			MessageBox.Show(buf,"FleetMail",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
		}

        /// <summary>
        /// Fills the tree before the form is shown. treeView.Nodes[0] is Logs and Nodes[1] is
        /// Connections, following the AddRange order in InitializeComponent. Each child's Tag holds
        /// the name and the size as a string, or the name alone when a remote entry carries no
        /// size.
        /// </summary>
        private void logconWnd_Load(object sender, System.EventArgs e)
        {
            if(WorkMode==0) //local work
            {
                System.IO.DirectoryInfo dirinfo = new System.IO.DirectoryInfo(msgWork.iniSet.LogDir);
                System.IO.FileInfo[] finfo = dirinfo.GetFiles("*.log");
                foreach (System.IO.FileInfo f in finfo)
                {
                    TreeNode nLog=new TreeNode(f.Name);
                    ArrayList aLog=new ArrayList();
                    aLog.Add(f.Name);
                    aLog.Add(f.Length.ToString());
                    nLog.Tag=aLog;
                    // Image 1 is the Logs icon. Connection children below set no index and so use
                    // the tree's default image 0.
                    nLog.ImageIndex=1;
                    nLog.SelectedImageIndex=1;
                    treeView.Nodes[0].Nodes.Add(nLog);
                }
                finfo = dirinfo.GetFiles("*.con");
                foreach (System.IO.FileInfo f in finfo)
                {
                    TreeNode nCon = new TreeNode(f.Name);
                    ArrayList aCon = new ArrayList();
                    aCon.Add(f.Name);
                    aCon.Add(f.Length.ToString());
                    nCon.Tag = aCon;
                    treeView.Nodes[1].Nodes.Add(nCon);
                }
            }
            else if(WorkMode==1) //FleetMail Work
            {
                // Same log listing as mode 0; connection files are not read in this mode.
                System.IO.DirectoryInfo dirinfo = new System.IO.DirectoryInfo(msgWork.iniSet.LogDir);
                System.IO.FileInfo[] finfo = dirinfo.GetFiles("*.log");
                foreach (System.IO.FileInfo f in finfo)
                {
                    TreeNode nLog = new TreeNode(f.Name);
                    ArrayList aLog = new ArrayList();
                    aLog.Add(f.Name);
                    aLog.Add(f.Length.ToString());
                    nLog.Tag = aLog;
                    nLog.ImageIndex = 1;
                    nLog.SelectedImageIndex = 1;
                    treeView.Nodes[0].Nodes.Add(nLog);
                }
            }
            else if (WorkMode == 2) //FleetMail Server Light Work
            {
                string tmpBuf1 = "";
                // The title is replaced before the request, so it changes even if the reply fails.
                this.Text = (string)configurationAppSettings.GetValue("logconWndDlgNameSrvLight.Text", typeof(string));
                // ProcessCmd writes the reply into tmpBuf1. Only a return of 1 goes on; any other
                // value returns early, which also skips ExpandAll at the end.
                int ret=radmWork.ProcessCmd("026" + ((char)5).ToString(), ref tmpBuf1);
                if (ret != 1)
                {
                    return;
                }
                // The reply is split on char 2 into groups. Group 0 fills Logs, group 1 fills
                // Connections, and any further groups are ignored.
                scutil.SplitArrayList arrdt1 = new scutil.SplitArrayList(tmpBuf1,((char)2).ToString());
                int cnt1 = arrdt1.GetCount();
                if (cnt1 > 0)
                {
                    // Each group is split on char 1 into entries. Empty entries and the text
                    // "noitems", compared case-insensitively, are skipped.
                    scutil.SplitArrayList arrdt2 = new scutil.SplitArrayList(arrdt1.GetItem(0), ((char)1).ToString());
                    int cnt2 = arrdt2.GetCount();
                    for (int k2 = 0; k2 < cnt2; k2++)
                    {
                        if (arrdt2.GetItem(k2).Length > 0 && String.Compare(arrdt2.GetItem(k2), "noitems", true) != 0)
                        {
                            // An entry is split on ":" into name and size. For example,
                            // "a.log:1200" gives node "a.log" with Tag ["a.log","1200"], and
                            // "b.log" gives Tag ["b.log"].
                            scutil.SplitArrayList arrdt3 = new scutil.SplitArrayList(arrdt2.GetItem(k2), ":");
                            int cnt3=arrdt3.GetCount();
                            if (cnt3 > 1)
                            {
                                TreeNode nLog2 = new TreeNode(arrdt3.GetItem(0));
                                ArrayList aLog2 = new ArrayList();
                                aLog2.Add(arrdt3.GetItem(0));
                                aLog2.Add(arrdt3.GetItem(1));
                                nLog2.Tag = aLog2;
                                nLog2.ImageIndex = 1;
                                nLog2.SelectedImageIndex = 1;
                                treeView.Nodes[0].Nodes.Add(nLog2);
                            }
                            else
                            {
                                // A one-element Tag; treeView_AfterSelect shows an empty size cell
                                // for it.
                                TreeNode nLog2 = new TreeNode(arrdt3.GetItem(0));
                                ArrayList aLog2 = new ArrayList();
                                aLog2.Add(arrdt3.GetItem(0));
                                nLog2.Tag = aLog2;
                                nLog2.ImageIndex = 1;
                                nLog2.SelectedImageIndex = 1;
                                treeView.Nodes[0].Nodes.Add(nLog2);
                            }
                        }
                    }
                }
                if (cnt1 > 1)
                {
                    // Same parsing as group 0, but the nodes go under the Connections root.
                    scutil.SplitArrayList arrdt2 = new scutil.SplitArrayList(arrdt1.GetItem(1), ((char)1).ToString());
                    int cnt2 = arrdt2.GetCount();
                    for (int k2 = 0; k2 < cnt2; k2++)
                    {
                        if (arrdt2.GetItem(k2).Length > 0 && String.Compare(arrdt2.GetItem(k2), "noitems", true) != 0)
                        {
                            scutil.SplitArrayList arrdt3 = new scutil.SplitArrayList(arrdt2.GetItem(k2), ":");
                            int cnt3 = arrdt3.GetCount();
                            if (cnt3 > 1)
                            {
                                TreeNode nLog2 = new TreeNode(arrdt3.GetItem(0));
                                ArrayList aLog2 = new ArrayList();
                                aLog2.Add(arrdt3.GetItem(0));
                                aLog2.Add(arrdt3.GetItem(1));
                                nLog2.Tag = aLog2;
                                nLog2.ImageIndex = 1;
                                nLog2.SelectedImageIndex = 1;
                                treeView.Nodes[1].Nodes.Add(nLog2);
                            }
                            else
                            {
                                TreeNode nLog2 = new TreeNode(arrdt3.GetItem(0));
                                ArrayList aLog2 = new ArrayList();
                                aLog2.Add(arrdt3.GetItem(0));
                                nLog2.Tag = aLog2;
                                nLog2.ImageIndex = 1;
                                nLog2.SelectedImageIndex = 1;
                                treeView.Nodes[1].Nodes.Add(nLog2);
                            }
                        }
                    }
                }
            }
            treeView.ExpandAll();
        }

        /// <summary>
        /// The list is cleared on every selection and refilled only when a root is selected, so
        /// picking a child leaves it empty. Each list item gets a new ArrayList holding only the
        /// name, which the open and send paths read as element 0.
        /// </summary>
        private void treeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            int ind = treeView.SelectedNode.Index;
            listView.Items.Clear();
            if (treeView.SelectedNode.Parent == null)
            {
                foreach (TreeNode one1 in treeView.SelectedNode.Nodes)
                {
                    ArrayList al1 = new ArrayList();
                    ArrayList al2 = (ArrayList)one1.Tag;
                    al1.Add((string)al2[0]);
                    ListViewItem one2 = new ListViewItem((string)al2[0]);
                    one2.Tag = al1;
                    // Uses the size when the child's Tag has two elements, otherwise an empty
                    // cell.
                    one2.SubItems.Add(al2.Count > 1 ? (string)al2[1] : "");
                    listView.Items.Add(one2);
                }
            }
        }

        /// <summary>
        /// Finds the chosen file in one of two ways. With a child node selected, its tree Tag is
        /// used. With a root selected, the first selected list item's Tag is used. ind is the index
        /// of the owning root: 0 for Logs, 1 for Connections.
        /// </summary>
        private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            string Fname="";
            int ind;
            if (treeView.SelectedNode.Parent == null) //when select a root node
            {
                // A root with nothing selected in the list gives no file to act on, so the click
                // does nothing.
                if (listView.SelectedItems.Count < 1)
                {
                    return;
                }
            }
            ind = -1;
            if (treeView.SelectedNode.Parent != null)
            {
                ind = treeView.SelectedNode.Parent.Index;
            }
            else
            {
                ind = treeView.SelectedNode.Index;
            }
            ArrayList al1 = new ArrayList();
            if (treeView.SelectedNode.Parent != null)
            {
                al1 = (ArrayList)treeView.SelectedNode.Tag;
            }
            else
            {
                al1 = (ArrayList)listView.SelectedItems[0].Tag;
            }
            // Buttons[0] is Open and Buttons[1] is Send, following the AddRange order in
            // InitializeComponent.
            if (e.Button == toolBar1.Buttons[0]) //if select "Open button"
            {
                // The full local path is used in modes 0 and 1. Mode 2 passes only the bare name,
                // which the viewer requests remotely.
                Fname = msgWork.iniSet.LogDir + "\\" + (string)al1[0];
                if (ind == 0)//selected LOG file
                {
                    LogView logView = new LogView(); //create new logView form
                    if (WorkMode == 0 || WorkMode == 1)
                    {
                        logView.Fpath = Fname;
                    }
                    else if (WorkMode == 2)
                    {
                        logView.Fpath = (string)al1[0];
                    }
                    logView.WorkMode = WorkMode;
                    logView.radmWork = radmWork;
                    logView.msgWork = msgWork;
                    if (WorkMode == 0 || WorkMode == 1)
                    {
                        // The viewer's fields are all assigned before the load call, and its
                        // result is kept in FirstSzLoaded before the form is shown.
                        logView.FirstSzLoaded = logView.LoadFile(); //load data and show it
                    }
                    else if (WorkMode == 2)
                    {
                        logView.FirstSzLoaded = logView.LoadFileServLight(); //load data and show it
                    }
                    logView.Show();
                }
                else if (ind == 1)//selected CON file
                {
                    ConnView connView = new ConnView(); //create new conView form
                    // ConnView's lookup callback is routed through doFindOpenMsg to the owner's
                    // delegFindOpenMsg.
                    connView.delegFindOpenMsg1 = new ConnView.FindOpenMsg1(doFindOpenMsg);
                    // Fname is assigned only for modes 0 and 2.
                    if (WorkMode == 0)
                    {
                        connView.Fname = Fname;
                    }
                    else if (WorkMode == 2)
                    {
                        connView.Fname = (string)al1[0];
                    }
                    connView.WorkMode = WorkMode;
                    connView.radmWork = radmWork;
                    connView.Show();
                }
            }
            else if (e.Button == toolBar1.Buttons[1]) //if select "Send button"
		    {
                // Builds a message with a fixed subject and exactly one attachment record,
                // tmpBprt, which is filled by one of the mode branches below.
                Zaldebex.MsgInfo msgInf = new Zaldebex.MsgInfo(null);
                msgInf.Subject = "System Log";
                msgInf.bprtArr = new Zaldebex.BprtArray();
                int tmpInt = 0;
                string buf1 = "";
                Zaldebex.BprtInf tmpBprt = new Zaldebex.BprtInf();
                // Local modes attach the file straight from LogDir. size is set only when
                // GetFileSize returns a value greater than 0.
                if (WorkMode == 0 || WorkMode == 1)
                {
                    string ffname = msgWork.iniSet.LogDir + "\\" + (string)al1[0];
                    tmpBprt.fName = ffname;
                    tmpBprt.attachName = (string)al1[0];
                    tmpInt = (int)scutil.FilesWork.GetFileSize(ffname, ref buf1);
                    if (tmpInt > 0)
                    {
                        tmpBprt.size = (int)tmpInt;
                    }
                }
                else if (WorkMode == 2)
                {
                    int r1, tmpInt1;
                    string sss;
                    tmpBprt.attachName = (string)al1[0];
                    // Request made of "027", char 5, the attachment name, char 1 and "0".
                    string ffBuf1 = "027" + ((char)5).ToString() + tmpBprt.attachName + ((char)1).ToString() + "0";
                    string outBuf = "";
                    // A negative result shows radmWork.retErr. Results 0 and 2 abort silently, and
                    // any other value continues.
                    r1 = radmWork.ProcessCmd(ffBuf1, ref outBuf);
                    if (r1 < 0)
                    {
                        buf1 = "Failed get correct reply from FleetMail Server Light, error: " + radmWork.retErr;
                        Mbox(buf1);
                        return;
                    }
                    else if (r1 == 0 || r1 == 2)
                    {
                        return;
                    }
                    // Reply item 0 is the ID and item 1 is the announced byte count. A reply with
                    // fewer than two items is answered with an "ERR" message and the send stops.
                    scutil.SplitArrayList arr1 = new scutil.SplitArrayList(outBuf, ((char)1).ToString());
                    tmpInt1 = arr1.GetCount();
                    if (tmpInt1 < 2)
                    {
                        buf1 = buf1 + "Failed recive from FleetMail Server Light, error: Incorrect reply, elements [" + tmpInt1 + "] < 2";
                        sss = "ERR" + ((char)5).ToString() + " Incorrect reply, elements " + tmpInt1 + " < 2";
                        radmWork.SendBuf(sss);
                        return;
                    }
                    string srvID = arr1.GetItem(0);
                    int bytes = 0;
                    if (!scutil.DataString.ConvertStrToInt(arr1.GetItem(1), ref bytes, ref buf1))
                    {
                        buf1 = buf1 + "Failed recive ID [" + srvID + "] from FleetMail Server Light, error: Failed convert [" + arr1.GetItem(1) + "] to int";
                        sss = "ERR" + ((char)5).ToString() + " Failed convert " + arr1.GetItem(1) + " to int, erro: " + buf1;
                        radmWork.SendBuf(sss);
                        return;
                    }
                    // A count below 1 stops the send without replying.
                    if (bytes < 1)
                    {
                        return;
                    }
                    // The "OK" acknowledgment must be sent before the transfer. The length from
                    // GetBufLenToRcv then replaces the announced count and sizes the buffer.
                    sss = "OK" + ((char)5).ToString();
                    if (radmWork.SendBuf(sss) != 1)
                    {
                        return;
                    }
                    bytes = radmWork.GetBufLenToRcv();
                    if (bytes <= 0)
                    {
                        buf1 = buf1 + "Failed recive ID [" + srvID + "] from FleetMail Server Light, error: Size to load < 0";
                        sss = "ERR" + ((char)5).ToString() + " Size to load < 0";
                        radmWork.SendBuf(sss);
                        return;
                    }
                    //send file start
                    byte[] bBuff=new byte[(int)bytes];
                    // The progress flag is cleared on both the failure path and the success path.
                    radmWork.showProgr = true;
                    int ret=radmWork.ReceiveBytes(ref bBuff,(int)bytes);
                    if (ret!=1)
                    {
                        radmWork.showProgr = false;
                        return;
                    }
                    radmWork.showProgr = false;
                    //create and write file
                    sss = "OK" + ((char)5).ToString();
                    radmWork.SendBuf(sss);
                    // The peer-supplied name is joined to TempDir. IsInsideFolder rejects names
                    // that resolve outside it, for example "..\x.log".
                    string ffname = msgWork.iniSet.TempDir + "\\" + tmpBprt.attachName;
                    if (!IsInsideFolder(msgWork.iniSet.TempDir, ffname))
                    {
                        Mbox("Failed send file [" + tmpBprt.attachName + "], error: Incorrect file name");
                        return;
                    }
                    // An existing file with the same name is deleted and replaced.
                    if (System.IO.File.Exists(ffname))
                    {
                        System.IO.File.Delete(ffname);
                    }
                    try
                    {
                        System.IO.StreamWriter stw = new System.IO.StreamWriter(ffname, false);
                        // Writing through BaseStream stores the raw received bytes without any
                        // text encoding.
                        stw.BaseStream.Write(bBuff, 0, bytes);
                        stw.Close();
                    }
                    catch (Exception e1)
                    {
                        Mbox("Failed send file [" + tmpBprt.attachName + "], error: " + e1.Message);
                        return;
                    }
                    //calculate size if need and set msgInf.attaches
                    tmpBprt.fName=ffname;
                    // The attachment path points to the TempDir copy, and size is again set only
                    // when it is greater than 0.
                    tmpInt = (int)scutil.FilesWork.GetFileSize(ffname, ref buf1);
                    if (tmpInt > 0)
                    {
                        tmpBprt.size = (int)tmpInt;
                    }
                    //send file end
                }
                msgInf.bprtArr.Add(tmpBprt);
                // Hands the finished message to the owner, who handles the actual sending.
                delegSndNewMsg(msgInf);
		    }  // end of (e.Button == toolbarSend)
        }  //end of Sub toolBar1_ButtonClick

        /// <summary>
        /// Matches ConnView.FindOpenMsg1 so a ConnView can pass a message ID up to this form's
        /// owner.
        /// </summary>
        public void doFindOpenMsg(string ID)
        {
            delegFindOpenMsg(ID);
        }

        /// <summary>
        /// Checks containment by resolving both paths to full form. The folder gets a trailing
        /// backslash so that "C:\Temp" does not match "C:\Temp2\x". For example, folder "C:\Temp"
        /// and path "C:\Temp\..\x.log" resolve to "C:\Temp\" and "C:\x.log", giving false.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            try
            {
                string baseFull = System.IO.Path.GetFullPath(folder + "\\");
                string full = System.IO.Path.GetFullPath(path);
                // The length test rejects the folder itself, and the prefix comparison ignores
                // case.
                return full.Length > baseFull.Length && full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // Any exception while resolving, such as invalid path characters, counts as
                // outside the folder.
                return false;
            }
        }

        /// <summary>
        /// Opens the double-clicked entry using the same steps as the toolbar Open button, but only
        /// while a root is selected.
        /// </summary>
        private void listView_DoubleClick(object sender, System.EventArgs e)
        {
            if (listView.SelectedItems.Count < 1)
            {
                return;
            }
            // With a child node selected the list is empty, so there is nothing to open.
            if (treeView.SelectedNode.Parent != null) //if select a child node
            {
                return;
            }
            int ind = treeView.SelectedNode.Index;
            ArrayList al1 = (ArrayList)listView.SelectedItems[0].Tag;
            string Fname = msgWork.iniSet.LogDir + "\\" + (string)al1[0];
            if (ind == 0)//selected LOG file
            {
                LogView logView = new LogView(); //create new logView form
                if (WorkMode == 0 || WorkMode == 1)
                {
                    logView.Fpath = Fname;
                }
                else if (WorkMode == 2)
                {
                    logView.Fpath = (string)al1[0];
                }
                logView.WorkMode = WorkMode;
                logView.radmWork = radmWork;
                logView.msgWork = msgWork;
                if (WorkMode == 0 || WorkMode == 1)
                {
                    logView.FirstSzLoaded = logView.LoadFile(); //load data and show it
                }
                else if (WorkMode == 2)
                {
                    logView.FirstSzLoaded = logView.LoadFileServLight(); //load data and show it
                }
                logView.Show();
            }
            else if (ind == 1)//selected CON file
            {
                ConnView connView = new ConnView(); //create new conView form
                connView.delegFindOpenMsg1 = new ConnView.FindOpenMsg1(doFindOpenMsg);
                if(WorkMode==0)
                {
                    connView.Fname=Fname;
                }
                else if(WorkMode==2)
                {
                    connView.Fname=(string)al1[0];
                }
                connView.WorkMode=WorkMode;
                connView.radmWork=radmWork;
                connView.Show();
            }
        }

        /// <summary>
        /// Column 0 sorts with comparer mode 0, and column 1 and above use mode 1. Each click
        /// toggles that column's stored order: the first click gives Ascending, the next gives
        /// Descending, then Ascending again. Assigning a new ListViewItemSorter makes the ListView
        /// re-sort at once.
        /// </summary>
        private void listView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
            int cmpMode=0;
            if (e.Column >= 1)
            {
                cmpMode = 1; //Size file field
            }
            if (OrderColumn[e.Column] != SortOrder.Ascending)
            {
                OrderColumn[e.Column] = SortOrder.Ascending;
            }
            else
            {
                OrderColumn[e.Column] = SortOrder.Descending;
            }
            listView.ListViewItemSorter = new Zaldebex.ListViewItemComparer(e.Column, OrderColumn[e.Column], cmpMode);
        }
    }
}
