// Stands in for the status codes of the game's servers (sign-in, game data, logs).
namespace QuateVia.connection
{
    public enum ZalnenorStatusCode { OK, NoConnection, UnknownError, InvalidRefreshToken }
}
