namespace msgwnd.Properties
{
	// Resource class of Properties\Resources.resx (placeholder images)
	internal class Resources
	{
		static System.Resources.ResourceManager resMan;

		internal static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resMan == null) resMan = new System.Resources.ResourceManager("msgwnd.Properties.Resources", typeof(Resources).Assembly);
				return resMan;
			}
		}

		static System.Drawing.Bitmap Get(string name)
		{
			return (System.Drawing.Bitmap)ResourceManager.GetObject(name);
		}

		internal static System.Drawing.Bitmap addr_to { get { return Get("addr_to"); } }
		internal static System.Drawing.Bitmap attach { get { return Get("attach"); } }
		internal static System.Drawing.Bitmap copy { get { return Get("copy"); } }
		internal static System.Drawing.Bitmap cut { get { return Get("cut"); } }
		internal static System.Drawing.Bitmap importance_high { get { return Get("importance_high"); } }
		internal static System.Drawing.Bitmap outbox { get { return Get("outbox"); } }
		internal static System.Drawing.Bitmap past { get { return Get("past"); } }
		internal static System.Drawing.Bitmap request_read1 { get { return Get("request_read1"); } }
		internal static System.Drawing.Bitmap save_drafts1 { get { return Get("save_drafts1"); } }
		internal static System.Drawing.Bitmap undo { get { return Get("undo"); } }
	}
}
