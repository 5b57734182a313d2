// Stands in for Owin's IAppBuilder (the Owin package). Middleware here is an
// Action<System.Net.HttpListenerContext> that answers the whole request.
namespace Owin
{
    public interface IAppBuilder
    {
        IAppBuilder Use(object middleware);
    }
}
