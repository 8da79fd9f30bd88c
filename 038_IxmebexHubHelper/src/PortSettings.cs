/*
 * Fixed option lists for serial-port settings, held in static object arrays so integer rates and
 * bit counts and Parity or StopBits values are handed out in the same form.
 */
using System.IO.Ports;

namespace Ixmebex.HubHelper
{
   [System.Serializable]
   public class PortSettings
   {
      /// <summary>
      /// Each getter returns the same array instance on every call.
      /// </summary>
      static public object[] Baudrates { get; } = new object[]{ 110,300,1200,2400,4800,9600,19200,38400,57600,115200,230400,460800,921600 };
      static public object[] LodestarBaudRates { get; } = new object[] { 9600, 19200, 38400, 57600, 115200, 230400, 460800, 921600 };
      /// <summary>
      /// Unlike the list above, this one adds 4800 and leaves out 460800.
      /// </summary>
      static public object[] LodestarBaudRatesV3 { get; } = new object[] { 4800, 9600, 19200, 38400, 57600, 115200, 230400, 921600 };
      static public object[] Databits { get; } = new object[] { 5, 6, 7, 8 };
      static public object[] Paritybits { get; } = new object[]{ Parity.Even, Parity.Mark, Parity.None, Parity.Odd, Parity.Space };
      static public object[] Stopbits { get; } = new object[]{ StopBits.One, StopBits.OnePointFive, StopBits.Two };
      static public object[] LodestarDatabits { get; } = new object[]{ 7, 8 };
      static public object[] LodestarParitybits { get; } = new object[]{ Parity.Even, Parity.None, Parity.Odd };
      static public object[] LodestarStopbits { get; } = new object[]{ StopBits.One, StopBits.Two };
   }
}
