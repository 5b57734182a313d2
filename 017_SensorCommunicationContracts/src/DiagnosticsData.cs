/*
 * Diagnostic snapshot of a resonator: a list of graph points, uncompensated frequency, bandwidth,
 * amplitude and reference, compensated frequency and amplitude, an RF signal level and three
 * temperatures, all sent as one data contract.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows;

namespace SensorCommunication.Contracts
{
    [DataContract(Namespace = "http://schemas.sensorvendor.example/sensorcommunicationservicelibrary")]
    public class DiagnosticsData
    {
        /// <summary>
        /// Point is the WPF System.Windows.Point type, so this contract depends on the WindowsBase
        /// assembly; the list stays null until a caller assigns one, since no constructor creates
        /// it.
        /// </summary>
        [DataMember]
        public List<Point> ResonatorGraphData
        { get; set; }
        [DataMember]
        public double UncompensatedFrequency
        { get; set; }
        [DataMember]
        public double UncompensatedBandwidth
        { get; set; }
        [DataMember]
        public double UncompensatedAmplitude
        { get; set; }
        [DataMember]
        public double UncompensatedReference
        { get; set; }
        /// <summary>
        /// The compensated set carries only frequency and amplitude, with no bandwidth or reference
        /// counterpart to the uncompensated members.
        /// </summary>
        [DataMember]
        public double CompensatedFrequency
        { get; set; }
        [DataMember]
        public double CompensatedAmplitude
        { get; set; }
        [DataMember]
        public double RFSignalLevel
        { get; set; }
        [DataMember]
        public double ElectronicsTemperature
        { get; set; }
        [DataMember]
        public double ResonatorTemperature
        { get; set; }
        [DataMember]
        public double MaterialTemperature
        { get; set; }
    }
}
