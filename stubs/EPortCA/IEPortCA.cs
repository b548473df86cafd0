// Stand-in for the E-Port CA client's interface (com.obvolor.eportca), which cannot be had here.
namespace com.obvolor.eportca
{
    public class Result
    {
        public bool blnSucced;
        public string strInfo;
    }
}

namespace com.obvolor.eportca.interfacedefination
{
    public interface IEPortCA
    {
        void Init();
        com.obvolor.eportca.Result AchieveCALink(string[] command);
        void release();
    }
}
