/*
 * Two kinds of logging run: standard logging and measurement analysis.
 */
namespace SensorCommunication.SensorLogging
{
    public enum LogType
    {
        StandardLogging,
        MeasurementAnalysis





    }
}
