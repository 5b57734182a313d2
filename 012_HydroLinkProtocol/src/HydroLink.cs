/*
 * HydroLink: the link to a network of sensors over a serial port, a USB adapter or an Ethernet
 * serial server ("ip:port", TCP).
 *
 * Frame (the layout 018's relay DecodeMessage accepts), requests and replies alike:
 *   STX(0x02)  ADDR  NUM_HI NUM_LO  TYPE  COMMAND  [DATA...]  ETX(0x03)  CK_HI CK_LO
 *   ADDR      0x40 + sensor address (0..16; 32..48 give 0x60..0x70)
 *   NUM       transaction number 0..255, as two bytes 0x40 + nibble
 *   COMMAND   the parameter number in decimal digits, then a space when data follows;
 *             for TYPE 'P' one raw byte instead (STX, ETX, DLE stuffed as below)
 *   DATA      one byte per character (ISO-8859-1); STX, ETX and DLE(0x10) are sent as DLE <byte>
 *   CK        XOR of every byte from ADDR to the last data byte (escape bytes included), as two
 *             bytes 0x40 + nibble
 *
 * Request types:  'R' READ (= Read = Query_Request)
 *                 'W' WRITE (= Write = SEND = Set_Request)
 *                 'A' ACTION (= ActionToSensor)
 *                 'P' BinaryRead, the private messages, COMMAND is one byte
 * Reply: same ADDR and NUM as the request, COMMAND = the request's parameter (or private byte) in
 * decimal, and TYPE
 *                 'D' data: the answer. "!" acknowledges a write or action, "?" is a refusal
 *                     (unknown parameter or bad value); both are SUCCESS with that data.
 *                 'X' data out of range: the data is still returned, status INVALID_DATA.
 * A sensor that is not at ADDR, or that gets a frame with a bad checksum, does not answer: the
 * exchange ends in TIMEOUT.
 *
 * Private messages ('P', COMMAND byte), data and answer:
 *   1  resonator parameters   -                       fixed-width text, 10 characters per value:
 *                               uncompensated frequency, bandwidth, amplitude, reference,
 *                               electronics temp, resonator temp, compensated frequency,
 *                               compensated amplitude, RF level, material temp (last one 9 wide)
 *   2  resonator graph        "<graph definition>"    one character per point, its code = value
 *   3  signal parameters      -                       10 numbers: raw, filtered, average moisture,
 *                               raw, filtered, average unscaled, electronics, resonator, material
 *                               temperature, averaging status (0/1)
 *   4  hardware status        -                       6 integers: VCO Hz, RF level, reference,
 *                               electronics temp ADC, resonator temp ADC, supply ADC
 *   5  min/max temperature    -                       "min max"
 *   6  set station            "<id> <address> <name>" "!" (then answers at the new address)
 *   7  write flash page       "<page> " + 128 bytes   "!"
 *   8  update flash           text                    "!"
 *   9  store factory config   "<id>"                  "!"
 *   10 restore factory config "<id>"                  "!"
 *   11 hardware diagnostic mode -                     "!"
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Text;
using SerialPortRTSToggle;

namespace HydroLinkProtocol
{
    /// <summary>
    /// Link to one sensor network. Only the channel settings travel over WCF; the open port or
    /// connection stays with the object that opened it.
    /// </summary>
    [DataContract]
    public class HydroLink
    {
        [DataContract]
        public enum IfaceType
        {
            [EnumMember] SERIAL = 0, Serial = SERIAL, RS232 = SERIAL, ComPort = SERIAL, SerialUART = SERIAL,
            [EnumMember] ETHERNET = 1, Ethernet = ETHERNET, Socket = ETHERNET, LantronixEthernet = ETHERNET,
            [EnumMember] USB = 2, Usb = USB,
            [EnumMember] Unknown = 3
        }

        /// <summary>
        /// 0..3 follow the adapter settings (0 = auto, 1 = 19200, 2 = 9600, 3 = 4800).
        /// </summary>
        [DataContract]
        public enum BaudRate
        {
            [EnumMember] BAUD_AUTO = 0,
            [EnumMember] BAUD_19200 = 1,
            [EnumMember] BAUD_9600 = 2, Baud9600 = BAUD_9600,
            [EnumMember] BAUD_4800 = 3,
            [EnumMember] Baud38400 = 4, Baud38000 = Baud38400,
            [EnumMember] Baud_57600 = 5,
            [EnumMember] BAUD115200 = 6
        }

        public enum HLSTATUS
        {
            SUCCESS = 0, HL_NOERROR = SUCCESS, OK = SUCCESS,
            INVALID_DATA = 1,
            TIMEOUT = 2,
            BAD_CHECKSUM = 3,
            CHANNEL_CLOSED = 4,
            COMMS_ERROR = 5
        }

        public enum MessageType
        {
            READ = 0, Read = READ, Query_Request = READ,
            WRITE = 1, Write = WRITE, SEND = WRITE, Set_Request = WRITE,
            ACTION = 2, ActionToSensor = ACTION,
            BinaryRead = 3
        }

        [DataContract]
        public class CommObject
        {
            [DataMember]
            public string Address { get; set; }
            [DataMember]
            public IfaceType InterfaceType { get; set; }
            [DataMember]
            public BaudRate BaudRate { get; set; }
        }

        [DataContract]
        public struct SensorInfo
        {
            [DataMember]
            public string SensorID { get; set; }
            [DataMember]
            public int Address { get; set; }
            [DataMember]
            public string Name { get; set; }
            [DataMember]
            public string FirmwareVersion { get; set; }
            [DataMember]
            public int ProductType { get; set; }
        }

        static readonly Encoding FrameText = Encoding.GetEncoding(28591);

        [DataMember]
        string channelAddress;
        [DataMember]
        IfaceType channelType;
        [DataMember]
        BaudRate channelBaudRate;

        TcpClient tcpClient;
        SerialPortEx serialPort;
        Stream channel;
        bool channelBusy;
        string errorText = "";
        List<SensorInfo> sensors = new List<SensorInfo>();

        public HydroLink(CommObject CommSettings)
        {
            channelAddress = CommSettings.Address;
            channelType = CommSettings.InterfaceType;
            channelBaudRate = CommSettings.BaudRate;
        }

        public string ChannelAddress { get { return channelAddress; } }
        public IfaceType ChannelType { get { return channelType; } }
        public BaudRate ChannelBaudRate { get { return channelBaudRate; } }
        public bool ChannelOpen { get { return channel != null; } }
        public bool ChannelBusy { get { return channelBusy; } }
        public string ErrorText { get { return errorText; } }
        /// <summary>
        /// The sensors found by the last SearchNetwork.
        /// </summary>
        public List<SensorInfo> Sensors { get { return sensors; } }

        public HLSTATUS OpenChannel()
        {
            lock (this)
            {
                CloseChannel();
                try
                {
                    if (channelType == IfaceType.ETHERNET)
                    {
                        int colon = channelAddress.LastIndexOf(':');
                        tcpClient = new TcpClient();
                        tcpClient.Connect(channelAddress.Substring(0, colon), Convert.ToInt32(channelAddress.Substring(colon + 1)));
                        tcpClient.NoDelay = true;
                        channel = tcpClient.GetStream();
                    }
                    else
                    {
                        serialPort = new SerialPortEx { PortName = channelAddress, BaudRate = BitsPerSecond(channelBaudRate) };
                        serialPort.Open();
                        channel = serialPort.BaseStream;
                    }
                    errorText = "";
                    return HLSTATUS.SUCCESS;
                }
                catch (Exception ex)
                {
                    CloseChannel();
                    errorText = "Cannot open " + channelAddress + ": " + ex.Message;
                    return HLSTATUS.CHANNEL_CLOSED;
                }
            }
        }

        public HLSTATUS CloseChannel()
        {
            lock (this)
            {
                try
                {
                    if (tcpClient != null)
                        tcpClient.Close();
                    if (serialPort != null)
                        serialPort.Close();
                }
                catch
                {
                }
                tcpClient = null;
                serialPort = null;
                channel = null;
                return HLSTATUS.SUCCESS;
            }
        }

        /// <summary>
        /// Sets the rate of a serial or USB port. An Ethernet serial server keeps its own rate,
        /// so there the rate is only stored.
        /// </summary>
        public HLSTATUS SetBaudRate(BaudRate Rate)
        {
            lock (this)
            {
                try
                {
                    if (serialPort != null)
                        serialPort.BaudRate = BitsPerSecond(Rate);
                    channelBaudRate = Rate;
                    return HLSTATUS.SUCCESS;
                }
                catch (Exception ex)
                {
                    errorText = ex.Message;
                    return HLSTATUS.COMMS_ERROR;
                }
            }
        }

        static int BitsPerSecond(BaudRate Rate)
        {
            switch (Rate)
            {
                case BaudRate.BAUD_19200: return 19200;
                case BaudRate.BAUD_4800: return 4800;
                case BaudRate.Baud38400: return 38400;
                case BaudRate.Baud_57600: return 57600;
                case BaudRate.BAUD115200: return 115200;
                default: return 9600;
            }
        }

        /// <summary>
        /// USB serial adapters, as the system names them (/dev/ttyUSB0, ...).
        /// </summary>
        public static List<string> GetUSBDevices()
        {
            if (!Directory.Exists("/dev"))
                return new List<string>();
            return Directory.GetFiles("/dev", "ttyUSB*").OrderBy(x => x).ToList();
        }

        /// <summary>
        /// Polls every address and keeps the sensors that answer in Sensors.
        /// </summary>
        public HLSTATUS SearchNetwork(int TimeOut, bool StopAtFirst)
        {
            if (!ChannelOpen)
            {
                errorText = "Channel not open";
                return HLSTATUS.CHANNEL_CLOSED;
            }
            sensors = Search(TimeOut, StopAtFirst);
            return ChannelOpen ? HLSTATUS.SUCCESS : HLSTATUS.CHANNEL_CLOSED;
        }

        /// <summary>
        /// The sensors on the network, or null when the channel is not open.
        /// </summary>
        public List<SensorInfo> FastSearch(int Timeout)
        {
            if (!ChannelOpen)
            {
                errorText = "Channel not open";
                return null;
            }
            return Search(Timeout, false);
        }

        List<SensorInfo> Search(int Timeout, bool StopAtFirst)
        {
            List<SensorInfo> found = new List<SensorInfo>();
            for (int address = 0; address <= 16 && ChannelOpen; address++)
            {
                SensorInfo? info = GetSensorInfo(address, Timeout);
                if (info.HasValue)
                {
                    found.Add(info.Value);
                    if (StopAtFirst)
                        break;
                }
            }
            return found;
        }

        /// <summary>
        /// Reads ID (33), name (41), firmware version (50) and product type (78) at an address.
        /// Null when no sensor answers there; a later read that fails leaves its field empty.
        /// </summary>
        public SensorInfo? GetSensorInfo(int SensorAddress, int Timeout)
        {
            string id = ReadInfo(SensorAddress, 33, Timeout);
            if (id == null)
                return null;
            int productType;
            int.TryParse(ReadInfo(SensorAddress, 78, Timeout), out productType);
            return new SensorInfo
            {
                SensorID = id,
                Address = SensorAddress,
                Name = ReadInfo(SensorAddress, 41, Timeout),
                FirmwareVersion = ReadInfo(SensorAddress, 50, Timeout),
                ProductType = productType
            };
        }

        string ReadInfo(int SensorAddress, int Parameter, int Timeout)
        {
            string data;
            if (SendMessage(SensorAddress, 0, MessageType.READ, Parameter, out data, (uint)Timeout) != HLSTATUS.SUCCESS || data == "?")
                return null;
            return data;
        }

        public HLSTATUS SendMessage(int SensorAddress, int TransactionNumber, MessageType Type, int Parameter, out string Data, uint TimeOut)
        {
            return SendMessage(SensorAddress, TransactionNumber, Type, Parameter, "", out Data, TimeOut);
        }

        public HLSTATUS SendMessage(int SensorAddress, int TransactionNumber, MessageType Type, int Parameter, string Message, out string Data, uint TimeOut)
        {
            byte[] reply;
            HLSTATUS status = SendMessage(SensorAddress, TransactionNumber, Type, Parameter, Message, out reply, TimeOut);
            Data = reply == null ? null : FrameText.GetString(reply);
            return status;
        }

        public HLSTATUS SendMessage(int SensorAddress, int TransactionNumber, MessageType Type, int Parameter, out byte[] Data, uint TimeOut)
        {
            return SendMessage(SensorAddress, TransactionNumber, Type, Parameter, "", out Data, TimeOut);
        }

        /// <summary>
        /// Sends one request and returns the data of the sensor's reply (null on failure).
        /// </summary>
        public HLSTATUS SendMessage(int SensorAddress, int TransactionNumber, MessageType Type, int Parameter, string Message, out byte[] Data, uint TimeOut)
        {
            Data = null;
            TransactionNumber &= 0xFF;
            byte[] frame = HydroLinkFrame.Encode(SensorAddress, TransactionNumber, TypeLetter(Type), Parameter, FrameText.GetBytes(Message ?? ""));
            HydroLinkFrame reply;
            HLSTATUS status = Exchange(frame, TimeOut, x => x.Address == SensorAddress && x.Number == TransactionNumber && x.Command == Parameter, out reply);
            if (status != HLSTATUS.SUCCESS)
                return status;
            Data = reply.Data;
            if (reply.Type == 'X')
            {
                errorText = "Parameter " + Parameter + " data out of range";
                return HLSTATUS.INVALID_DATA;
            }
            errorText = FrameText.GetString(reply.Data) == "?" ? "Parameter " + Parameter + " refused by sensor" : "";
            return HLSTATUS.SUCCESS;
        }

        /// <summary>
        /// Sends a frame as given (a relay passes on what the control system sent) and returns the
        /// first good frame that comes back, byte for byte.
        /// </summary>
        public HLSTATUS SendMessage(byte[] Message, out byte[] Reply, uint TimeOut)
        {
            HydroLinkFrame reply;
            HLSTATUS status = Exchange(Message, TimeOut, x => true, out reply);
            Reply = status == HLSTATUS.SUCCESS ? reply.Raw : new byte[0];
            return status;
        }

        static char TypeLetter(MessageType Type)
        {
            switch (Type)
            {
                case MessageType.WRITE: return 'W';
                case MessageType.ACTION: return 'A';
                case MessageType.BinaryRead: return 'P';
                default: return 'R';
            }
        }

        HLSTATUS Exchange(byte[] Frame, uint TimeOut, Func<HydroLinkFrame, bool> IsReply, out HydroLinkFrame Reply)
        {
            Reply = null;
            lock (this)
            {
                if (!ChannelOpen)
                {
                    errorText = "Channel not open";
                    return HLSTATUS.CHANNEL_CLOSED;
                }
                channelBusy = true;
                try
                {
                    // Drop what is left of earlier replies
                    if (tcpClient != null)
                    {
                        while (tcpClient.Available > 0)
                            channel.ReadByte();
                    }
                    else
                        serialPort.DiscardInBuffer();
                    if (tcpClient != null)
                        channel.Write(Frame, 0, Frame.Length);
                    else
                        new PriorityCalls(Frame, Frame.Length, serialPort).PrioritySend();
                    channel.Flush();

                    HydroLinkFrameDecoder decoder = new HydroLinkFrameDecoder();
                    DateTime deadline = DateTime.Now.AddMilliseconds(TimeOut);
                    while (true)
                    {
                        int next = ReadByte(deadline);
                        if (next == -1)
                        {
                            errorText = "Timeout";
                            return HLSTATUS.TIMEOUT;
                        }
                        if (next == -2)
                        {
                            CloseChannel();
                            errorText = "Channel closed by the far end";
                            return HLSTATUS.CHANNEL_CLOSED;
                        }
                        HydroLinkFrame frame = decoder.Add((byte)next);
                        if (decoder.ChecksumFailed)
                        {
                            errorText = "Reply checksum error";
                            return HLSTATUS.BAD_CHECKSUM;
                        }
                        if (frame != null && IsReply(frame))
                        {
                            Reply = frame;
                            return HLSTATUS.SUCCESS;
                        }
                    }
                }
                catch (Exception ex)
                {
                    CloseChannel();
                    errorText = ex.Message;
                    return HLSTATUS.CHANNEL_CLOSED;
                }
                finally
                {
                    channelBusy = false;
                }
            }
        }

        /// <summary>
        /// Next byte from the channel; -1 when the deadline passes, -2 when the far end closed.
        /// </summary>
        int ReadByte(DateTime Deadline)
        {
            int wait = (int)(Deadline - DateTime.Now).TotalMilliseconds;
            if (wait <= 0)
                return -1;
            if (tcpClient != null)
            {
                if (!tcpClient.Client.Poll(wait * 1000, SelectMode.SelectRead))
                    return -1;
                int b = channel.ReadByte();
                return b < 0 ? -2 : b;
            }
            serialPort.ReadTimeout = wait;
            try
            {
                return serialPort.ReadByte();
            }
            catch (TimeoutException)
            {
                return -1;
            }
        }
    }
}
