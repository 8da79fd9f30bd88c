namespace ComCommunication
{
    /// <summary>
    /// Modbus function codes used by the packets; an exception reply carries the code + 0x80.
    /// </summary>
    public static class FunctionCode
    {
        public const byte READ_COIL_STATUS = 0x01;
        public const byte READ_HOLDING_REGISTERS = 0x03;
        public const byte PRESET_SINGLE_COIL = 0x05;
        public const byte PRESET_SINGLE_REGISTER = 0x06;
        public const byte PRESET_MULTIPLE_REGISTERS = 0x10;
    }
}
