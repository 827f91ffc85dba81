/*
 * Plain holder of message filter settings, each a public mutable field with a default.
 */
using System;

namespace mailer
	{
	public class  FilterMsgParam
		{
		public  bool chkSender = false;
		public  bool chkRcp = false;
		public  string addr = "";
		public  string subj ="";
		public  int selDate =0;
		/// <summary>
		/// dt1 and dt2 each take the current time when the object is created.
		/// </summary>
		public System.DateTime dt1 = System.DateTime.Now;
		public System.DateTime dt2 = System.DateTime.Now;
		public bool attach = false;
		}


	}//ns
