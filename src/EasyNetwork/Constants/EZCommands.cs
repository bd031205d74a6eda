/*
 * Distinct uint command codes running from 199 through 209, one per name, so code that compares a
 * message's command against them can tell the eleven kinds apart.
 */
namespace EasyNetwork.Constants
{
    public static class EZCommands
    {
        public const uint MESSAGE = 199;
        public const uint GET_CONNECTIONS = 200;
        public const uint GET_DISCONNECTED = 201;
        public const uint GET_CONNECTED = 202;
        public const uint GET_ID = 203;
        public const uint PROPERTY_CHANGE = 204;
        public const uint GET_PROPERTIES = 205;
        public const uint SERVER_PROPERTY_CHANGE = 206;
        public const uint GET_SERVER_PROPERTIES = 207;
        public const uint PROPERTY_CHANGE_FORCED = 208;
        public const uint SERVER_PROPERTY_CHANGE_FORCED = 209;
    }
}
