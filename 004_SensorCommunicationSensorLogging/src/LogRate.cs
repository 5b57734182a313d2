/*
 * Logging intervals shown in the text log header; the timed entries hold their length in
 * milliseconds.
 */
namespace SensorCommunication.SensorLogging
{
    public enum LogRate
    {

        Raw = 1500,
        OneSecond = 1000,

        FiveSeconds = 5000,
        TenSeconds = 10000,

        OneMinute = 60000,
        TenMinutes = 600000,
        ThirtyMinutes = 1800000,
        SixtyMinutes = 3600000,




    }
}
