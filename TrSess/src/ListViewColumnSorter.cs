using System.Windows.Forms;

namespace TrSess
{
	public class ListViewColumnSorter
	{
		// Puts image imgIndex of images on the header of the column.
		public static void setColumnImg(ListView lv, int imgIndex, int column, ImageList images)
		{
			if (images != null && imgIndex < images.Images.Count && column < lv.Columns.Count)
				lv.Columns[column].ImageIndex = imgIndex;
		}
	}
}
