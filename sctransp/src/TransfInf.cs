using System.Collections;
using System.IO;

namespace sctransp
{
	/// <summary>
	/// One file of a transfer session, outgoing or incoming. Sizes are in bytes; SyncMode is 0 new,
	/// 1 already held by the peer, 2 resumed, 5 sent, 6 sent and confirmed.
	/// </summary>
	public class TransfInf
	{
		public string Fname = "";
		public string Fpath = "";
		public int Fsize;
		public int FsizeTotal;
		public int BlocksToRcv;
		public int BlocksToSend;
		public int FileLastBlockSize;
		public int FullReceivedToDisk;
		public int RcvdBlocks;
		public int RcvdFiles;
		public int RcvdGoodBlocksToFile;
		public int RcvdToFileSize;
		public int RcvdInSessSize;
		public int RcvdSize;
		public int StartTransfSz;
		public int SentSize;
		public int SyncMode;
		public bool ConfirmSent;
		public FileStream Fstream;
		// One flag per block: 1 = bad, to be repaired.
		public int[] RcvdBadBlocks = new int[0];
	}

	public class TransfInfArray
	{
		ArrayList array = new ArrayList();

		public int GetCount()
		{
			return(array.Count);
		}

		public int Add(TransfInf item)
		{
			return(array.Add(item));
		}

		public TransfInf GetItem(int i)
		{
			return((TransfInf)array[i]);
		}

		public void Clear()
		{
			array.Clear();
		}
	}
}
