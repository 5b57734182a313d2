/*
 * Builds HydroLink frames and reads them back one byte at a time. Encode turns an address,
 * transaction number, type letter, command and data into wire bytes, with DLE stuffing and an XOR
 * checksum. HydroLinkFrameDecoder is a state machine fed each received byte in turn. It keeps its
 * partial frame between calls, so one decoder serves one byte stream. It returns a HydroLinkFrame
 * once a whole frame checks out; a bad byte drops the partial frame and the decoder waits for the
 * next STX.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

// The sensor simulator (a stand-in under stubs/) builds and reads its frames with these classes,
// so both ends of the link agree.
[assembly: InternalsVisibleTo("SensorNetworkSimulator")]

namespace HydroLinkProtocol
{
    /// <summary>
    /// One HydroLink frame (layout in the comment at the top of HydroLink.cs).
    /// </summary>
    internal class HydroLinkFrame
    {
        public const byte STX = 0x02;
        public const byte ETX = 0x03;
        public const byte DLE = 0x10;

        /// <summary>
        /// The decoder fills these fields. Address is the address byte minus 0x40 (0x61 gives 33),
        /// Number is 0..255 from its two nibble bytes, and Command holds either the decimal digits
        /// read back or the raw private byte.
        /// </summary>
        public int Address;
        public int Number;
        public char Type;
        public int Command;
        public byte[] Data;
        /// <summary>
        /// Raw holds every received byte from STX through the second checksum byte, escapes
        /// included, while Data holds the payload with escapes removed.
        /// </summary>
        public byte[] Raw;

        /// <summary>
        /// Builds a frame: STX, address, number, type, command, data, ETX, checksum.
        /// </summary>
        public static byte[] Encode(int address, int number, char type, int command, byte[] data)
        {
            List<byte> body = new List<byte>();
            // Address 5 gives 0x45, but the decoder accepts only 0x40..0x50 and 0x60..0x70 as
            // address bytes.
            body.Add((byte)(0x40 + address));
            // The number is split into nibbles, each offset by 0x40, so 0xA7 gives 0x4A then 0x47;
            // only the low eight bits reach the wire.
            body.Add((byte)(0x40 + ((number >> 4) & 0x0F)));
            body.Add((byte)(0x40 + (number & 0x0F)));
            body.Add((byte)type);
            if (type == 'P')
            {
                // The private command is one raw byte, stuffed like data
                AddStuffed(body, (byte)command);
            }
            else
            {
                // Parameter 41 is sent as the bytes '4' and '1'. The space that separates command
                // from data is left out when there is no data, so a read request has ETX straight
                // after the digits.
                foreach (char c in command.ToString())
                {
                    body.Add((byte)c);
                }
                if (data != null && data.Length > 0)
                {
                    body.Add(0x20);
                }
            }
            if (data != null)
            {
                foreach (byte b in data)
                {
                    AddStuffed(body, b);
                }
            }
            // The checksum covers the body only, after stuffing, so escape bytes count and STX and
            // ETX do not. For address 1, number 1 and a read of 33, 0x41^0x40^0x41^0x52^0x33^0x33
            // = 0x12, which is sent as 0x41 0x42.
            byte checksum = 0;
            foreach (byte b in body)
            {
                checksum ^= b;
            }
            List<byte> frame = new List<byte>();
            frame.Add(STX);
            frame.AddRange(body);
            frame.Add(ETX);
            frame.Add((byte)(0x40 + (checksum >> 4)));
            frame.Add((byte)(0x40 + (checksum & 0x0F)));
            return frame.ToArray();
        }

        static void AddStuffed(List<byte> body, byte b)
        {
            // Any byte equal to STX, ETX or DLE gets a DLE in front of it, so a bare delimiter
            // never appears inside the body; 0x03 goes out as 0x10 0x03.
            if (b == STX || b == ETX || b == DLE)
            {
                body.Add(DLE);
            }
            body.Add(b);
        }
    }

    /// <summary>
    /// Reads frames byte by byte, the way 018's relay DecodeMessage does. Add returns a frame once
    /// its checksum is good; a complete frame with a wrong checksum sets ChecksumFailed instead.
    /// </summary>
    internal class HydroLinkFrameDecoder
    {
        enum State { IDLE, ADDRESS, NUMBER_HI, NUMBER_LO, TYPE, COMMAND, UNSTUFFED, STUFFED, CHECKSUM_HI, CHECKSUM_LO }

        State rxState = State.IDLE;
        HydroLinkFrame frame;
        List<byte> raw = new List<byte>();
        List<byte> data = new List<byte>();
        byte calcChecksum;
        int checksum;
        int digits;
        bool commandStuffed;

        public bool ChecksumFailed;

        public HydroLinkFrame Add(byte currentByte)
        {
            raw.Add(currentByte);
            switch (rxState)
            {
                case State.IDLE:
                    if (currentByte == HydroLinkFrame.STX)
                    {
                        frame = new HydroLinkFrame();
                        raw.Clear();
                        raw.Add(currentByte);
                        data.Clear();
                        calcChecksum = 0;
                        digits = 0;
                        commandStuffed = false;
                        rxState = State.ADDRESS;
                    }
                    else
                        raw.Clear();
                    break;
                case State.ADDRESS:
                    // Address bytes 64..80 map to 0..16 and 96..112 map to 32..48. Any other byte
                    // sends the decoder back to waiting for STX.
                    if ((currentByte >= 64 && currentByte <= 80) || (currentByte >= 96 && currentByte <= 112))
                    {
                        frame.Address = currentByte - 64;
                        calcChecksum ^= currentByte;
                        rxState = State.NUMBER_HI;
                    }
                    else
                        rxState = State.IDLE;
                    break;
                case State.NUMBER_HI:
                case State.NUMBER_LO:
                    if (currentByte >= 64 && currentByte <= 79)
                    {
                        // This relies on the new frame's Number starting at 0. With 0x4A then
                        // 0x47, Number becomes 10, then 7 + (10 << 4) = 167.
                        frame.Number = (currentByte - 64) + (frame.Number << 4);
                        calcChecksum ^= currentByte;
                        rxState = rxState == State.NUMBER_HI ? State.NUMBER_LO : State.TYPE;
                    }
                    else
                        rxState = State.IDLE;
                    break;
                case State.TYPE:
                    frame.Type = (char)currentByte;
                    calcChecksum ^= currentByte;
                    rxState = State.COMMAND;
                    break;
                case State.COMMAND:
                    if (frame.Type == 'P')
                    {
                        // Both the DLE escape and the command byte enter the checksum, matching
                        // how Encode stuffs the private command.
                        calcChecksum ^= currentByte;
                        if (currentByte == HydroLinkFrame.DLE && !commandStuffed)
                        {
                            commandStuffed = true;
                        }
                        else
                        {
                            frame.Command = currentByte;
                            rxState = State.UNSTUFFED;
                        }
                    }
                    else if (currentByte == HydroLinkFrame.ETX && digits > 0)
                    {
                        rxState = State.CHECKSUM_HI;
                    }
                    else if (currentByte == 0x20 && digits > 0)
                    {
                        calcChecksum ^= currentByte;
                        rxState = State.UNSTUFFED;
                    }
                    else if (char.IsDigit((char)currentByte))
                    {
                        calcChecksum ^= currentByte;
                        frame.Command = (currentByte - 48) + (frame.Command * 10);
                        digits++;
                    }
                    else
                        rxState = State.IDLE;
                    break;
                case State.UNSTUFFED:
                    if (currentByte == HydroLinkFrame.DLE)
                    {
                        calcChecksum ^= currentByte;
                        rxState = State.STUFFED;
                    }
                    else if (currentByte == HydroLinkFrame.STX)
                    {
                        rxState = State.IDLE;
                        return Add(currentByte);
                    }
                    else if (currentByte == HydroLinkFrame.ETX)
                    {
                        rxState = State.CHECKSUM_HI;
                    }
                    else
                    {
                        data.Add(currentByte);
                        calcChecksum ^= currentByte;
                    }
                    break;
                case State.STUFFED:
                    if (currentByte == HydroLinkFrame.ETX || currentByte == HydroLinkFrame.STX || currentByte == HydroLinkFrame.DLE)
                    {
                        data.Add(currentByte);
                        calcChecksum ^= currentByte;
                        rxState = State.UNSTUFFED;
                    }
                    else
                        rxState = State.IDLE;
                    break;
                case State.CHECKSUM_HI:
                    if (currentByte >= 64 && currentByte <= 79)
                    {
                        checksum = currentByte - 64;
                        rxState = State.CHECKSUM_LO;
                    }
                    else
                        rxState = State.IDLE;
                    break;
                case State.CHECKSUM_LO:
                    // The decoder returns to IDLE before the result is known, so it is ready for
                    // the next frame whether this one passes or fails.
                    rxState = State.IDLE;
                    if (currentByte >= 64 && currentByte <= 79)
                    {
                        checksum = (currentByte - 64) + (checksum << 4);
                        if (checksum == calcChecksum)
                        {
                            frame.Data = data.ToArray();
                            frame.Raw = raw.ToArray();
                            return frame;
                        }
                        // Once set, the flag stays set for this decoder. Exchange builds a new
                        // decoder for each request and returns BAD_CHECKSUM as soon as it sees the
                        // flag.
                        ChecksumFailed = true;
                    }
                    break;
            }
            return null;
        }
    }
}
