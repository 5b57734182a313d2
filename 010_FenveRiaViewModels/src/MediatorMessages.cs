using System;

namespace FenveRia.ViewModels
{
    /// <summary>
    /// Mediator message names; each value is the name itself, the same literal other senders and
    /// sinks use.
    /// </summary>
    public static class MediatorMessages
    {
        public const String AddSensorsToTreeRequest = "AddSensorsToTreeRequest";
        public const String ClearSensorsRequest = "ClearSensorsRequest";
        public const String ConfigureAdapterRequest = "ConfigureAdapterRequest";
        public const String DisconnectSensorRequest = "DisconnectSensorRequest";
        public const String SensorCommsCredentialsChanged = "SensorCommsCredentialsChanged";
    }
}
