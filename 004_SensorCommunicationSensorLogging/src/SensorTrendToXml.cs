/*
 * Keeps an XML log in memory and on disk. The constructor writes a skeleton root holding the
 * creation time and log rate, reloads it as an XmlDocument, and adds one Sensor_<ID> element per
 * sensor with its settings and an empty Data element. The WriteLogEntries overloads append LogItem
 * elements under that Data element and save the whole document after every call. They read each
 * value by reflection from the property whose name matches the requested option. A sensor that has
 * no element yet is added on its first write.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using SensorCommunication.Contracts;

namespace SensorCommunication.SensorLogging
{
    public class SensorTrendToXml
    {

        #region Constructors
        public SensorTrendToXml(string fileName, List<SensorConfiguration> sensorList, long logRate )
        {
            
            this.FileName = fileName;
            // XmlWriter.Create overwrites any existing file of this name, so each instance starts
            // a new log.
            using (XmlWriter writer = XmlWriter.Create(FileName))
            {

                // True marks the declaration standalone.
                writer.WriteStartDocument(true);
                writer.WriteStartElement("DalvevioSensorLog");
                writer.WriteElementString("Date",DateTime.Now.ToString());
                writer.WriteElementString("LogRate", logRate.ToString());
                writer.WriteFullEndElement();
                writer.WriteEndDocument();

            }

            this.LogFile = new XmlDocument();
            // The skeleton is read back so later edits go through the DOM; the file is saved after
            // each sensor and once more at the end.
            LogFile.Load(FileName);
            foreach (SensorConfiguration sensor in sensorList)
            {
                CreateSensor(sensor);
            }
            LogFile.Save(this.FileName);
        }

       

        #endregion

        #region Properties

        public string FileName { get; set; }
        public XmlDocument LogFile { get; private set; }

        #endregion
        #region Public Methods


        public void CreateSensor(SensorConfiguration sensor)
        {
            // The sensor ID becomes part of an element name, so it must form a valid XML name.
            // Calling this twice for one ID adds a second element, and later XPath lookups reach
            // only the first.
            XmlNode sensorNode = LogFile.SelectSingleNode("/DalvevioSensorLog").AppendChild(LogFile.CreateElement("Sensor_" + sensor.ID));

            XmlElement subElement = LogFile.CreateElement("Address");
            subElement.InnerText = sensor.SensorAddress.ToString();
            sensorNode.AppendChild(subElement);

            subElement = LogFile.CreateElement("SensorName");
            subElement.InnerText = sensor.SensorName;
            sensorNode.AppendChild(subElement);

            subElement = LogFile.CreateElement("Firmware");
            subElement.InnerText = sensor.FirmwareVersion;
            sensorNode.AppendChild(subElement);

            subElement = LogFile.CreateElement("FilteringTime");
            subElement.InnerText = sensor.SmoothingTime.ToString();
            sensorNode.AppendChild(subElement);

            subElement = LogFile.CreateElement("DSPSetting");
            subElement.InnerText = sensor.DSPType.ToString();
            sensorNode.AppendChild(subElement);

            subElement = LogFile.CreateElement("PositiveSlewRate");
            subElement.InnerText = sensor.PositiveSlew.ToString();
            sensorNode.AppendChild(subElement);

            subElement = LogFile.CreateElement("NegativeSlewRate");
            subElement.InnerText = sensor.NegativeSlew.ToString();
            sensorNode.AppendChild(subElement);

            subElement = LogFile.CreateElement("UnscaledType");
            subElement.InnerText = sensor.UnscaledType.ToString();
            sensorNode.AppendChild(subElement);

            subElement = LogFile.CreateElement("Data");
            // Marking the element non-empty serialises Data as an open and close tag pair rather
            // than a self-closing tag.
            subElement.IsEmpty = false;
            sensorNode.AppendChild(subElement);

            LogFile.Save(FileName);

        }

        public void WriteLogEntries(SensorTrend trend, ObservableCollection<LogOptions> logOptionsToRecord)
        {

            // GetElementsByTagName searches the whole document for the sensor element. If it is
            // absent, the element is created and the method calls itself once, and that call takes
            // this branch.
            if (this.LogFile.GetElementsByTagName("Sensor_" + trend.Probe.ID).Count > 0)
            {
                XmlNode log = LogFile.SelectSingleNode("/DalvevioSensorLog/Sensor_" + trend.Probe.ID + "/Data");
                foreach (KeyValuePair<DateTime, SensorTrendItem> item in trend.Data)
                {
                    XmlNode point = log.AppendChild(LogFile.CreateElement("LogItem"));

                    // The custom format puts the current culture's date separator in place of each
                    // '/', and ff keeps hundredths, so 14:05:09.123 is written with the time
                    // 14:05:09.12.
                    XmlElement subElement = LogFile.CreateElement("Time");
                    // H is a 24-hour clock, so morning and afternoon times stay distinct.
                    subElement.InnerText = item.Key.ToString("dd/MM/yyyy H:mm:ss.ff");
                    point.AppendChild(subElement);
                    // Each option's enum name must equal a public property of the stored item; a
                    // name with no such property makes GetProperty return null and the call throw.
                    foreach (LogOptions option in logOptionsToRecord)
                    {
                        subElement = LogFile.CreateElement(option.ToString());
                        subElement.InnerText = item.Value.GetType().GetProperty(option.ToString()).GetValue(item.Value, null).ToString();
                        point.AppendChild(subElement);
                    }
                }
                // Saving rewrites the whole file, so every call's cost grows with the log's size.
                LogFile.Save(FileName);
            }
            else
            {
                CreateSensor(trend.Probe);
                WriteLogEntries(trend, logOptionsToRecord);

            }
        }

        /// <summary>
        /// Writes a single reading of live parameters. Each name in parametersToLog must match a
        /// public property of the value, and it becomes the element name.
        /// </summary>
        public void WriteLogEntries(SensorConfiguration SensorToLog,KeyValuePair<DateTime, CommonLiveParameters> data, List<String> parametersToLog)
        {
            if (this.LogFile.GetElementsByTagName("Sensor_" + SensorToLog.ID).Count > 0)
            {
                XmlNode log = LogFile.SelectSingleNode("/DalvevioSensorLog/Sensor_" + SensorToLog.ID + "/Data");
                
                XmlNode point = log.AppendChild(LogFile.CreateElement("LogItem"));

                XmlElement subElement = LogFile.CreateElement("Time");
                subElement.InnerText = data.Key.ToString("dd/MM/yyyy H:mm:ss.ff");
                point.AppendChild(subElement);
                foreach (String option in parametersToLog)
                {
                    subElement = LogFile.CreateElement(option.ToString());
                    subElement.InnerText = data.Value.GetType().GetProperty(option.ToString()).GetValue(data.Value, null).ToString();
                    point.AppendChild(subElement);
                }
                LogFile.Save(FileName);
            }
            else
            {
                CreateSensor(SensorToLog);
                WriteLogEntries(SensorToLog, data, parametersToLog);

            }
        }


        /// <summary>
        /// Works like the list overload but records exactly one named parameter per LogItem.
        /// </summary>
        public void WriteLogEntries(SensorConfiguration SensorToLog, KeyValuePair<DateTime, CommonLiveParameters> data, String logOptionToRecord)
        {
            if (this.LogFile.GetElementsByTagName("Sensor_" + SensorToLog.ID).Count > 0)
            {
                XmlNode log = LogFile.SelectSingleNode("/DalvevioSensorLog/Sensor_" + SensorToLog.ID + "/Data");

                XmlNode point = log.AppendChild(LogFile.CreateElement("LogItem"));

                XmlElement subElement = LogFile.CreateElement("Time");
                subElement.InnerText = data.Key.ToString("dd/MM/yyyy H:mm:ss.ff");
                point.AppendChild(subElement);

                subElement = LogFile.CreateElement(logOptionToRecord.ToString());
                subElement.InnerText = data.Value.GetType().GetProperty(logOptionToRecord.ToString()).GetValue(data.Value, null).ToString();
                point.AppendChild(subElement);
                LogFile.Save(FileName);
            }
            else
            {
                CreateSensor(SensorToLog);
                WriteLogEntries(SensorToLog, data,logOptionToRecord);

            }
        }

     
        #endregion

    }

}
