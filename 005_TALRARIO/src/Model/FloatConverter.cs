using System;

namespace TALRARIO.Model
{
    /// <summary>
    /// A detector value sent as an IEEE-754 single in two 16-bit Modbus registers.
    /// </summary>
    public static class FloatConverter
    {
        public static double GetIEEEDouble(ushort highWord, ushort lowWord)
        {
            byte[] bytes = BitConverter.GetBytes(((uint)highWord << 16) | lowWord);
            return BitConverter.ToSingle(bytes, 0);
        }
    }
}
