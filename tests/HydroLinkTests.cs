/*
 * Drives the HydroLink protocol client end to end. Most tests open a link to the simulator from
 * the shared SimulatorFixture and check searches, parameter reads and writes, control bytes inside
 * data, and failure statuses. FramesFollowTheWireFormat puts a raw TCP socket on the far end
 * instead, to see the exact bytes the link sends and to feed it replies. Each test closes its link
 * when done, and failures are checked as HLSTATUS values.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using HydroLinkProtocol;
using Xunit;

namespace FenveRia.Tests
{
    public class HydroLinkTests : IClassFixture<SimulatorFixture>
    {
        /// <summary>
        /// Passed as the timeout of every simulator call; kept short so the cases that time out
        /// finish quickly.
        /// </summary>
        const int Timeout = 300;
        /// <summary>
        /// IClassFixture makes xUnit create one SimulatorFixture for the whole class and hand it to
        /// each test's constructor.
        /// </summary>
        readonly SimulatorFixture simulator;

        public HydroLinkTests(SimulatorFixture Simulator)
        {
            simulator = Simulator;
        }

        [Fact]
        public void SearchesFindTheConfiguredSensors()
        {
            HydroLink link = simulator.OpenLink();
            try
            {
                var found = link.FastSearch(Timeout);
                // Sensors are found at addresses 1 and 5 in that order, so found[1] is the one at
                // address 5.
                Assert.Equal(new[] { 1, 5 }, found.Select(x => x.Address));
                Assert.Equal("SIM00005", found[1].SensorID);
                Assert.Equal("Bin 5", found[1].Name);
                Assert.Equal("HS0089 v1.30", found[1].FirmwareVersion);
                Assert.Equal(32, found[1].ProductType);

                // With the flag set, SearchNetwork leaves a single sensor in link.Sensors, the one
                // with ID SIM00001.
                Assert.Equal(HydroLink.HLSTATUS.HL_NOERROR, link.SearchNetwork(Timeout, true));
                Assert.Equal("SIM00001", link.Sensors.Single().SensorID);

                Assert.Equal("HS0102 v2.14", link.GetSensorInfo(1, Timeout).Value.FirmwareVersion);
                // An address with no sensor gives null rather than an info value.
                Assert.Null(link.GetSensorInfo(7, Timeout));
            }
            finally
            {
                link.CloseChannel();
            }
        }

        [Fact]
        public void ReadsReturnWhatWritesStored()
        {
            HydroLink link = simulator.OpenLink();
            try
            {
                string data;
                // Arguments are the address, a second number (0 here), the message type, the
                // parameter number, an optional argument string and the out reply.
                Assert.Equal(HydroLink.HLSTATUS.SUCCESS, link.SendMessage(1, 0, HydroLink.MessageType.READ, 41, out data, Timeout));
                Assert.Equal("Sensor 1", data);

                Assert.Equal(HydroLink.HLSTATUS.SUCCESS, link.SendMessage(1, 0, HydroLink.MessageType.WRITE, 8, "35.5", out data, Timeout));
                // A successful write replies with "!" rather than echoing the value.
                Assert.Equal("!", data);
                link.SendMessage(1, 0, HydroLink.MessageType.READ, 8, out data, Timeout);
                Assert.Equal("35.5", data);

                // a value per mode, and one per table and mode, as 016 words them
                link.SendMessage(1, 0, HydroLink.MessageType.WRITE, 1, "2  A 1.5", out data, Timeout);
                // The write's two spaces between 2 and A still address the slot the read names
                // with one space. Table 0 still reads 0, so only the addressed slot changed.
                link.SendMessage(1, 0, HydroLink.MessageType.READ, 1, "2 A", out data, Timeout);
                Assert.Equal("1.5", data);
                link.SendMessage(1, 0, HydroLink.MessageType.READ, 1, "0 A", out data, Timeout);
                Assert.Equal("0", data);

                // unknown parameter: refused, and the link says so
                Assert.Equal(HydroLink.HLSTATUS.SUCCESS, link.SendMessage(1, 0, HydroLink.MessageType.READ, 999, out data, Timeout));
                Assert.Equal("?", data);
                Assert.NotEqual("", link.ErrorText);
            }
            finally
            {
                link.CloseChannel();
            }
        }

        [Fact]
        public void ControlBytesInDataArriveIntact()
        {
            HydroLink link = simulator.OpenLink();
            try
            {
                // Holds the 0x02 and 0x03 values that open and close frames on the wire, plus 0x10
                // twice, so both sending and receiving must keep them as data.
                string text = "a\u0002b\u0003c\u0010\u0010d";
                string data;
                link.SendMessage(5, 3, HydroLink.MessageType.WRITE, 326, text, out data, Timeout);
                link.SendMessage(5, 3, HydroLink.MessageType.READ, 326, out data, Timeout);
                Assert.Equal(text, data);

                // binary replies: 64 samples of two bytes, and the one-character-per-point graph
                byte[] trend;
                // The byte[] overload hands over the reply bytes undecoded.
                Assert.Equal(HydroLink.HLSTATUS.SUCCESS, link.SendMessage(5, 0, HydroLink.MessageType.READ, 80, " F", out trend, Timeout));
                Assert.Equal(128, trend.Length);
                // Read through the string overload, the graph still arrives as text of 100
                // characters.
                link.SendMessage(5, 0, HydroLink.MessageType.BinaryRead, 2, "1", out data, Timeout);
                Assert.Equal(100, data.Length);
            }
            finally
            {
                link.CloseChannel();
            }
        }

        [Fact]
        public void FailuresComeBackAsStatuses()
        {
            HydroLink link = simulator.OpenLink();
            string data;
            // Address 7 has no sensor, so the wait runs out; the status is TIMEOUT and data stays
            // null.
            Assert.Equal(HydroLink.HLSTATUS.TIMEOUT, link.SendMessage(7, 0, HydroLink.MessageType.READ, 33, out data, Timeout));
            Assert.Null(data);

            // a relayed frame gets the sensor's reply frame byte for byte; a corrupted one gets none
            byte[] request = { 0x02, 0x41, 0x40, 0x40, 0x52, 0x33, 0x33, 0x03, 0x41, 0x43 };
            byte[] reply;
            // This overload sends a prebuilt frame as it stands and returns the raw reply.
            Assert.Equal(HydroLink.HLSTATUS.SUCCESS, link.SendMessage(request, out reply, Timeout));
            Assert.Equal(new byte[] { 0x02, 0x41, 0x40, 0x40, 0x44, 0x33, 0x33, 0x20 }, reply.Take(8));
            // Reply bytes 8 to 15 carry the sensor ID as ASCII.
            Assert.Equal("SIM00001", Encoding.ASCII.GetString(reply, 8, 8));
            // Altering the final byte corrupts the frame, so no reply comes back and the call
            // times out with an empty reply rather than null.
            request[9] = 0x42;
            Assert.Equal(HydroLink.HLSTATUS.TIMEOUT, link.SendMessage(request, out reply, Timeout));
            Assert.Empty(reply);

            link.CloseChannel();
            // Once the channel is closed, SendMessage reports CHANNEL_CLOSED and FastSearch gives
            // null.
            Assert.Equal(HydroLink.HLSTATUS.CHANNEL_CLOSED, link.SendMessage(1, 0, HydroLink.MessageType.READ, 33, out data, Timeout));
            Assert.Null(link.FastSearch(Timeout));
        }

        /// <summary>
        /// What the link puts on the wire, and how it reads replies the simulator never sends.
        /// </summary>
        [Fact]
        public void FramesFollowTheWireFormat()
        {
            // Port 0 lets the OS pick a free port, which is read back from LocalEndpoint to build
            // the link's address.
            TcpListener peer = new TcpListener(IPAddress.Loopback, 0);
            peer.Start();
            HydroLink link = new HydroLink(new HydroLink.CommObject { Address = "127.0.0.1:" + ((IPEndPoint)peer.LocalEndpoint).Port, InterfaceType = HydroLink.IfaceType.Ethernet });
            // OpenChannel connects before AcceptSocket is called; the pending connection waits in
            // the listener's backlog until then.
            link.OpenChannel();
            using (Socket far = peer.AcceptSocket())
            {
                string data;
                byte[] bytes;
                // The 20 timeout is short because no reply is sent here; only the outgoing bytes
                // are checked.
                link.SendMessage(1, 0x12, HydroLink.MessageType.READ, 61, "0 F", out data, 20);
                Assert.Equal("02 41 41 42 52 36 31 20 30 20 46 03 46 41", Received(far));
                link.SendMessage(3, 0, HydroLink.MessageType.Set_Request, 10, "123.4", out data, 20);
                Assert.Equal("02 43 40 40 57 31 30 20 31 32 33 2E 34 03 41 4F", Received(far));
                link.SendMessage(1, 0, HydroLink.MessageType.WRITE, 41, "a\u0003b", out data, 20);
                // The 0x03 inside the data goes out as 10 03, set apart from the 03 that follows
                // the data.
                Assert.Contains("20 61 10 03 62 03", Received(far));
                link.SendMessage(1, 1, HydroLink.MessageType.BinaryRead, 5, "xyz", out bytes, 20);
                // For BinaryRead the parameter number is sent as the single byte 05, where READ
                // sends ASCII digits such as 36 31.
                Assert.Equal("02 41 40 41 50 05 78 79 7A 03 46 4E", Received(far));

                // 'X' reply: data out of range, still handed over
                Answer(far, SimulatorFixture.Frame(1, "X61 150"));
                // Answer was started first, so its reply comes only after this request is read;
                // 2000 leaves room for that round trip. INVALID_DATA still hands over "150".
                Assert.Equal(HydroLink.HLSTATUS.INVALID_DATA, link.SendMessage(1, 0, HydroLink.MessageType.READ, 61, out data, 2000));
                Assert.Equal("150", data);
                // badChecksum makes Frame spoil the reply, and the link reports this as
                // BAD_CHECKSUM.
                Answer(far, SimulatorFixture.Frame(1, "D61 150", badChecksum: true));
                Assert.Equal(HydroLink.HLSTATUS.BAD_CHECKSUM, link.SendMessage(1, 0, HydroLink.MessageType.READ, 61, out data, 2000));

                // Once the far socket is closed, the next call returns CHANNEL_CLOSED and the link
                // marks its channel as no longer open.
                far.Close();
                Assert.Equal(HydroLink.HLSTATUS.CHANNEL_CLOSED, link.SendMessage(1, 0, HydroLink.MessageType.READ, 61, out data, 500));
                Assert.False(link.ChannelOpen);
            }
            // Runs after the using block has closed the accepted socket.
            peer.Stop();
        }

        /// <summary>
        /// Waits for one whole frame from the link and gives it as hex.
        /// </summary>
        static string Received(Socket far)
        {
            // 256 bytes is more than any frame these tests send, and one Receive call is taken as
            // one frame.
            byte[] buffer = new byte[256];
            // Without this timeout a frame that never came would block the test indefinitely; with
            // it, Receive throws after 2 s.
            far.ReceiveTimeout = 2000;
            int count = far.Receive(buffer);
            // BitConverter writes "02-41-..." and the dashes become spaces to match the expected
            // strings.
            return BitConverter.ToString(buffer, 0, count).Replace('-', ' ');
        }

        /// <summary>
        /// Sends the reply once the link's request has come in.
        /// </summary>
        static void Answer(Socket far, byte[] reply)
        {
            // Runs on a pool thread because the test thread is blocked inside SendMessage while
            // the request is read and answered.
            System.Threading.Tasks.Task.Run(() =>
            {
                Received(far);
                far.Send(reply);
            });
        }
    }
}
