// Replacement of the TELTALIA app server: an area of the API (sync, account, exchange, shop, blob ...)
// adds its routes here; every class implementing it is registered when the server is made.
namespace TELTALIA.Server
{
    public interface IServerArea
    {
        void Register(ServerRoutes routes);
    }
}
