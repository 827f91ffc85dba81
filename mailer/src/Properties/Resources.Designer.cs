namespace mailer.Properties
{
	// Resource class of Properties\Resources.resx (placeholder images)
	internal class Resources
	{
		static System.Resources.ResourceManager resMan;

		internal static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resMan == null) resMan = new System.Resources.ResourceManager("mailer.Properties.Resources", typeof(Resources).Assembly);
				return resMan;
			}
		}

		static System.Drawing.Bitmap Get(string name)
		{
			return (System.Drawing.Bitmap)ResourceManager.GetObject(name);
		}

		internal static System.Drawing.Bitmap _1347610581_Russian_Federation { get { return Get("_1347610581_Russian_Federation"); } }
		internal static System.Drawing.Bitmap _1347610681_Help { get { return Get("_1347610681_Help"); } }
		internal static System.Drawing.Bitmap _1348639545_filter_data { get { return Get("_1348639545_filter_data"); } }
		internal static System.Drawing.Bitmap account_emails1 { get { return Get("account_emails1"); } }
		internal static System.Drawing.Bitmap adrbok { get { return Get("adrbok"); } }
		internal static System.Drawing.Bitmap config { get { return Get("config"); } }
		internal static System.Drawing.Bitmap copy_to { get { return Get("copy_to"); } }
		internal static System.Drawing.Bitmap delete { get { return Get("delete"); } }
		internal static System.Drawing.Bitmap deliver { get { return Get("deliver"); } }
		internal static System.Drawing.Bitmap emailaccess { get { return Get("emailaccess"); } }
		internal static System.Drawing.Bitmap events { get { return Get("events"); } }
		internal static System.Drawing.Bitmap events_new { get { return Get("events_new"); } }
		internal static System.Drawing.Bitmap folder_create { get { return Get("folder_create"); } }
		internal static System.Drawing.Bitmap folder_move { get { return Get("folder_move"); } }
		internal static System.Drawing.Bitmap folder_rename { get { return Get("folder_rename"); } }
		internal static System.Drawing.Bitmap forward { get { return Get("forward"); } }
		internal static System.Drawing.Bitmap move_to { get { return Get("move_to"); } }
		internal static System.Drawing.Bitmap newmsg { get { return Get("newmsg"); } }
		internal static System.Drawing.Bitmap open { get { return Get("open"); } }
		internal static System.Drawing.Bitmap preview { get { return Get("preview"); } }
		internal static System.Drawing.Bitmap print1 { get { return Get("print1"); } }
		internal static System.Drawing.Bitmap properties { get { return Get("properties"); } }
		internal static System.Drawing.Bitmap reply1 { get { return Get("reply1"); } }
		internal static System.Drawing.Bitmap replyall { get { return Get("replyall"); } }
	}
}
