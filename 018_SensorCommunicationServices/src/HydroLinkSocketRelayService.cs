using System;
using System.Linq;
using HydroLinkProtocol;

using System.Security;
using System.Security.Permissions;

using System.Net;
using System.Net.Sockets;

namespace SensorCommunication.Services
{
    public class HydroLinkSocketRelayService
    {
        public HydroLink HydrolinkComms { get; set; }

        byte[] incomingMessage = new byte[1024];
        int messagePosition;

        // system characters
        const int FF = 0xff;
        const int STX = 2;
        const int ETX = 3;
        const int DLE = 0x10;

        State RxState;
        HydroLinkMessage ReceiveMessage;

        int Timeout = 500;

        SocketPermission permission;

        // Create a Socket that will use Tcp protocol
        Socket sListener;
        // A Socket must be associated with an endpoint using the Bind method
        IPEndPoint ipEndPoint;

        Socket handler;
        // One frame is decoded and answered at a time, whichever client sent it
        readonly object receiveLock = new object();

        string socketAddress;
        int socketPort;


        public HydroLinkSocketRelayService(string EthernetAddress, int port, string SensorNetworkSerialPort)
        {
            OpenConnection(EthernetAddress, port, SensorNetworkSerialPort);
        }

        public void OpenConnection(string EthernetAddress, int port, string SensorNetworkSerialPort)
        {
            try
            {
 
               socketAddress = EthernetAddress;
               socketPort = port;

               //Open communication with serial port
               HydrolinkComms = new HydroLink(

                       new HydroLink.CommObject
                       {
                           Address = SensorNetworkSerialPort,
                           InterfaceType = HydroLink.IfaceType.SERIAL,
                           BaudRate = HydroLink.BaudRate.BAUD_9600

                       }
                   );

               HydrolinkComms.OpenChannel();


                // Creates one SocketPermission object for access restrictions
                permission = new SocketPermission(NetworkAccess.Accept, TransportType.Tcp, "", SocketPermission.AllPorts);

                // Listening Socket object
                sListener = null;

                // Ensures the code to have permission to access a Socket
                permission.Demand();

                // Resolves a host name to an IPAddress Instance
                IPAddress ipAddress;

                if (!String.IsNullOrEmpty(EthernetAddress))
                {
                    ipAddress = IPAddress.Parse(EthernetAddress);
                }
                else
                {
                    ipAddress = Dns.GetHostEntry("").AddressList.Where(x => x.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork).ToList()[0];
                }


                // Creates a network endpoint
                ipEndPoint = new IPEndPoint(ipAddress, port);


                // Create one Socket object to listen the incoming connection
                sListener = new Socket(
                    ipAddress.AddressFamily,
                    SocketType.Stream,
                    ProtocolType.Tcp);


                // Associates a Socket with a local endpoint
                sListener.Bind(ipEndPoint);


                // Places a Socket in a listening state and specifies the maximum
                // Length of the pending connections queue
                sListener.Listen(10);


                // Begins an asynchronous operation to accept an attempt
                AsyncCallback aCallback = new AsyncCallback(AcceptCallback);
                sListener.BeginAccept(aCallback, sListener);

            }

            catch
            {
                throw;
            }

        }

        public void AcceptCallback(IAsyncResult ar)
        {
            Socket listener = null;
            Socket handler = null;

            try
            {
                byte[] buffer = new byte[1024];
                // The AsyncState property of the 
                // System.IAsyncResult class returns a user defined object which contains 
                // information about the asynchronous operation. 
                listener = (Socket)ar.AsyncState;

                // Asynchronous accept request is complete 
                handler = listener.EndAccept(ar);
                // Leaves the Nagle algorithm enabled for send coalescing.
                handler.NoDelay = false;

                var state = new object[2];
                state[0] = buffer;
                state[1] = handler;

                // Receive Data
                handler.BeginReceive(
                   buffer,
                   0,
                   buffer.Length,
                   0,
                   new AsyncCallback(ReceiveCallback),
                   state);

                // Start the next asynchronous socket read
                // accept operation.
                AsyncCallback aCallback = new AsyncCallback(AcceptCallback);
                listener.BeginAccept(aCallback, listener);

            }
            catch
            {
                // Keep accepting further clients while the listener is open
                if (listener != null)
                {
                    try
                    {
                        listener.BeginAccept(new AsyncCallback(AcceptCallback), listener);
                    }
                    catch
                    {

                    }
                }
            }
        }

        public void ReceiveCallback(IAsyncResult ar)
        {
            try
            {
                //Get the State variables
                var state = new object[2];
                state = (object[])ar.AsyncState;
                byte[] buffer = (byte[])state[0];

                Socket client = (Socket)state[1];

                int bytesReceived = client.EndReceive(ar);
                if (bytesReceived > 0)
                {
                    //Resize byte array to the number of bytes received and read the message
                    byte[] DataFromClient = buffer;
                    Array.Resize(ref DataFromClient, bytesReceived);

                    // The reply goes to the client that sent this frame
                    lock (receiveLock)
                    {
                        handler = client;
                        DecodeMessage(DataFromClient);
                    }


                    // Context passed in to this method is no longer useful. 
                    // Since we are re-using the StateObject, clear the Buffer area
                    buffer = new byte[1024];
                    state[0] = buffer;
                    state[1] = client;

                    client.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, new AsyncCallback(ReceiveCallback), state);
                }
            }
            catch
            {


            }

        }

        private void SendDataToClient(byte[] messageToSend)
        {
            try
            {
                // Begin sending the data to the client.
                handler.BeginSend(messageToSend, 0, messageToSend.Length, SocketFlags.None,
                    new AsyncCallback(SendCallback), handler);
            }
            catch
            {

            }

        }

        public void SendCallback(IAsyncResult ar)
        {
            try
            {
                // Retrieve the socket from the state object. 
                Socket handler = (Socket)ar.AsyncState;

                // Complete sending the data to the remote device.
                handler.EndSend(ar);
            }
            catch
            {
               
            
            }
        }

        public void CloseConnection()
        {
            if (sListener != null)
            {
                sListener.Close();
            }

            if (HydrolinkComms != null)
                HydrolinkComms.CloseChannel();
        }

        public void ChangeListenerIPAddress(string ipAddress)
        {
            CloseConnection();

            OpenConnection(ipAddress, socketPort, HydrolinkComms.ChannelAddress);
        }

        public void ChangeListenerPort(int Port)
        {
            CloseConnection();

            OpenConnection(socketAddress, Port , HydrolinkComms.ChannelAddress);
        }

        public void ChangeSensorSerialPort(string newPortAddress)
        {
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

        public void DecodeMessage(byte[] message)
        {
            foreach (byte currentByte in message)
            {
                if (messagePosition >= incomingMessage.Length)
                {
                    //Buffer is full without a complete frame, discard and start over
                    messagePosition = 0;
                    RxState = State.IDLE;
                    ReceiveMessage = new HydroLinkMessage();
                }

                incomingMessage[messagePosition] = currentByte;
                messagePosition += 1;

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
                        if ((currentByte >= 64 && currentByte <= 80) || (currentByte >= 96 && currentByte <= 112))
                        {
                            ReceiveMessage.Address = currentByte - 64;	// zero base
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
                                ReceiveMessage.Command = currentByte;
                                ReceiveMessage.CalcChecksum ^= currentByte;
                                RxState = State.UNSTUFFED;
                            }

                        }
                        //If not in a parameter mode then go into a command mode and read out the command/parameter code which is numeric
                        else
                        {
                            if (currentByte == ETX)
                            {
                                RxState = State.CHECKSUM_HI;
                            }
                            else if (currentByte == 0x20)
                            {
                                ReceiveMessage.CalcChecksum ^= currentByte;
                                if (ReceiveMessage.Command > 0)			// At least one digit in parameter code
                                {
                                    RxState = State.UNSTUFFED;
                                }
                            }
                            else	//Assuming any char received is part of a parameter and is valid
                                if (Char.IsDigit((char)currentByte))
                                {
                                    ReceiveMessage.CalcChecksum ^= currentByte;
                                    ReceiveMessage.Command = (currentByte - 48) + (ReceiveMessage.Command * 10);
                                }
                                else //assume its an invalid byte or a separator
                                    RxState = State.UNSTUFFED;
                        }
                        break;
                    //Grab whatever data is left over after the left over of the above section and stuff it between the start of message and the end Followed by the checksum
                    case State.UNSTUFFED:
                        if (currentByte == DLE)
                        {
                            ReceiveMessage.CalcChecksum ^= currentByte;
                            RxState = State.STUFFED;
                        }
                        else if (currentByte == STX)
                        {
                            RxState = State.IDLE;
                        }
                        else if (currentByte == ETX)
                        {
                            RxState = State.CHECKSUM_HI;
                        }
                        else
                        {
                            ReceiveMessage.Parameters = ReceiveMessage.Parameters + currentByte;
                            ReceiveMessage.CalcChecksum ^= currentByte;
                        }
                        break;
                    //Grab the checksum, this is the last section in the decoding process
                    //Doesn't ensure that the checksum byte is valid but if the checksum doesn't match there
                    //was some problem with the message received.
                    case State.STUFFED:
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
                        if (currentByte >= 64 && currentByte <= 79)
                        {
                            ReceiveMessage.Checksum = currentByte - 64; ;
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
                            if (ReceiveMessage.Checksum == ReceiveMessage.CalcChecksum)
                            {
                                ProcessMessage(ReceiveMessage);
                            }
                        }
                        else
                        {
                            RxState = State.IDLE;
                        }
                        ReceiveMessage = new HydroLinkMessage();
                        break;
                }
            }
        }

        public void ProcessMessage(HydroLinkMessage message)
        {
            Array.Resize(ref incomingMessage, messagePosition); //Resize the array for storing the messge to only the required number of bytes

            byte[] ReceivedMessage = new byte[1];

            var status = HydrolinkComms.SendMessage(incomingMessage, out ReceivedMessage, (uint)Timeout);

            if (status == HydroLink.HLSTATUS.SUCCESS)
            {
                SendDataToClient(ReceivedMessage);
            }
            incomingMessage = new byte[1024];
            messagePosition = 0;
        }

    }
}
