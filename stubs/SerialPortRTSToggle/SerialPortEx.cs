// Stand-in for SerialPortRTSToggle.SerialPortEx, a serial port library that no registry serves.
// Only the members 012 PriorityCalls calls: a SerialPort whose RTS line is raised while sending
// (RS485 direction control). Here the toggle is RtsEnable set and cleared.
using System.IO.Ports;

namespace SerialPortRTSToggle
{
    public class SerialPortEx : SerialPort
    {
        public void SetRtsControlToggle()
        {
            RtsEnable = true;
        }

        public void ClearRtsControlToggle()
        {
            RtsEnable = false;
        }
    }
}
