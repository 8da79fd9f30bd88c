/*
 * Lists protocol kinds; COUNT, placed last, equals the number of entries before it.
 */
namespace ComCommunication
{
    public enum ProtocolType
    {
        MODBUS_ASCII,
        MODBUS_RTU,
        GENERIC_ASCII,
        OTHER,
        COUNT,
    }
}
