/*
 * Parses one space-separated event log line into run minutes, decoded event flags, corruption,
 * flash-write and reset counters, and a reset cause. The sentinel text -99 and lines with fewer
 * than six tokens leave every member at its default.
 */
using System;
using System.Runtime.Serialization;

namespace SensorCommunication.Contracts
{
    [DataContract(Namespace = "http://schemas.sensorvendor.example/sensorcommunicationservicelibrary")]
    public class EventLogEventEntry
    {
        public EventLogEventEntry()
        {
            
        }
        /// <summary>
        /// The string -99 is treated as no entry: nothing is parsed, EventDescription stays null
        /// and the counters stay 0.
        /// </summary>
        public EventLogEventEntry(string EventLogEventString)
        {
            if (EventLogEventString != "-99")
            {
                int n;

                // Splitting on each single space means two adjacent spaces produce an empty token
                // that still takes up a field position.
                string[] splitString = EventLogEventString.Split(' ');
                // Only the first six tokens are read and any extra ones are ignored. For example,
                // 120 40976 0 3 1 2 gives MinutesRun 120, the DataInvalid, Offscale and
                // RFRecalibrationError flags, CorruptCount 0, FlashWrites 3, ResetCount 1 and
                // ResestCause (ResetCause)2.
                if (splitString.Length >= 6)
                {
                    
                    this.MinutesRun = int.TryParse(splitString[0], out n) ? n : 0;
                    // An unparseable event token still yields a non-null EventDetail, with every
                    // flag false.
                    this.EventDescription = int.TryParse(splitString[1], out n) ? new EventDetail(n) : new EventDetail();
                    this.CorruptCount = int.TryParse(splitString[2], out n) ? n : 0;
                    this.FlashWrites = int.TryParse(splitString[3], out n) ? n : 0;
                    this.ResetCount = int.TryParse(splitString[4], out n) ? n : 0;
                    try
                    {
                        // An unparseable token gives (ResetCause)0; a parsed number is cast to the
                        // enum as is.
                        this.ResestCause = (ResetCause)(int.TryParse(splitString[5], out n) ? n : 0);
                    }
                    catch
                    {
                        this.ResestCause = ResetCause.IllegalInstructionEncountered; 
                    }
                }
            }
            
        }
        [DataMember]
        public int MinutesRun
        { get; set; }
        /// <summary>
        /// Neither constructor assigns ElapsedTime, so it stays null unless set elsewhere.
        /// </summary>
        [DataMember]
        public string ElapsedTime
        { get; set; }
        [DataMember]
        public EventDetail EventDescription
        { get; set; }
        [DataMember]
        public int CorruptCount
        { get; set; }
        [DataMember]
        public int FlashWrites
        { get; set; }
        [DataMember]
        public int ResetCount
        { get; set; }
        [DataMember]
        public ResetCause ResestCause
        { get; set; }
    }
}
