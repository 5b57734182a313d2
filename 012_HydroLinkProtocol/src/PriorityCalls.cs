/*
 * Sends one stored byte message over a serial port while the process runs at high priority, with
 * DTR dropped and RTS toggle set around the write. PrioritySend restores both line states
 * afterwards, even when it fails.
 */
using System;
using System.Threading;
using System.Diagnostics;
using System.IO.Ports;
using System.Timers;
using SerialPortRTSToggle;

namespace HydroLinkProtocol
{
    public class PriorityCalls
    {

        byte[] PriorityMessage;
        int PriorityMessageLength;
        SerialPortEx PrioritySerialDevice;

        public PriorityCalls(byte[] Message,int MessageLength,SerialPortEx SerialDevice)
        {
            PriorityMessage = Message;
            PriorityMessageLength = MessageLength;
            PrioritySerialDevice = SerialDevice;
        }

        public void PrioritySend()
        {
            Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.High;

            try
            {

                PrioritySerialDevice.DtrEnable = false;

                try
                {
                    PrioritySerialDevice.SetRtsControlToggle();
                }
                catch (Exception)
                {


                }

                // The whole array is written, and the stored length only sets the wait below.
                PrioritySerialDevice.Write(PriorityMessage, 0, PriorityMessage.Length);

                // Waits the stored length plus 10 milliseconds before clearing the RTS toggle; a
                // length of 20 gives 30 ms.
                Thread.Sleep(PriorityMessageLength + 10);

                try
                {
                    PrioritySerialDevice.ClearRtsControlToggle();
                }
                catch (Exception)
                {


                }

                PrioritySerialDevice.DtrEnable = true;

            }
            catch
            {
                // Each restore is guarded on its own, so a second failure does not replace the
                // original exception that is rethrown.
                try
                {
                    PrioritySerialDevice.ClearRtsControlToggle();
                }
                catch (Exception)
                {
                }

                try
                {
                    PrioritySerialDevice.DtrEnable = true;
                }
                catch (Exception)
                {
                }

                throw;
            }

        }

    }

}
