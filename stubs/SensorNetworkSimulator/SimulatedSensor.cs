// Stand-in for one HydroLink moisture sensor: its parameter table and answers (part of the
// SensorNetworkSimulator stand-in, see Program.cs).
//
// Values are stored per parameter and per key. The key is what a read or write names besides the
// value: a mode letter ("F", "A", "V", "E", "I"), a table and a mode ("1 A"), a table ("1"), or a
// table and point (305). A leading table 0 is dropped, so "0 F" is "F" and "0" is the plain
// value; a key that holds nothing falls back to the plain value.
// Live values come from a slowly moving unscaled reading u and the stored calibration of each
// mode: moisture = A + B*u + C*u*u (parameters 1, 2, 3). Trend buffers are 64 samples of u, each
// a big-endian signed 16-bit value in hundredths. The data logs and short measurements are eight
// records of the newest samples. Run time counts from the start, in minutes; the event log holds
// no events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SensorNetworkSimulator
{
    class SimulatedSensor
    {
        const string Modes = "FAVEI";
        // Parameters that take text with spaces as one value
        static readonly int[] TextParameters = { 6, 29, 41, 326 };
        // Written with a table first: "<table> <text>" or "<table> <point> <record>"
        static readonly int[] TableTextParameters = { 303, 304 };
        static readonly int[] ReadOnlyParameters = { 32, 33, 34, 36, 42, 43, 50, 51, 68, 69, 78, 306, 308, 309, 310 };
        // The parameters 016's Sensor reads and writes, with a sensible start value. 27-40, 49,
        // 50 and 123 double as the sig-proc settings that Sensor.4 sends by Parameter ordinal.
        static readonly Dictionary<int, string> Defaults = new Dictionary<int, string>
        {
            {1, "0"}, {2, "0.2"}, {3, "0"}, {4, "0"}, {5, "0"}, {6, "0"}, {7, "0"}, {8, "20"},
            {9, "0"}, {10, "800"}, {11, "820"}, {12, "0"}, {24, "0"}, {25, "0"}, {26, "0"},
            {27, "0"}, {28, "0"}, {29, "0"}, {30, "0"}, {31, "0"}, {32, "0"}, {34, "12"},
            {35, "0"}, {36, "0"}, {37, "0"}, {38, "0"}, {39, "3000"}, {40, "3100"}, {42, "15.5"},
            {43, "35.5"}, {47, "1"}, {49, "0"}, {51, "A5F3"}, {52, "0"}, {53, "0"}, {54, "0"},
            {55, "0"}, {56, "0"}, {57, "0"}, {58, "0"}, {59, "0"}, {68, "0"},
            {70, "0"}, {73, "0"}, {77, "0"}, {79, "0"}, {123, "0"}, {300, "10"}, {301, "0"},
            {302, "100"}, {303, "Default"}, {304, "00000000-0000-0000-0000-000000000000"},
            {307, "0"}, {308, "0"}, {309, "18.5"}, {310, "40.5"}, {320, "0"}, {323, "0"},
            {324, "0"}, {326, "0"}, {327, "0"}, {328, "0"}, {329, "9600"}, {330, "0"},
            {331, "1"}, {335, "0"}
        };

        public int Address;
        Dictionary<int, Dictionary<string, string>> table = new Dictionary<int, Dictionary<string, string>>();
        Dictionary<int, Dictionary<string, string>> backup;
        Dictionary<int, Dictionary<string, string>> factory;
        readonly DateTime started = DateTime.Now;

        /// <summary>
        /// From "ADDRESS,ID,NAME,FIRMWARE,PRODUCTTYPE".
        /// </summary>
        public SimulatedSensor(string[] settings)
        {
            Address = Convert.ToInt32(settings[0]);
            foreach (KeyValuePair<int, string> item in Defaults)
                Store(item.Key, "", item.Value);
            Store(33, "", settings[1]);
            Store(41, "", settings[2]);
            Store(50, "", settings[3]);
            Store(78, "", settings[4]);
        }

        public string Describe()
        {
            return Lookup(33, "") + " \"" + Lookup(41, "") + "\" " + Lookup(50, "") + " type " + Lookup(78, "");
        }

        /// <summary>
        /// The data of the reply to one request, with the reply type ('D').
        /// </summary>
        public string Answer(char RequestType, int Parameter, string Message, out char ReplyType)
        {
            ReplyType = 'D';
            List<string> tokens = Message.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            string answer;
            switch (RequestType)
            {
                case 'R': answer = Read(Parameter, tokens); break;
                case 'W': answer = Write(Parameter, Message, tokens); break;
                case 'A': answer = Action(Parameter, tokens); break;
                case 'P': answer = Private(Parameter, Message, tokens); break;
                default: answer = null; break;
            }
            return answer ?? "?";
        }

        string Read(int Parameter, List<string> tokens)
        {
            char mode = tokens.Count > 0 && tokens.Last().Length == 1 && Modes.Contains(tokens.Last()[0]) ? tokens.Last()[0] : 'F';
            if (Parameter >= 112 && Parameter <= 116 && Parameter != 115)
                return Log(Parameter, mode);
            if ((Parameter >= 80 && Parameter <= 91) || (Parameter >= 95 && Parameter <= 119))
                return Trend(mode);
            switch (Parameter)
            {
                case 45: return Text(Unscaled(mode, 0) * 0.8);
                case 46: return Text(Unscaled(mode, 5) * 0.8);
                case 60: return Text(Moisture(mode, 0));
                case 61: return Text(Moisture(mode, 5));
                case 62: return Text(Moisture(mode, 30));
                case 63: return Text(Unscaled(mode, 0));
                case 64: return Text(Unscaled(mode, 5));
                case 65: return Text(Unscaled(mode, 30));
                case 66: return "32.5";
                case 67: return "28.0";
                case 75: return "21.5";
                case 71: return Text(Unscaled(mode, 30));
                case 72: return Text(Math.Abs(Unscaled(mode, 0) - Unscaled(mode, 30)));
                case 74:
                    double u = Unscaled(mode, 0);
                    return Text(Number(25, "") + Number(26, "") * u + Number(27, "") * u * u + Number(28, "") * u * u * u);
                case 76: return "0";
                // Status flags, one digit each; the seventh and eighth are digital input 1 and IO 2.
                case 69: return "000000" + Lookup(32, "") + Lookup(35, "") + "000000";
                case 306: return ((int)(DateTime.Now - started).TotalMinutes).ToString();
                // Minutes run, event word, corrupt count, flash writes, reset count, reset cause
                case 314: return Read(306, tokens) + " 0 0 0 0 0";
                case 315: return SignalParameters(mode);
                case 316:
                    return Lookup(5, "") + " " + OutputVariable(6) + " " + OutputVariable(29) + " " + Lookup(7, "") + " "
                        + Lookup(8, "") + " " + Lookup(9, "") + " " + Lookup(24, "") + " 0 0";
                case 317:
                    return string.Join(" ", new[] { 28, 29, 31, 32, 77, 33, 34, 35, 36, 37, 38, 123, 300, 0, 302, 301, 38, 47 }
                        .Select(x => Text(Number(x, ""))));
                case 319:
                    return string.Join(" ", (Modes + " ").Select(m => Text(Number(1, m.ToString().Trim())) + " "
                        + Text(Number(2, m.ToString().Trim())) + " " + Text(Number(3, m.ToString().Trim()))));
                case 321:
                    return string.Join(" ", Modes.Select(m => Text(Unscaled(m, 0)) + " " + Text(Unscaled(m, 5)) + " " + Text(Unscaled(m, 30))))
                        + " 32.5 28.0 21.5 " + Lookup(68, "");
                case 322:
                    return string.Join(" ", Modes.Select(m => Text(Moisture(m, 0)) + " " + Text(Moisture(m, 5)) + " " + Text(Moisture(m, 30))))
                        + " 32.5 28.0 21.5 " + Lookup(68, "");
                case 325:
                    return string.Join(" ", Modes.Select(m => Text(Unscaled(m, 30)) + " " + Text(Math.Abs(Unscaled(m, 0) - Unscaled(m, 30)))))
                        + " 32 28 21 1 0 0 0 0 0";
            }
            if (Parameter == 305)
                return Lookup(305, Key(tokens)) ?? "0 0 0 0 0 0 0 0 -";
            return Lookup(Parameter, Key(tokens));
        }

        string Write(int Parameter, string Message, List<string> tokens)
        {
            if (!(table.ContainsKey(Parameter) || Parameter == 305) || ReadOnlyParameters.Contains(Parameter) || tokens.Count == 0)
                return "?";
            string key, value;
            if (TextParameters.Contains(Parameter))
            {
                key = "";
                value = string.Join(" ", tokens);
            }
            else if (TableTextParameters.Contains(Parameter))
            {
                key = tokens[0];
                value = string.Join(" ", tokens.Skip(1));
            }
            else if (Parameter == 305)
            {
                if (tokens.Count < 3)
                    return "?";
                key = tokens[0] + " " + tokens[1];
                // The record is kept as sent, so a note of spaces stays a field of its own.
                value = System.Text.RegularExpressions.Regex.Match(Message, @"^\s*\S+\s+\S+ (.*)$", System.Text.RegularExpressions.RegexOptions.Singleline).Groups[1].Value;
            }
            else
            {
                // "v", "v  F" (value in a mode), "t  F v" or " t v" (value in a table)
                bool modeLast = tokens.Count > 1 && tokens.Last().Length == 1 && Modes.Contains(tokens.Last()[0]);
                value = modeLast ? tokens[0] : tokens.Last();
                key = modeLast ? tokens.Last() : string.Join(" ", tokens.Take(tokens.Count - 1));
                double number;
                if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    return "?";
            }
            Store(Parameter, Key(key.Split(' ').ToList()), value);
            return "!";
        }

        string Action(int Parameter, List<string> tokens)
        {
            switch (Parameter)
            {
                case 1: return "!";
                case 2: Store(68, "", "0"); return "!";
                case 3: Store(68, "", "1"); return "!";
                case 4: return "0";
                case 5: return "!";
                case 13: return SetAddress(tokens, null);
                case 14: backup = Copy(table); return "!";
                case 15:
                    if (backup == null)
                        return "?";
                    table = Copy(backup);
                    return "!";
            }
            return null;
        }

        string Private(int Command, string Message, List<string> tokens)
        {
            switch (Command)
            {
                case 1:
                    double u = Unscaled('F', 0);
                    return string.Concat(new[] { 800 + u, 12.5, 3000 - u * 10, 1800, 32.5, 28.0, 810 + u, 2900 - u * 10, 2000 }
                        .Select(x => Text(x).PadLeft(10))) + "21.5".PadLeft(9);
                case 2:
                    StringBuilder graph = new StringBuilder();
                    for (int i = 0; i < 100; i++)
                        graph.Append((char)(int)(200 / (1 + Math.Pow((i - 50) / 8.0, 2))));
                    return graph.ToString();
                case 3: return SignalParameters('F');
                case 4: return "123456 2000 1800 512 498 820";
                case 5: return Lookup(42, "") + " " + Lookup(43, "");
                case 6: return SetAddress(tokens, string.Join(" ", tokens.Skip(2)));
                case 7: return tokens.Count > 0 && Message.Length > tokens[0].Length + 1 ? "!" : "?";
                case 8: return "!";
                case 9:
                case 10:
                    if (tokens.Count == 0 || tokens[0] != Lookup(33, ""))
                        return "?";
                    if (Command == 9)
                        factory = Copy(table);
                    else if (factory != null)
                        table = Copy(factory);
                    return "!";
                case 11: return "!";
            }
            return null;
        }

        /// <summary>
        /// "&lt;id&gt; &lt;new address&gt;" (and a new name for the station message).
        /// </summary>
        string SetAddress(List<string> tokens, string Name)
        {
            int address;
            if (tokens.Count < 2 || tokens[0] != Lookup(33, "") || !int.TryParse(tokens[1], out address))
                return "?";
            Address = address;
            if (!string.IsNullOrEmpty(Name))
                Store(41, "", Name);
            return "!";
        }

        string SignalParameters(char mode)
        {
            return Text(Moisture(mode, 0)) + " " + Text(Moisture(mode, 5)) + " " + Text(Moisture(mode, 30)) + " "
                + Text(Unscaled(mode, 0)) + " " + Text(Unscaled(mode, 5)) + " " + Text(Unscaled(mode, 30)) + " 32.5 28.0 21.5 " + Lookup(68, "");
        }

        string OutputVariable(int Parameter)
        {
            string[] parts = Lookup(Parameter, "").Split(' ');
            return parts[0] + (parts.Length > 1 ? parts[1] : "F");
        }

        string Trend(char mode)
        {
            StringBuilder trend = new StringBuilder();
            for (int i = 63; i >= 0; i--)
                Append(trend, Unscaled(mode, i * 0.04) * 100, 2);
            return trend.ToString();
        }

        /// <summary>
        /// Data log 112, extended 113, double extended 114 and short measurements 116: eight
        /// records, oldest first, of big-endian fields. Frequency and amplitude follow the sample as
        /// private message 1's do; reference, temperatures and bandwidth are its fixed values, the
        /// temperatures and bandwidth in hundredths.
        /// </summary>
        string Log(int Parameter, char mode)
        {
            StringBuilder log = new StringBuilder();
            for (int i = 7; i >= 0; i--)
            {
                double secondsAgo = i * 0.04, u = Unscaled(mode, secondsAgo);
                // Frequency and amplitude
                Append(log, 800 + u, 4);
                Append(log, 3000 - u * 10, 2);
                switch (Parameter)
                {
                    case 112: // reference, temperature
                        Append(log, 1800, 2);
                        Append(log, 3250, 2);
                        break;
                    case 113: // reference, temperature, bandwidth
                        Append(log, 1800, 2);
                        Append(log, 3250, 2);
                        Append(log, 1250, 4);
                        break;
                    case 114: // reference, temperatures, bandwidth, raw, filtered and average unscaled
                        Append(log, 1800, 2);
                        Append(log, 3250, 2);
                        Append(log, 2800, 2);
                        Append(log, 1250, 2);
                        Append(log, u * 100, 2);
                        Append(log, Unscaled(mode, secondsAgo + 5) * 100, 2);
                        Append(log, Unscaled(mode, secondsAgo + 30) * 100, 2);
                        break;
                    case 116: // electronics and resonator temperature
                        Append(log, 3250, 2);
                        Append(log, 2800, 2);
                        break;
                }
            }
            return log.ToString();
        }

        /// <summary>
        /// The value, rounded, as width big-endian bytes (two's complement when negative).
        /// </summary>
        static void Append(StringBuilder bytes, double value, int width)
        {
            long number = (long)Math.Round(value);
            for (int b = width - 1; b >= 0; b--)
                bytes.Append((char)((number >> (8 * b)) & 0xFF));
        }

        /// <summary>
        /// The unscaled reading of a mode some seconds ago: it moves around 50 over ten minutes.
        /// </summary>
        double Unscaled(char mode, double secondsAgo)
        {
            double t = (DateTime.Now - started).TotalSeconds - secondsAgo;
            return 50 + Modes.IndexOf(mode) * 2 + 10 * Math.Sin(2 * Math.PI * t / 600);
        }

        double Moisture(char mode, double secondsAgo)
        {
            double u = Unscaled(mode, secondsAgo);
            string m = mode.ToString();
            return Number(1, m) + Number(2, m) * u + Number(3, m) * u * u;
        }

        static string Text(double value)
        {
            return Math.Round(value, 3).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The stored value as a number; 0 when it is not one.
        /// </summary>
        double Number(int Parameter, string key)
        {
            double number;
            string[] parts = (Lookup(Parameter, key) ?? "").Split(' ');
            return double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 0;
        }

        static string Key(List<string> tokens)
        {
            if (tokens.Count > 0 && tokens[0] == "0")
                tokens = tokens.Skip(1).ToList();
            return string.Join(" ", tokens);
        }

        void Store(int Parameter, string key, string value)
        {
            if (!table.ContainsKey(Parameter))
                table[Parameter] = new Dictionary<string, string>();
            table[Parameter][key] = value;
        }

        string Lookup(int Parameter, string key)
        {
            Dictionary<string, string> values;
            if (!table.TryGetValue(Parameter, out values))
                return null;
            string value;
            if (values.TryGetValue(key, out value) || values.TryGetValue("", out value))
                return value;
            return null;
        }

        static Dictionary<int, Dictionary<string, string>> Copy(Dictionary<int, Dictionary<string, string>> from)
        {
            return from.ToDictionary(x => x.Key, x => new Dictionary<string, string>(x.Value));
        }
    }
}
