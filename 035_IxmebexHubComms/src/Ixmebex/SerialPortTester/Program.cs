/*
 * Calls SerialPortFixer.Execute for COM1, then opens COM1, writes "test" and disposes the port.
 */
using System.IO.Ports;

namespace Ixmebex.SerialPortTester {
    class Program {
        static void Main(string[] args) {
            SerialPortFixer.Execute("COM1");
            using(var port = new SerialPort("COM1")) {
                port.Open();
                port.Write("test");
            }
        }
    }
}
