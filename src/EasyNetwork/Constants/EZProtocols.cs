/*
 * A two-value enum for server or client role, and six distinct uint delivery-mode codes numbered 0
 * through 5.
 */
namespace EasyNetwork.Constants
{
    public enum EZNetworkProtocol
    {
        Server = 0,
        Client = 1
    }

    public static class EZProtocols
    {
        public const uint BROADCAST_ALL_EXCEPT_SELF = 0;
        public const uint BROADCAST_ALL = 1;
        public const uint POST = 2;
        public const uint GET = 3;
        public const uint SEND_TO_SELF = 4;
        public const uint SPECIFIED_USERS = 5;
    }
}
