/*
 * Shows a log in a read-only rich text box, lets the user refresh it and filter or search its
 * text. On refresh, WorkMode picks the loader: modes 0 and 1 read the local file at Fpath, and
 * mode 2 fetches it over a session through radmWork and msgWork. Each loader starts at byte offset
 * FirstSzLoaded, appends only what follows it, and returns the new offset, which btnRefresh_Click
 * stores back. Filter replaces the box with matching lines and keeps the full text in SavedLogText
 * for Raw to restore. Backward and forward search share two position fields and reset them when
 * the search string changes.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.IO;
using Zaldebex;
using scutil;

namespace logcon
{
	public class LogView : System.Windows.Forms.Form
	{
		private const int WM_RBUTTONDOWN = 516;
		private const int WM_MOVING = 534;
		private const int EM_SETEVENTMASK = 1093;

		/// <summary>
		/// Path of the log; local modes read it from disk and show its file name as the title,
		/// while mode 2 sends it in the request and shows it whole.
		/// </summary>
		public string Fpath = "";
		/// <summary>
		/// Offset already loaded; loaders read from here and return the offset to store for the
		/// next refresh.
		/// </summary>
		public long FirstSzLoaded = 0;
		public int WorkMode = 0;
		/// <summary>
		/// Empty means no filter is in effect.
		/// </summary>
		private string SavedLogText  = "";
		/// <summary>
		/// Last search string, lowercased when case is ignored, compared on each search to detect a
		/// new string.
		/// </summary>
		private string m_sval_SearchStrTmp ="";
		

		/// <summary>
		/// Start of the last match; backward search scans before it, and 0 means start from the end
		/// of the text.
		/// </summary>
		private int m_val_nCurPos = 0;
		/// <summary>
		/// End of the last match; forward search resumes from here.
		/// </summary>
		private int m_val_nPrevPos = 0;

		/// <summary>
		/// radmWork carries the request, replies and content; msgWork holds the session flag that
		/// LoadFileServLight clears on every exit after entering the session.
		/// </summary>
		public RadmSockFn radmWork = new RadmSockFn();
		public MsgWork msgWork = new MsgWork();

		private System.Windows.Forms.RichTextBox RTBox;
		///<summary>
		/// Required designer variable.
		///</summary>
		private System.ComponentModel.Container components;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TextBox textSrch;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox checkCase;
		private System.Windows.Forms.Button filter;
		private System.Windows.Forms.Button raw;
		private System.Windows.Forms.Button srch_up;
		private System.Windows.Forms.Button srch_down;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.Button btnRefresh;
		private Label lblTextSearch;
		
		public LogView()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Warning box used both for load errors and for the search-boundary notices.
		/// </summary>
		public void Mbox(string buf)
		{
			MessageBox.Show(buf,"FleetMail",MessageBoxButtons.OK, MessageBoxIcon.Warning); 
		}

		//////////////////////////////////////////////////////// 
		// Ф-ция загружает содержимое лог-файла Radm FleetMail Server Light 
		// начиная с позиции FirstSzLoaded
		// и возвращает размер загруженных данных
		// ВНИМАНИЕ - предполагается что по ходу загрузки запрещен прием сообщений
		// т.е. предварительно должен быть дан запрет по вход. каналу 
		///////////////////////////////////////////////////
		public long LoadFileServLight()
		{
		int lenf = 0;
		string spath=string.Format("027\u0005{0}\u0001{1}",Fpath,FirstSzLoaded);
		
		string sbuf="";
		string sf="";
		int len=0;
		string ebuf="";
		
			// Without a session nothing is sent and the offset stays as it is.
			if(msgWork.EnterRadmSess() == false)
			{
				return(FirstSzLoaded);
			}

// посылаем запрос

			int ret_stat = (radmWork.ProcessCmd(spath,ref sbuf));
			// Every failure below clears the session flag and returns FirstSzLoaded unchanged, so
			// nothing is appended and the next refresh asks for the same offset.
			if( ret_stat < 0)
			{
				ebuf=string.Format("Failed get correct reply from FleetMail Server Light, error: {0}",radmWork.retErr);
				Mbox(ebuf);
				msgWork.IsRunSrvRadmSess = false;
				return(FirstSzLoaded);
			}

			// Status 0 or 2 ends the exchange quietly with nothing loaded.
			if(ret_stat == 0 || ret_stat == 2)
			{
				msgWork.IsRunSrvRadmSess = false;
				return(FirstSzLoaded);
			}

	//  второй элемент ответа содержит достоверный размер файла
			SplitArrayList ssp= new SplitArrayList(sbuf,"\u0001");
			lenf=ssp.GetCount();
			if(lenf < 2 )
			{
				ebuf += string.Format("Failed recive from FleetMail Server Light, error: Incorrect reply, elements [{0}] < 2",lenf);
				sf=string.Format("ERR\u0005 Incorrect reply, elements {0} < 2",lenf);
				radmWork.SendBuf(sf);
				msgWork.IsRunSrvRadmSess = false;
				return(FirstSzLoaded);
			}

			string GetMsg1 = ssp.GetItem(0);
			
			int nval=0; 
			if(DataString.ConvertStrToInt(ssp.GetItem(1), ref nval, ref ebuf) != true)
			{
				ebuf += string.Format("Failed recive ID [{0}] from FleetMail Server Light, error: Failed convert [{1}] to int",GetMsg1,ssp.GetItem(1));
				sf=string.Format("ERR\u0005 Failed convert {0} to int, erro: {1}",ssp.GetItem(1),ebuf);
				radmWork.SendBuf(sf);
				msgWork.IsRunSrvRadmSess = false;
				return(FirstSzLoaded);
			}
// Если логфайл серверной части пуст, то ничего загружать не нужно
			if(nval < 1)
			{
				msgWork.IsRunSrvRadmSess = false;
				return(FirstSzLoaded);
			}
			
// Сообщение об успехе
			sf = "OK\u0005";
			// Acknowledging the size is what lets the exchange go on to the length and the
			// content.
			if(radmWork.SendBuf(sf) != 1)
			{
				msgWork.IsRunSrvRadmSess = false;
				return(FirstSzLoaded);
			}

			len = radmWork.GetBufLenToRcv();
			if( len <= 0)
			{
				ebuf += string.Format("Failed recive ID [{0}] from FleetMail Server Light, error: Size to load < 0",GetMsg1);
				sf="ERR\u0005 Size to load < 0";
				radmWork.SendBuf(sf);
				msgWork.IsRunSrvRadmSess = false;
				return(FirstSzLoaded);
			}
		
// получим содержимое файла					
			byte[] buf = new byte[len];
//	включаем режим прогресс-бара
			radmWork.showProgr = true;
			// The progress flag is on only for this receive and is cleared on both outcomes.
			int get_stat = (radmWork.ReceiveBytes(ref buf,len));
			if(get_stat != 1)
			{
				radmWork.showProgr = false;
				msgWork.IsRunSrvRadmSess = false;
				return(FirstSzLoaded);
			}
			
// выключим режим прогресс-бара
			radmWork.showProgr = false;
		
		sf="OK\u0005";
		radmWork.SendBuf(sf);
		
		msgWork.IsRunSrvRadmSess = false;

// Получили ответ. Выделим из него содержимое лог-файла

// заменим нулевые байты на 20
		for (int i = 0; i < buf.Length ; i++)
		{
			if(buf[i] == 0)
			{
				buf[i] = 20;
			}
		}

		string stmp = System.Text.Encoding.UTF8.GetString(buf,0,len);
		RTBox.AppendText(stmp);
		// Offset grows by the bytes received, e.g. 1000 + 250 = 1250.
		long retlen  = FirstSzLoaded + len;
		return(retlen);
		}

				
// Ф-ция загружает содержимое лог-файла Radm FleetMail Server или Client 
// начиная с позиции FirstSzLoaded
// и возвращает размер загруженных данных
		public long LoadFile()
		{
			// Returning 0 sets FirstSzLoaded back to 0, so a later load starts from the file's
			// beginning.
			if(!File.Exists(Fpath))
			{
				Mbox("Failed to find log file="+Fpath);

				return(0);
			}
			long fSize = 0;

// Получим длину файла в байтах		
			FileInfo fileInfo = new FileInfo(Fpath);
			fSize = fileInfo.Length;
				
			if( fSize <= 0)
			{
				return(0);
			}

			// No growth, or a file shorter than the offset, leaves the offset as it is and appends
			// nothing.
			if(FirstSzLoaded >= fSize)
			{
				return(FirstSzLoaded);
			}
	
			StreamReader c = File.OpenText(Fpath);
			
// Сдвиг к уже обработанной части файла	
    		if(FirstSzLoaded > 0)
    		{
				// Seeks the byte offset; fSize becomes the unread byte count, e.g. 5000 − 3000 =
				// 2000.
				c.BaseStream.Seek(FirstSzLoaded,SeekOrigin.Begin);
				fSize -= FirstSzLoaded;
			}
			
			// The buffer holds one char per unread byte; the loop reads until it is full or Read
			// returns 0, and multi-byte text decodes to fewer chars, so only nread chars are used.
			char[] buf = new char[fSize];
			int nread = 0;
			int nchunk = 0;
			while(nread < buf.Length && (nchunk = c.Read(buf,nread,buf.Length-nread)) > 0)
			{
				nread += nchunk;
			}
			c.Close();
			
			
// каждый символ 00 заменяем пробелом
			for (int i = 0; i < buf.Length ; i++)
			{
				if(buf[i] == 0)
				{
					buf[i] = ' ';
				}
			}
			string stmp = new string(buf,0,nread);

			RTBox.AppendText(stmp);
			// Returns the byte length seen at the size check, e.g. 3000 + 2000 = 5000, whatever
			// the char count.
			return(FirstSzLoaded + fSize);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Configuration.AppSettingsReader resources = new System.Configuration.AppSettingsReader();
			System.Resources.ResourceManager resources2 = new System.Resources.ResourceManager(typeof(LogView));
			this.RTBox = new System.Windows.Forms.RichTextBox();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.panel1 = new System.Windows.Forms.Panel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnRefresh = new System.Windows.Forms.Button();
			this.srch_down = new System.Windows.Forms.Button();
			this.srch_up = new System.Windows.Forms.Button();
			this.raw = new System.Windows.Forms.Button();
			this.filter = new System.Windows.Forms.Button();
			this.checkCase = new System.Windows.Forms.CheckBox();
			this.lblTextSearch = new System.Windows.Forms.Label();
			this.textSrch = new System.Windows.Forms.TextBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// RTBox
			// 
			this.RTBox.ContextMenu = this.contextMenu1;
			this.RTBox.DetectUrls = false;
			this.RTBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.RTBox.HideSelection = false;
			this.RTBox.Location = new System.Drawing.Point(0, 0);
			this.RTBox.Name = "RTBox";
			this.RTBox.ReadOnly = true;
			this.RTBox.ShowSelectionMargin = true;
			this.RTBox.Size = new System.Drawing.Size(816, 533);
			this.RTBox.TabIndex = 0;
			this.RTBox.Text = "";
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItem1,
																						 this.menuItem2});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.Text = "Copy search";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.Text = "Copy clipboard";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.groupBox1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 533);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(816, 120);
			this.panel1.TabIndex = 2;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.btnRefresh);
			this.groupBox1.Controls.Add(this.srch_down);
			this.groupBox1.Controls.Add(this.srch_up);
			this.groupBox1.Controls.Add(this.raw);
			this.groupBox1.Controls.Add(this.filter);
			this.groupBox1.Controls.Add(this.checkCase);
			this.groupBox1.Controls.Add(this.lblTextSearch);
			this.groupBox1.Controls.Add(this.textSrch);
			this.groupBox1.Location = new System.Drawing.Point(24, 16);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(704, 100);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = ((string)(resources.GetValue("groupBoxLogSearching.Text", typeof(string))));
			// 
			// btnRefresh
			// 
			this.btnRefresh.Location = new System.Drawing.Point(232, 24);
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Size = new System.Drawing.Size(88, 24);
			this.btnRefresh.TabIndex = 7;
			this.btnRefresh.Text = ((string)(resources.GetValue("btnRefresh.Text", typeof(string))));
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			// 
			// srch_down
			// 
			this.srch_down.Image = ((System.Drawing.Image)(resources2.GetObject("srch_down.Image")));
			this.srch_down.Location = new System.Drawing.Point(520, 64);
			this.srch_down.Name = "srch_down";
			this.srch_down.Size = new System.Drawing.Size(48, 32);
			this.srch_down.TabIndex = 6;
			this.srch_down.Click += new System.EventHandler(this.srch_down_Click);
			// 
			// srch_up
			// 
			this.srch_up.Image = ((System.Drawing.Image)(resources2.GetObject("srch_up.Image")));
			this.srch_up.Location = new System.Drawing.Point(520, 24);
			this.srch_up.Name = "srch_up";
			this.srch_up.Size = new System.Drawing.Size(48, 32);
			this.srch_up.TabIndex = 5;
			this.srch_up.Click += new System.EventHandler(this.srch_up_Click);
			// 
			// raw
			// 
			this.raw.Location = new System.Drawing.Point(416, 24);
			this.raw.Name = "raw";
			this.raw.Size = new System.Drawing.Size(88, 24);
			this.raw.TabIndex = 4;
			this.raw.Text = ((string)(resources.GetValue("btnNoFilter.Text", typeof(string))));
			this.raw.Click += new System.EventHandler(this.raw_Click);
			// 
			// filter
			// 
			this.filter.Location = new System.Drawing.Point(324, 24);
			this.filter.Name = "filter";
			this.filter.Size = new System.Drawing.Size(88, 24);
			this.filter.TabIndex = 3;
			this.filter.Text = ((string)(resources.GetValue("btnFilter.Text", typeof(string))));
			this.filter.Click += new System.EventHandler(this.filter_Click);
			// 
			// checkCase
			// 
			this.checkCase.Location = new System.Drawing.Point(8, 24);
			this.checkCase.Name = "checkCase";
			this.checkCase.Size = new System.Drawing.Size(200, 16);
			this.checkCase.TabIndex = 2;
			this.checkCase.Text = ((string)(resources.GetValue("checkCase.Text", typeof(string))));
			// 
			// lblTextSearch
			// 
			this.lblTextSearch.Location = new System.Drawing.Point(8, 48);
			this.lblTextSearch.Name = "lblTextSearch";
			this.lblTextSearch.Size = new System.Drawing.Size(216, 16);
			this.lblTextSearch.TabIndex = 1;
			this.lblTextSearch.Text = ((string)(resources.GetValue("lblTextSearch.Text", typeof(string))));
			// 
			// textSrch
			// 
			this.textSrch.Location = new System.Drawing.Point(8, 64);
			this.textSrch.Name = "textSrch";
			this.textSrch.Size = new System.Drawing.Size(496, 21);
			this.textSrch.TabIndex = 0;
			this.textSrch.Text = "";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.RTBox);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(816, 533);
			this.panel2.TabIndex = 3;
			// 
			// LogView
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(816, 653);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources2.GetObject("$this.Icon")));
			this.Name = "LogView";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Load += new System.EventHandler(this.LogView_Load);
			this.panel1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		private void filter_Click(object sender, System.EventArgs e)
		{
		string sval_SearchStr ="";
		string sval_SearchIn ="";
		int num_lines=0;
		long ncurind=0;
		
		// With an empty search box the view is left unchanged.
		if(textSrch.Text.Length <= 0)
		{
			return;
		}
		
		sval_SearchStr = textSrch.Text;
		// Raw restores this copy; it is taken only when no copy is held, so a repeated filter
		// keeps the full text.
		if(SavedLogText.Length == 0)
		{
			SavedLogText  = RTBox.Text;
		}
		if(!checkCase.Checked)
		{
			// Case is ignored by lowercasing both pattern and each line under the en-US culture.
			sval_SearchStr = sval_SearchStr.ToLower(new System.Globalization.CultureInfo("en-US",false));
		}

//	обнулим начальные установки
		m_val_nCurPos = 0;
		m_val_nPrevPos = 0;

		
		num_lines = RTBox.Lines.Length;
		// The lines are taken before Clear, which empties RTBox.Lines.
		string[] lines = RTBox.Lines;
		RTBox.Clear();
		for(ncurind=0; ncurind<num_lines; ncurind++)
		{
		
			if(!checkCase.Checked)
			{
				sval_SearchIn = lines[ncurind].ToLower(new System.Globalization.CultureInfo("en-US",false));
			}
			else
			{
				sval_SearchIn = lines[ncurind];
			}
		
			// Substring match on the compared form, but the original line is appended with a CRLF.
			if(sval_SearchIn.IndexOf(sval_SearchStr,0) != -1)
			{
				sval_SearchIn = lines[ncurind];
				sval_SearchIn += "\r\n";
				RTBox.AppendText(sval_SearchIn);
			}
		}
		
	}

		private void raw_Click(object sender, System.EventArgs e)
		{
		
			// Restores only when a filter copy exists; clearing it lets the next filter take a
			// fresh copy.
			if(this.SavedLogText.Length > 0)
			{
				RTBox.Clear();
				RTBox.Text = SavedLogText;
				SavedLogText = "";
			}
		}

		private void srch_up_Click(object sender, System.EventArgs e)
		{
		string sval_SearchStr ="";
		string sval_SearchIn ="";
		int retInd=0;
		int ret_cp1=0;
		int idlen = 0;
		int tmplen=0;
		int opp=0;
		int ng=0;
		
		if(textSrch.Text.Length <= 0)
		{
			return;
		}
		
		sval_SearchStr = textSrch.Text;
		sval_SearchIn =RTBox.Text;
		if(!checkCase.Checked)
		{
			sval_SearchStr = sval_SearchStr.ToLower(new System.Globalization.CultureInfo("en-US",false));
			sval_SearchIn = sval_SearchIn.ToLower(new System.Globalization.CultureInfo("en-US",false));
		}
		
// если набрали новую строку, то обнулим начальные установки
		if(m_sval_SearchStrTmp.Length > 0)
		{
			if(m_sval_SearchStrTmp != sval_SearchStr)
			{
				m_val_nCurPos = 0;
				m_val_nPrevPos = 0;
			}
		}


// Для поиска с конца
		idlen = sval_SearchStr.Length;
		
		tmplen=idlen;
				
		// Zero starts the scan at the end; a match at index 0 also leaves it 0, so the next
		// backward search wraps to the end.
		if(m_val_nCurPos == 0)
		{
			m_val_nCurPos = RTBox.Text.Length;
		}

		opp= m_val_nCurPos;
			
	// Walks backwards from just before m_val_nCurPos, matching the pattern from its last
	// character. ng counts matched characters; on a mismatch after a partial match, opp moves back
	// so the scan resumes one character before the previous candidate end. When ng reaches idlen, opp is the first
	// character of the match. For text "abcab", pattern "ab" and start 5, 'b' matches at 4 and 'a'
	// at 3, so 3 is selected; the next call starts from index 2.
	while(ng != idlen && (opp = opp-1) >= 0)
    {
	    if(sval_SearchIn[opp] != sval_SearchStr[tmplen-1])
	    {
	       	if(ng > 0)
	       	{
	       		opp += ng;
	        }
	    	ng=0;
			tmplen  = idlen;  /* Start string search in string */
		}
        else
        {
        	ng++;
         	tmplen--;  /* Next character comparation */
        }
	}
	
	ret_cp1= opp;
	
	// The scan ran out before index 0 without a full match; resetting makes the next backward
	// search start from the end.
	if(ng != idlen )
	{
		m_val_nCurPos =0;
		m_val_nPrevPos = 0;
		Mbox("The backward search has reached the start of the file");
	}
	else
	{
	    ret_cp1 = opp; 
		retInd= ret_cp1;
	
		// Saving start and end lets a backward search continue before this match and a forward
		// search after it.
		RTBox.Select(retInd,idlen);
		m_val_nCurPos  =retInd;
		m_val_nPrevPos = retInd + idlen;
		
	}
// Сохраним текущее состояние строки поиска для сбрасывания значения m_nCurPos
	m_sval_SearchStrTmp = sval_SearchStr;

	}

		private void srch_down_Click(object sender, System.EventArgs e)
		{
		string sval_SearchStr ="";
		string sval_SearchIn ="";
		int nSrch=0;
				
		if(textSrch.Text.Length <= 0)
		{
			return;
		}
		
		sval_SearchStr = textSrch.Text;
		sval_SearchIn =RTBox.Text;
		if(!checkCase.Checked)
		{
			sval_SearchStr = sval_SearchStr.ToLower(new System.Globalization.CultureInfo("en-US",false));
			sval_SearchIn = sval_SearchIn.ToLower(new System.Globalization.CultureInfo("en-US",false));
		}

// если набрали новую строку, то обнулим начальные установки
		if(m_sval_SearchStrTmp.Length > 0)
		{
			if(m_sval_SearchStrTmp != sval_SearchStr)
			{
				m_val_nCurPos = 0;
				m_val_nPrevPos = 0;
			}
		}

	// Searches from the end of the last match; for "abcab" and "ab" it finds 0, then 3, then -1.
	m_val_nCurPos = sval_SearchIn.IndexOf(sval_SearchStr, m_val_nPrevPos);

		// No further match: positions reset so the next forward search starts at the beginning.
		if(m_val_nCurPos == -1 )
		{
			m_val_nCurPos = 0;
			m_val_nPrevPos = 0;
			Mbox("The forward search has reached the end of the file");
		}
		else
		{	
			nSrch = m_val_nCurPos;
			
// Сохраним конец последней найденной строки 
			m_val_nPrevPos =  nSrch+ sval_SearchStr.Length;
		
			RTBox.Select(nSrch,sval_SearchStr.Length);

		}
// Сохраним текущее состояние строки поиска для сбрасывания значения m_nCurPos
	m_sval_SearchStrTmp = sval_SearchStr;

	}

		/// <summary>
		/// Copies the selected log text into the search box.
		/// </summary>
		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			textSrch.Text = RTBox.SelectedText;
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			RTBox.Copy();
		}

		/// <summary>
		/// Modes other than 0, 1 and 2 do nothing on refresh.
		/// </summary>
		private void btnRefresh_Click(object sender, System.EventArgs e)
		{
			if(this.WorkMode == 0 || this.WorkMode == 1)
			{			
				this.FirstSzLoaded = LoadFile();
				return;
			}
			else
			{
				if(this.WorkMode == 2)
				{
					 this.FirstSzLoaded = LoadFileServLight();
				     return;
			    }
		    }
		}

		private void LogView_Load(object sender, System.EventArgs e)
		{
			if(WorkMode  == 0 || WorkMode == 1)
			{
				string wtxt = DataString.GetFnameFromPath(Fpath);
				this.Text = wtxt;
				
			}
			else
			{
				if(WorkMode == 2)
				{
					this.Text = Fpath;
				}
			}
		}
	}
}
