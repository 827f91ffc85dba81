using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace mailer
{
	public class Program
	{
		[STAThread]
		static void Main()
		{
			if (InitSettings() < 0) return;
			Application.Run(new Mailer());
		}

		/// <summary>
		/// Points the message worker at Mailer.appRootKey; on a first run creates that key with a
		/// default WorkDir (a folder under the user's home) and the values the start reads. Then FirstRunInit.
		/// </summary>
		public static int InitSettings()
		{
			Mailer.msgWork.ProgRootKey = Mailer.appRootKey;
			RegistryKey k = Registry.LocalMachine.OpenSubKey(Mailer.appRootKey);
			if (k == null)
			{
				k = Registry.LocalMachine.CreateSubKey(Mailer.appRootKey);
				k.SetValue("WorkDir", Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/mailer");
				foreach (string s in new string[] { "UnreadFldMsg", "SenderName", "SenderMail" }) k.SetValue(s, "");
				k.SetValue("CompressLevel", 4);
				k.SetValue("Lang", 0);
				foreach (string s in new string[] { "transport\\profiles", "transport\\modems", "MessageFilters", "AftTasks", "Users" }) k.CreateSubKey(s).Close();
			}
			k.Close();
			return Mailer.msgWork.FirstRunInit();
		}
	}
}
