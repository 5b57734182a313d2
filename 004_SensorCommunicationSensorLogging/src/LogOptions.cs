/*
 * Declares the hold states that gate hold-only logging in SensorTrendMarshal, and the log
 * variables whose names become XML element names and reflected property names.
 */
namespace SensorCommunication.SensorLogging
{
    public enum AverageHoldState
    {
        Averaging,
        Held,
        HeldAndLogged,
    }

    public enum LogOptions : int
    {
        RawMoisture = 101,
        RawUnscaled = 100,
        FilteredMoisture = 103,
        FilteredUnscaled = 102,
        AverageMoisture = 105,
        AverageUnscaled = 104,
        ElectronicsTemperature = 6,
        ResonatorTemperature = 7,
        MaterialTemperature = 8,
        ModeF = 9,
        ModeA = 10,
        ModeE = 11,
        ModeI = 12,
        ModeV = 13,


    };
    
}
