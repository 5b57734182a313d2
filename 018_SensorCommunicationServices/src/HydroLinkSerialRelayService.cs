using System;
using System.IO.Ports;
using HydroLinkProtocol;

namespace SensorCommunication.Services
{
    /// <summary>
    /// Decodes frames arriving from a serial control system. Each frame whose checksum matches is
    /// sent as raw bytes to the sensor network through HydroLink, and the reply is written back to
    /// the control system.
    /// </summary>
    public class HydroLinkSerialRelayService
    {
        public HydroLink HydrolinkComms { get; set; }

        /// <summary>
        /// Raw bytes of the frame being received, starting at its STX. It is 1024 long between
        /// frames and is shrunk to the frame length only while that frame is sent.
        /// </summary>
        byte[] incomingMessage = new byte[1024];
        /// <summary>
        /// Next write index into incomingMessage. Once CHECKSUM_LO completes it equals the frame
        /// length.
        /// </summary>
        int messagePosition;

        // system characters
        const int FF = 0xff;
        const int STX = 2;
        const int ETX = 3;
        const int DLE = 0x10;

        State RxState;
        HydroLinkMessage ReceiveMessage;

        /// <summary>
        /// This is the wait passed to SendMessage; its unit is whatever HydroLink expects.
        /// </summary>
        int Timeout = 500;

        SerialPort ControlSystemPort;

        public HydroLinkSerialRelayService(string ControlSystemPortAddress, string SensorNetworkPortAddress)
        {

            StartRelay(ControlSystemPortAddress, SensorNetworkPortAddress);
        }

        public void StartRelay(string ControlSystemPortAddress, string SensorNetworkPortAddress)
        {
            // A repeat call closes the previous sensor channel before a new one replaces it.
            if (HydrolinkComms != null && HydrolinkComms.ChannelOpen)
                HydrolinkComms.CloseChannel();

            // Decoding starts in IDLE, so any bytes before the next STX are ignored.
            RxState = State.IDLE;

            ControlSystemPort = new SerialPort(ControlSystemPortAddress, 9600, Parity.None, 8, StopBits.One);

            ControlSystemPort.Handshake = Handshake.None;
            ControlSystemPort.DataReceived +=
                new SerialDataReceivedEventHandler(ControlSystemPort_DataReceived);

            ControlSystemPort.Open();
            // Clearing after Open drops stale bytes so the decoder starts at a frame boundary.
            ControlSystemPort.DiscardInBuffer();
            ControlSystemPort.DiscardOutBuffer();

            HydrolinkComms = new HydroLink(

                    new HydroLink.CommObject
                    {
                        Address = SensorNetworkPortAddress,
                        InterfaceType = HydroLink.IfaceType.SERIAL,
                        BaudRate = HydroLink.BaudRate.BAUD_9600

                    }
                );

            HydrolinkComms.OpenChannel();
        }

        /// <summary>
        /// SerialPort refuses a PortName change while open, so the port is closed first and
        /// reopened with buffers cleared.
        /// </summary>
        public void ChangeControlSystemSerialPort(string newPortAddress)
        {
            ControlSystemPort.Close();
            ControlSystemPort.PortName = newPortAddress;
            ControlSystemPort.Open();
            ControlSystemPort.DiscardInBuffer();
            ControlSystemPort.DiscardOutBuffer();
        }

        public void ChangeSensorSerialPort(string newPortAddress)
        {
            // The old channel is closed first so the serial device is free if the new address is
            // the same one.
            HydrolinkComms.CloseChannel();

            HydrolinkComms = new HydroLink(

                   new HydroLink.CommObject
                   {
                       Address = newPortAddress,
                       InterfaceType = HydroLink.IfaceType.SERIAL,
                       BaudRate = HydroLink.BaudRate.BAUD_9600

                   }
               );

            HydrolinkComms.OpenChannel();
        }

        public void StopRelay()
        {
            ControlSystemPort.Close();
            HydrolinkComms.CloseChannel();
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
            //Decode the message before it is passed on to the sensor

            DecodeMessage(readMessage);
           
        }

        /// <summary>
        /// Forwards the raw bytes in incomingMessage rather than the decoded fields, so the sensor
        /// gets the frame exactly as the control system sent it.
        /// </summary>
        public void ProcessMessage(HydroLinkMessage message)
        {
            // For example, a 12-byte frame leaves messagePosition at 12 and the array shrinks to
            // 12, so no trailing bytes are sent.
            Array.Resize(ref incomingMessage, messagePosition); //Resize the array for storing the messge to only the required number of bytes
      
            byte[] ReceivedMessage = new byte[1];

            // This runs on the DataReceived thread. Further control-system bytes are not decoded
            // until a reply arrives or the wait ends.
            HydrolinkComms.SendMessage(incomingMessage, out ReceivedMessage, (uint)Timeout);

            ControlSystemPort.Write(ReceivedMessage, 0, ReceivedMessage.Length);

            // A fresh 1024 buffer restores full capacity after the resize above.
            incomingMessage = new byte[1024];
            messagePosition = 0;
        }

        public void DecodeMessage(byte[] message)
        {
            foreach (byte currentByte in message)
            {
                // After 1024 bytes with no complete frame, the partial frame is discarded so the
                // index never runs past the array.
                if (messagePosition >= incomingMessage.Length)
                {
                    //Buffer is full without a complete frame, discard and start over
                    messagePosition = 0;
                    RxState = State.IDLE;
                    ReceiveMessage = new HydroLinkMessage();
                }

                incomingMessage[messagePosition] = currentByte;
                messagePosition+=1;

                switch (RxState)
                {
                    //IF idle and byte is Start packet then look for address
                    //IF idle and byte is not start of packet then ignore packet
                    case State.IDLE:
                        if (currentByte == STX) //Start of Packet
                        {
                            // The frame is handed on from its STX: earlier bytes (idle or a rejected frame) are dropped
                            incomingMessage[0] = currentByte;
                            messagePosition = 1;
                            RxState = State.ADDRESS;
                            // STX is not part of the checksum; the XOR starts from the address
                            // byte.
                            ReceiveMessage.CalcChecksum = 0;
                            ReceiveMessage.Parameters = string.Empty;
                            ReceiveMessage.ParameterCharCount = 0;
                        }
                        else if (currentByte == 249 || currentByte == 250 || currentByte == 251 || currentByte == 253 || currentByte == 30)
                        {
                            //These values are ignored
                        }
                        break;
                    case State.ADDRESS:
                        // Accepts 64..80 or 96..112, giving an Address of 0..16 or 32..48. For
                        // example, 'A' (65) gives 1 and 'a' (97) gives 33.
                        if ((currentByte >= 64 && currentByte <= 80) ||(currentByte >= 96 && currentByte <= 112))
                        {
                            ReceiveMessage.Address = currentByte - 64;	// zero base
                            // The checksum is the XOR of every byte after STX up to the final ETX.
                            // Escape DLEs are included; ETX and the two checksum bytes are not.
                            ReceiveMessage.CalcChecksum ^= currentByte;
                            RxState = State.NUMBER_HI;
                        }
                        else
                        {
                            RxState = State.IDLE;
                            ReceiveMessage = new HydroLinkMessage();
                        }
                        break;
                    case State.NUMBER_HI:
                        // Each nibble byte must lie in 64..79 and maps to 0..15.
                        if (currentByte >= 64 && currentByte <= 79)
                        {
                            ReceiveMessage.Number = currentByte - 64;		// Zero base
                            ReceiveMessage.CalcChecksum ^= currentByte;
                            RxState = State.NUMBER_LO;
                        }
                        else
                        {
                            RxState = State.IDLE;
                            ReceiveMessage = new HydroLinkMessage();
                        }
                        break;
                    case State.NUMBER_LO:
                        if (currentByte >= 64 && currentByte <= 79)
                        {
                            // For example, 0x41 then 0x42 give 1 and 2, so Number = 0x12 = 18. The
                            // range is 0..255.
                            ReceiveMessage.Number = (currentByte - 64) + (ReceiveMessage.Number << 4);
                            ReceiveMessage.CalcChecksum ^= currentByte;
                            RxState = State.TYPE;
                        }
                        else
                        {
                            RxState = State.IDLE;
                            ReceiveMessage = new HydroLinkMessage();
                        }
                        break;
                    case State.TYPE:
                        // Any byte is accepted as the type; only 'P' changes how COMMAND reads the
                        // next bytes.
                        ReceiveMessage.Type = (char)currentByte;		// Status A,B or D  modify to include new types of parameter update messages
                        ReceiveMessage.CalcChecksum ^= currentByte;
                        ReceiveMessage.Command = 0;     // Reset Command code becaused it follows type
                        RxState = State.COMMAND;
                        break;
                    case State.COMMAND:
                        //If its a parameter type of message continue to read out the parameters until ETX or Invalid Dalvevio ASCII char Note spaces can be part of data for PR messages
                        if (ReceiveMessage.Type == 'P')		// Parameter type
                        {
                            // Byte stuffing?
                            if (currentByte == DLE)
                            {
                                // End of message or stuffed DLE
                                if (ReceiveMessage.Command == DLE)
                                {
                                    // A second DLE in a row ends the command phase. The first is
                                    // held in Command, and both are checksummed.
                                    RxState = State.UNSTUFFED;
                                }
                                else
                                {
                                    ReceiveMessage.Command = DLE;
                                }
                                ReceiveMessage.CalcChecksum ^= currentByte;
                            }
                            else
                            {
                                // In a 'P' frame a single non-DLE byte is the command, and
                                // everything after it is data.
                                ReceiveMessage.Command = currentByte;
                                ReceiveMessage.CalcChecksum ^= currentByte;
                                RxState = State.UNSTUFFED;
                            }

                        }
                        //If not in a parameter mode then go into a command mode and read out the command/parameter code which is numeric
                        else
                        {
                            // In other frames the code is decimal digits. ETX ends the frame, and
                            // a space after at least one digit ends the code. Any other non-digit
                            // also ends it, but that byte is neither checksummed nor kept.
                            if (currentByte == ETX)
                            {
                                RxState = State.CHECKSUM_HI;
                            }
                            else if (currentByte == 0x20)
                            {
                                ReceiveMessage.CalcChecksum ^= currentByte;
                                // Spaces before a non-zero code are skipped but still checksummed.
                                // A code of only zeros also counts as empty.
                                if (ReceiveMessage.Command > 0)			// At least one digit in parameter code
                                {
                                    RxState = State.UNSTUFFED;
                                }
                            }
                            else	//Assuming any char received is part of a parameter and is valid
                                if (Char.IsDigit((char)currentByte))
                                {
                                    ReceiveMessage.CalcChecksum ^= currentByte;
                                    // For example, digits "4" then "2" give 4, then 42.
                                    ReceiveMessage.Command = (currentByte - 48) + (ReceiveMessage.Command * 10);
                                }
                                else //assume its an invalid byte or a separator
                                    RxState = State.UNSTUFFED;
                        }
                        break;
                    //Grab whatever data is left over after the left over of the above section and stuff it between the start of message and the end Followed by the checksum
                    case State.UNSTUFFED:
                        // DLE escapes the next byte, so a literal STX, ETX or DLE can appear in
                        // the data.
                        if (currentByte == DLE)
                        {
                            ReceiveMessage.CalcChecksum ^= currentByte;
                            RxState = State.STUFFED;
                        }
                        else if (currentByte == STX)
                        {
                            // An STX inside the data drops to IDLE without opening a new frame, so
                            // decoding waits for another STX.
                            RxState = State.IDLE;
                        }
                        else if (currentByte == ETX)
                        {
                            RxState = State.CHECKSUM_HI;
                        }
                        else
                        {
                            // Appending a byte to a string adds its decimal value. For example,
                            // 0x31 appends "49", not "1".
                            ReceiveMessage.Parameters = ReceiveMessage.Parameters + currentByte;
                            ReceiveMessage.CalcChecksum ^= currentByte;
                        }
                        break;
                    //Grab the checksum, this is the last section in the decoding process
                    //Doesn't ensure that the checksum byte is valid but if the checksum doesn't match there
                    //was some problem with the message received.
                    case State.STUFFED:
                        // After DLE only ETX, STX or DLE may follow, and that byte is taken
                        // literally. Anything else drops the frame.
                        if (currentByte == ETX || currentByte == STX || currentByte == DLE)
                        {
                            ReceiveMessage.Parameters = ReceiveMessage.Parameters + currentByte;
                            ReceiveMessage.CalcChecksum ^= currentByte;
                            RxState = State.UNSTUFFED;
                        }
                        else
                        {
                            RxState = State.IDLE;
                            ReceiveMessage = new HydroLinkMessage();
                        }
                        break;
                    case State.CHECKSUM_HI:
                        // The checksum arrives as two nibble bytes in 64..79. For example, 0x43
                        // then 0x4A give 3 and 10, so the checksum is 0x3A = 58.
                        if (currentByte >= 64 && currentByte <= 79)
                        {
                            ReceiveMessage.Checksum = currentByte - 64;;
                            RxState = State.CHECKSUM_LO;
                        }
                        else
                        {
                            RxState = State.IDLE;
                            ReceiveMessage = new HydroLinkMessage();
                        }
                        break;
                    case State.CHECKSUM_LO:
                        if (currentByte >= 64 && currentByte <= 79)
                        {
                            ReceiveMessage.Checksum = (currentByte - 64) + (ReceiveMessage.Checksum << 4);
                            RxState = State.IDLE;
                            // Frames whose checksum does not match are dropped without any reply
                            // to the control system.
                            if (ReceiveMessage.Checksum == ReceiveMessage.CalcChecksum)
                            {
                                ProcessMessage(ReceiveMessage);
                            }
                        }
                        else
                        {
                            RxState = State.IDLE;
                        }
                        // A fresh message is started after every frame end, whether it passed or
                        // failed.
                        ReceiveMessage = new HydroLinkMessage();
                        break;
                }
            }
        }
    }
}
