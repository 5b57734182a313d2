using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using HydroLinkProtocol;

namespace SensorClass
{
    public partial class Sensor
    {
        /// <summary>
        /// True for a sensor made without a link: property setters then store locally and send
        /// nothing.
        /// </summary>
        bool demo;
        TaskQueue taskqueue;
        bool sensorcommandsent;
        BackgroundWorker TaskHandler;
        // Writes always use "." as the decimal separator, whatever the current culture.
        static readonly IFormatProvider UKDecimalSeperator = new CultureInfo("en-GB", false);

        /// <summary>
        /// A sensor without a link, used as an empty placeholder. Its queue is never worked.
        /// </summary>
        public Sensor()
        {
            demo = true;
            SetSensorConfig(firmwareversion, producttype);
            taskqueue = new TaskQueue(this);
        }

        public Sensor(HydroLink Link, HydroLink.SensorInfo Info, int Timeout)
            : this(Link, Info, Timeout, 0)
        {
        }

        /// <summary>
        /// Takes the identity the link found at Info.Address, so nothing is read here. The last
        /// argument is the transaction number sent with every message.
        /// </summary>
        public Sensor(HydroLink Link, HydroLink.SensorInfo Info, int Timeout, int TransactionNumber)
        {
            hydrolinkcomms = Link;
            sensoraddress = Info.Address;
            sensortimeout = (uint)Timeout;
            txnum = TransactionNumber;
            id = Info.SensorID;
            sensorname = Info.Name;
            firmwareversion = Info.FirmwareVersion;
            producttype = Info.ProductType;
            SetSensorConfig(firmwareversion, producttype);

            taskqueue = new TaskQueue(this);
            TaskHandler = new BackgroundWorker();
            TaskHandler.DoWork += TaskHandler_DoWork;
            TaskHandler.RunWorkerCompleted += TaskHandler_RunWorkerCompleted;
            running = true;
        }

        /// <summary>
        /// The task queue. Adding a task starts the worker when it is idle; the worker restarts
        /// itself while tasks are left, so an idle sensor costs no thread.
        /// </summary>
        class TaskQueue : List<SensorUpdate>
        {
            readonly Sensor owner;

            public TaskQueue(Sensor Owner)
            {
                owner = Owner;
            }

            public new void Add(SensorUpdate Task)
            {
                base.Add(Task);
                try
                {
                    if (owner.TaskHandler != null && owner.running && !owner.TaskHandler.IsBusy)
                        owner.TaskHandler.RunWorkerAsync();
                }
                catch (InvalidOperationException)
                {
                    // Another thread started it first.
                }
            }
        }

        /// <summary>
        /// Sends a private (binary) message with a one-byte command: 1 resonator parameters,
        /// 2 resonator graph, 3 signal parameters, 4 hardware status, 5 min/max temperature,
        /// 6 set station, 7 write flash page, 8 update flash, 9 and 10 store and restore the
        /// factory configuration, 11 hardware diagnostic mode. Like ActionToSensor, a link
        /// failure gives "-99" and an exception gives "?".
        /// </summary>
        protected object PrivateSensor(int Parameter)
        {
            return PrivateSensor(Parameter, "");
        }

        protected object PrivateSensor(int Parameter, string value)
        {
            try
            {
                HLStatus = hydrolinkcomms.SendMessage(sensoraddress, txnum, HydroLink.MessageType.BinaryRead, Parameter, value, out data, sensortimeout);
                if (HLStatus != HydroLink.HLSTATUS.SUCCESS)
                {
                    errortext = hydrolinkcomms.ErrorText;
                    return "-99";
                }
                errortext = "";
                return data;
            }
            catch
            {
                errortext = "Parameter " + Convert.ToString(Parameter) + " Private Exception";
                return "?";
            }
        }

        /// <summary>
        /// Reply "!" is success; anything else fails.
        /// </summary>
        HS_STATUS PrivateCommand(int Command, string value)
        {
            return (string)PrivateSensor(Command, value) == "!" ? HS_STATUS.HS_SUCCESS : HS_STATUS.HS_FAIL;
        }

        /// <summary>
        /// Writes one 128-byte firmware page; each char of PageData carries one byte.
        /// </summary>
        public HS_STATUS PrivateWriteFlash(int PageNumber, string PageData)
        {
            return PrivateCommand(7, PageNumber.ToString() + " " + PageData);
        }

        /// <summary>
        /// Commits the written pages to the sensor's program flash.
        /// </summary>
        public HS_STATUS PrivateUpdateFlash(string Confirmation)
        {
            return PrivateCommand(8, Confirmation);
        }

        /// <summary>
        /// Whitespace-separated numbers: raw, filtered and average moisture, the same for
        /// unscaled, then electronics, resonator and material temperature and averaging status.
        /// </summary>
        public string PrivateSignalParameters()
        {
            signalparameters = (string)PrivateSensor(3);
            return signalparameters;
        }

        /// <summary>
        /// Fixed 10-character columns, read through ResonatorParameters.
        /// </summary>
        public string PrivateResonatorParameters()
        {
            resonatorparameters = (string)PrivateSensor(1);
            return resonatorparameters;
        }

        /// <summary>
        /// One char per graph sample, read through ResonatorGraph.
        /// </summary>
        public string PrivateResonatorGraph(int GraphDefinition)
        {
            resonatorgraph = (string)PrivateSensor(2, GraphDefinition.ToString());
            return resonatorgraph;
        }

        /// <summary>
        /// "min max" temperatures; both also go to MinimumTemperature and MaximumTemperature.
        /// </summary>
        public string PrivateReadMinMaxTemp()
        {
            minmaxtemp = (string)PrivateSensor(5);
            string[] temps = Regex.Split(minmaxtemp.Trim(), @"\s+");
            if (temps.Length >= 2)
            {
                double.TryParse(temps[0], NumberStyles.Float, UKDecimalSeperator, out mintemp);
                double.TryParse(temps[1], NumberStyles.Float, UKDecimalSeperator, out maxtemp);
            }
            return minmaxtemp;
        }

        /// <summary>
        /// Six integers: VCO Hz, RF level, reference, then the electronics temperature, resonator
        /// temperature and supply ADC values.
        /// </summary>
        public string PrivateReadHardwareStatus()
        {
            hardwarestatus = (string)PrivateSensor(4);
            return hardwarestatus;
        }

        /// <summary>
        /// Gives the sensor with this ID a new address and name.
        /// </summary>
        public HS_STATUS PrivateSetStation(string SensorID, int NewAddress, string NewName)
        {
            if (PrivateCommand(6, SensorID + " " + NewAddress.ToString() + " " + NewName) != HS_STATUS.HS_SUCCESS)
                return HS_STATUS.HS_FAIL;
            sensoraddress = NewAddress;
            sensorname = NewName;
            return HS_STATUS.HS_SUCCESS;
        }

        /// <summary>
        /// Keeps the present configuration as the factory one.
        /// </summary>
        public HS_STATUS PrivateStoreFactoryConfiguration(string SensorID)
        {
            return PrivateCommand(9, SensorID);
        }

        /// <summary>
        /// Puts the factory configuration back.
        /// </summary>
        public HS_STATUS PrivateRestoreFactoryConfiguration(string SensorID)
        {
            return PrivateCommand(10, SensorID);
        }

        /// <summary>
        /// Switches the sensor into hardware diagnostic mode once, without the timer that keeps
        /// it there.
        /// </summary>
        public void SetHardwareDiagnosticNoTimer()
        {
            hardwarediagnostic = PrivateCommand(11, "") == HS_STATUS.HS_SUCCESS;
        }

        /// <summary>
        /// Reads a trend buffer and gives its samples, each a big-endian signed 16-bit value in
        /// hundredths. A failed read gives an empty list.
        /// </summary>
        public List<double> ReadSensorTrendByParameterNumber(int ParameterNumber, Mode ModeRequired)
        {
            byte[] trend = ReadSensorByteArray(ParameterNumber, ModeRequired);
            List<double> values = new List<double>();
            for (int i = 0; trend.Length > 1 && i + 1 < trend.Length; i += 2)
            {
                values.Add((short)((trend[i] << 8) + trend[i + 1]) / 100.0);
            }
            return values;
        }
    }
}
