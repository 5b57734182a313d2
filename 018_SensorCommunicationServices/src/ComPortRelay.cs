using System.IO.Ports;

namespace SensorCommunication.Services
{
    /// <summary>
    /// Passes raw bytes both ways between two fixed serial ports, both at 9600 baud 8N1 with no
    /// handshaking. Nothing is parsed, framed or checked on the way.
    /// </summary>
    public class ComPortRelay
    {
        SerialPort ControlSystemPort;
        SerialPort SensorPort;

        public ComPortRelay()
        {
            //////============Serial port to control system
            ControlSystemPort = new SerialPort("COM4", 9600, Parity.None, 8, StopBits.One);

            ControlSystemPort.Handshake = Handshake.None;
            // The handler forwards whatever is buffered at the moment it runs, so one message may
            // be written on in several pieces. Byte order is kept; chunk boundaries are not.
            ControlSystemPort.DataReceived +=
                new SerialDataReceivedEventHandler(ControlSystemPort_DataReceived);

            ControlSystemPort.Open();
            // Clearing after Open drops bytes queued before the relay started, so only later
            // traffic is forwarded.
            ControlSystemPort.DiscardInBuffer();
            ControlSystemPort.DiscardOutBuffer();

            //////============Serial port to Sensor

            SensorPort = new SerialPort("COM2", 9600, Parity.None, 8, StopBits.One);

            SensorPort.Handshake = Handshake.None;
            // This is the mirror of the control-system path: bytes from the sensor are written to
            // the control system unchanged.
            SensorPort.DataReceived +=
                new SerialDataReceivedEventHandler(SensorPort_DataReceived);

            SensorPort.Open();
            SensorPort.DiscardInBuffer();
            SensorPort.DiscardOutBuffer();
        }


        /// <summary>
        /// Events/methods for controlSystemPort
        /// </summary>

        void ControlSystemPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            //Obtain number of bytes that has been received
            int dataCount = ControlSystemPort.BytesToRead;
            //Create a new byte array
            byte[] readMessage = new byte[dataCount];
            //Read the message received directly into the readMessage 
            //from position 0 to dataCount number of
            //bytes
            ControlSystemPort.Read(readMessage, 0, dataCount);
            //Send directly to the sensor
          
            SensorPort.Write(readMessage, 0, dataCount);
        }

        /// <summary>
        /// Events/methods for Sensor port
        /// </summary>        

        void SensorPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            //Obtain number of bytes that has been received
            int dataCount = SensorPort.BytesToRead;
            //Create a new byte array
            byte[] readMessage = new byte[dataCount];
            //Read the message received directly into the readMessage 
            //from position 0 to dataCount number of
            //bytes
            SensorPort.Read(readMessage, 0, dataCount);
            //Send directly to the control system

            ControlSystemPort.Write(readMessage, 0, dataCount);
        }

   
    }
}
