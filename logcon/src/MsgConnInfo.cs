using mw;

namespace logcon
{
    public class MsgConnInfo
    {
        /// <summary>
        /// Starts empty rather than null; the int fields start at zero.
        /// </summary>
        public string msgID = "";
        public int SzStart;
        public int SzTransfd;
        public int SyncMode;
        public int Fsize;       
    }
}

// "using mw;" above names this namespace; nothing else declares it
namespace mw { }
