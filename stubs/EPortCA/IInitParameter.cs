// Stand-in for the QP client's interface library (com.obvolor.cusdeci.common): only the members QPAuth calls.
using com.obvolor.eportca.interfacedefination;

namespace com.obvolor.cusdeci.common.interfacedefination
{
    public interface IInitParameter
    {
        string ICCardPassWord { get; }
        IEPortCA EPortCAService { get; }
        ISystemService SystemService { get; }
    }

    public interface ISystemService
    {
        string CurrentUser { get; }
        IUtilityHandler GetUtilityHandler();
        IBusinessHandler GetBusinessHandler();
    }

    public interface IUtilityHandler
    {
        ICommunicationManager GetCommunicationManager();
    }

    public interface ICommunicationManager
    {
        void RefeshService();
        string UnGZipBytes(byte[] data, string encoding);
    }

    public interface IBusinessHandler
    {
        ISystemOptionManager GetSystemOptionManager();
    }

    public interface ISystemOptionManager
    {
        string DefaultDataIP { get; }
    }
}
