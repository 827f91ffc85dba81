using System;
using System.Windows.Forms;


namespace prconf {
	public partial class AftTask {
		// Picks recipients from the address book into rcpArr and shows them in the To and CC boxes.
		public void AddAddr() {
			// The first time, the typed addresses become recipients, as OK would do. From then on
			// the boxes hold name lines only, as in edit mode.
			if (FirstAddAddr == true) {
				AddAddrFirstFromFields();
				FirstAddAddr = false;
				rtbTo.ReadOnly = true;
				rtbCC.ReadOnly = true;
			}
			msgwnd.FindAddress wnd = new msgwnd.FindAddress();
			wnd.msgWork = msgWork;
			wnd.LoadAddrBook(ref rcpArr);
			// FindAddress changes rcpArr in place, so the boxes are rebuilt whatever the result.
			wnd.ShowDialog(this);
			rtbTo.Clear();
			rtbCC.Clear();
			for (int i = 0; i < rcpArr.GetCount(); i++) {
				Zaldebex.RcpInf rcpInf = rcpArr.GetItem(i);
				if (rcpInf.mode == 0)
					rtbTo.AppendText(String.Format("\"{0}\"  {1}\n", rcpInf.Name, rcpInf.Email));
				else rtbCC.AppendText(String.Format("\"{0}\"  {1}\n", rcpInf.Name, rcpInf.Email));
			}
		}
	}
}
