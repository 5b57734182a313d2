/*
 * Reads live measurements, status values and trend buffers from a sensor over HydroLink, where
 * each value is named by a fixed parameter number. Most methods pass that number to a shared
 * helper (ReadSensorDouble, ReadSensorInt, ReadSensorString or ReadSensorByteArray), store the
 * result in a field of the partial class and return it, so those fields hold the last value
 * fetched. Overloads taking a Mode send the value to a field kept for that mode. Overloads taking
 * AddToQueue either do the direct read or append a SensorUpdate to taskqueue and return a
 * placeholder at once. The event log read calls hydrolinkcomms itself and reports failure through
 * errortext and CommsError.
 */
using System.Runtime.InteropServices;
using HydroLinkProtocol;
using System;

namespace SensorClass {
    public partial class Sensor {

        /// <summary>
        /// Reads parameter 62 in the default mode and caches it in averagemoisture. The Legacy
        /// branch of the Mode overload writes the same field, so whichever of the two ran last
        /// decides what the field holds.
        /// </summary>
        public double ReadAverageMoisture() {

            averagemoisture = ReadSensorDouble(62);
            return averagemoisture;
        }

        /// <summary>
        /// Reads parameter 62 for the given mode and stores it in that mode's own field, so
        /// readings taken in different modes don't overwrite each other. The switch has no default
        /// branch, so a Mode value outside the six listed cases is still returned but leaves every
        /// cached field unchanged.
        /// </summary>
        public double ReadAverageMoisture(Mode ModeToRead) {
            double value;      // temp variable to avoid issues caused by dummy variables
            value = ReadSensorDouble(62, ModeToRead);

            switch (ModeToRead) {

                // Standard is cached in the field whose name ends in modef, not one named after
                // Standard; the other modes each map to the field with their own suffix.
                case Mode.Standard:
                    averagemoisturemodef = value;
                    break;

                case Mode.ModeA:
                    averagemoisturemodea = value;
                    break;

                case Mode.ModeV:
                    averagemoisturemodev = value;
                    break;

                case Mode.ModeE:
                    averagemoisturemodee = value;
                    break;

                case Mode.ModeI:
                    averagemoisturemodei = value;
                    break;

                // Legacy shares averagemoisture with the parameterless overload rather than having
                // a field of its own.
                case Mode.Legacy:
                    averagemoisture = value;
                    break;

            }

            // The value is returned whether or not a case matched, so the result is the same as
            // the read even when nothing was cached.
            return (value);



        }

        /// <summary>
        /// With AddToQueue false this is just the direct read. With true nothing is sent here: a
        /// READ request for parameter 62 is appended to taskqueue and 0.0 comes back at once, so
        /// the return value is a placeholder and must not be used as a reading.
        /// </summary>
        public double ReadAverageMoisture(bool AddToQueue) {
            if (!AddToQueue) {
                return ReadAverageMoisture();
            } else {

                // SensorUpdate is a struct local declared without new, so every one of its fields
                // has to be assigned below before it can be added; dropping one of the assignments
                // would stop the code compiling.
                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                // ReturnValue starts as an empty value of the type the direct read returns: 0.0
                // here, 0 for integer reads and an empty string for string and byte-array reads.
                update.ReturnValue = 0.0;
                // SendParameter and ParamNumber describe the same value; ParamNumber matches the
                // number the direct read passes to ReadSensorDouble.
                update.SendParameter = Parameter.AVERAGEMOISTURE;
                update.ParamNumber = 62;

                // Only the request is stored. Nothing here waits for an answer or updates
                // averagemoisture; that field still holds whatever the last direct read left in
                // it.
                taskqueue.Add(update);
                return 0.0;

            }


        }

        /// <summary>
        /// Reads parameter 63 in the default mode and caches it in rawunscaled, which the Legacy
        /// branch of the Mode overload also writes.
        /// </summary>
        public double ReadRawUnscaled() {

            rawunscaled = ReadSensorDouble(63);
            return rawunscaled;


        }

        /// <summary>
        /// Same per-mode routing as ReadAverageMoisture(Mode), but for parameter 63 and the
        /// rawunscaled fields; a Mode outside the six cases is returned without being cached.
        /// </summary>
        public double ReadRawUnscaled(Mode ModeToRead) {
            double value;      // temp variable to avoid issues caused by dummy variables
            value = ReadSensorDouble(63, ModeToRead);

            switch (ModeToRead) {

                case Mode.Standard:
                    rawunscaledmodef = value;
                    break;

                case Mode.ModeA:
                    rawunscaledmodea = value;
                    break;

                case Mode.ModeV:
                    rawunscaledmodev = value;
                    break;

                case Mode.ModeE:
                    rawunscaledmodee = value;
                    break;

                case Mode.ModeI:
                    rawunscaledmodei = value;
                    break;

                case Mode.Legacy:
                    rawunscaled = value;
                    break;

            }

            return (value);
        }


        /// <summary>
        /// Queued form of the parameter 63 read; when queued it returns 0.0 straight away and
        /// leaves rawunscaled untouched.
        /// </summary>
        public double ReadRawUnscaled(bool AddToQueue) {

            if (!AddToQueue) {
                return ReadRawUnscaled();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = 0.0;
                update.SendParameter = Parameter.RAWUNSCALED;
                update.ParamNumber = 63;

                taskqueue.Add(update);
                return 0.0;

            }



        }

        /// <summary>
        /// Parameter 45 has no Mode overload, so its value only ever lands in rawunscaled2.
        /// </summary>
        public double ReadRawUnscaled2() {

            rawunscaled2 = ReadSensorDouble(45);
            return rawunscaled2;


        }

        /// <summary>
        /// With AddToQueue true, a READ request for parameter 45 is queued and the 0.0 returned is
        /// only a placeholder.
        /// </summary>
        public double ReadRawUnscaled2(bool AddToQueue) {

            if (!AddToQueue) {
                return ReadRawUnscaled2();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = 0.0;
                update.SendParameter = Parameter.RAWUNSCALED2;
                update.ParamNumber = 45;

                taskqueue.Add(update);
                return 0.0;

            }



        }

        /// <summary>
        /// Reads parameter 64 in the default mode and caches it in filteredunscaled, shared with
        /// the Legacy branch below.
        /// </summary>
        public double ReadFilteredUnscaled() {

            filteredunscaled = ReadSensorDouble(64);
            return filteredunscaled;


        }

        /// <summary>
        /// Per-mode read of parameter 64, with each mode's value kept in its own filteredunscaled
        /// field; unlisted modes are returned but not stored.
        /// </summary>
        public double ReadFilteredUnscaled(Mode ModeToRead) {
            double value;      // temp variable to avoid issues caused by dummy variables
            value = ReadSensorDouble(64, ModeToRead);

            switch (ModeToRead) {

                case Mode.Standard:
                    filteredunscaledmodef = value;
                    break;

                case Mode.ModeA:
                    filteredunscaledmodea = value;
                    break;

                case Mode.ModeV:
                    filteredunscaledmodev = value;
                    break;

                case Mode.ModeE:
                    filteredunscaledmodee = value;
                    break;

                case Mode.ModeI:
                    filteredunscaledmodei = value;
                    break;

                case Mode.Legacy:
                    filteredunscaled = value;
                    break;

            }

            return (value);
        }

        /// <summary>
        /// Queued form of the parameter 64 read; the request is appended to taskqueue and 0.0 is
        /// returned in place of a value.
        /// </summary>
        public double ReadFilteredUnscaled(bool AddToQueue) {

            if (!AddToQueue) {
                return ReadFilteredUnscaled();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = 0.0;
                update.SendParameter = Parameter.FILTEREDUNSCALED;
                update.ParamNumber = 64;

                taskqueue.Add(update);
                return 0.0;

            }
        }

        /// <summary>
        /// Parameter 46 has no per-mode variant; the result is kept only in filteredunscaled2.
        /// </summary>
        public double ReadFilteredUnscaled2() {

            filteredunscaled2 = ReadSensorDouble(46);
            return filteredunscaled2;


        }

        /// <summary>
        /// With AddToQueue true, a request for parameter 46 is queued and 0.0 is returned instead
        /// of a reading.
        /// </summary>
        public double ReadFilteredUnscaled2(bool AddToQueue) {

            if (!AddToQueue) {
                return ReadFilteredUnscaled2();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = 0.0;
                update.SendParameter = Parameter.FILTEREDUNSCALED2;
                update.ParamNumber = 46;

                taskqueue.Add(update);
                return 0.0;

            }
        }

        /// <summary>
        /// Reads parameter 65 in the default mode and caches it in averageunscaled, which
        /// Mode.Legacy also writes.
        /// </summary>
        public double ReadAverageUnscaled() {

            averageunscaled = ReadSensorDouble(65);
            return averageunscaled;


        }

        /// <summary>
        /// Per-mode read of parameter 65, following the same switch as the other Mode overloads; an
        /// unlisted Mode updates no field.
        /// </summary>
        public double ReadAverageUnscaled(Mode ModeToRead) {
            double value;      // temp variable to avoid issues caused by dummy variables
            value = ReadSensorDouble(65, ModeToRead);

            switch (ModeToRead) {

                case Mode.Standard:
                    averageunscaledmodef = value;
                    break;

                case Mode.ModeA:
                    averageunscaledmodea = value;
                    break;

                case Mode.ModeV:
                    averageunscaledmodev = value;
                    break;

                case Mode.ModeE:
                    averageunscaledmodee = value;
                    break;

                case Mode.ModeI:
                    averageunscaledmodei = value;
                    break;

                case Mode.Legacy:
                    averageunscaled = value;
                    break;

            }

            return (value);
        }


        /// <summary>
        /// Queued form of the parameter 65 read; 0.0 is returned while the request waits in
        /// taskqueue.
        /// </summary>
        public double ReadAverageUnscaled(bool AddToQueue) {

            if (!AddToQueue) {
                return ReadAverageUnscaled();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = 0.0;
                update.SendParameter = Parameter.AVERAGEUNSCALED;
                update.ParamNumber = 65;

                taskqueue.Add(update);
                return 0.0;

            }
        }



        /// <summary>
        /// Reads parameter 74 as a double and keeps it in brix; there is no Mode overload for it.
        /// </summary>
        public double ReadBRIX() {

            brix = ReadSensorDouble(74);
            return brix;


        }

        /// <summary>
        /// With AddToQueue true, parameter 74 is queued and 0.0 is returned in place of the value.
        /// </summary>
        public double ReadBRIX(bool AddToQueue) {

            if (!AddToQueue) {
                return ReadBRIX();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = 0.0;
                update.SendParameter = Parameter.BRIX;
                update.ParamNumber = 74;

                taskqueue.Add(update);
                return 0.0;

            }



        }

        /// <summary>
        /// Reads parameter 76 as a double and keeps it in strain.
        /// </summary>
        public double ReadStrain() {

            strain = ReadSensorDouble(76);
            return strain;


        }

        /// <summary>
        /// With AddToQueue true, parameter 76 is queued and 0.0 is returned at once.
        /// </summary>
        public double ReadStrain(bool AddToQueue) {

            if (!AddToQueue) {
                return ReadStrain();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = 0.0;
                update.SendParameter = Parameter.STRAIN;
                update.ParamNumber = 76;

                taskqueue.Add(update);
                return 0.0;

            }


        }

        /// <summary>
        /// Reads parameter 66 as a double and keeps it in electemp.
        /// </summary>
        public double ReadElectronicsTemperature() {

            electemp = ReadSensorDouble(66);
            return electemp;


        }

        /// <summary>
        /// With AddToQueue true, parameter 66 is queued and 0.0 is returned instead of a
        /// temperature.
        /// </summary>
        public double ReadElectronicsTemperature(bool AddToQueue) {

            if (!AddToQueue) {
                return ReadElectronicsTemperature();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = 0.0;
                update.SendParameter = Parameter.ELECTEMP;
                update.ParamNumber = 66;

                taskqueue.Add(update);
                return 0.0;
            }
        }

            /// <summary>
            /// Reads parameter 67 as a double and keeps it in restemp.
            /// </summary>
            public double ReadResonatorTemperature() {

                restemp = ReadSensorDouble(67);
                return restemp;

            }


            /// <summary>
            /// With AddToQueue true, parameter 67 is queued and 0.0 is returned as a placeholder.
            /// </summary>
            public double ReadResonatorTemperature(bool AddToQueue) {

            if (!AddToQueue) {
                return ReadResonatorTemperature();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = 0.0;
                update.SendParameter = Parameter.RESTEMP;
                update.ParamNumber = 67;

                taskqueue.Add(update);
                return 0.0;

            }


        }

        /// <summary>
        /// For the five listed configurations (NONE, HP02V2, HM05V1PRE15, HM05V1POST15 and HM06) it
        /// returns CommsError without contacting the sensor and leaves mattemp as it was. Every
        /// other configuration goes on to read parameter 75.
        /// </summary>
        public double ReadMaterialTemperature() {

            if ((customconfigs == SensorConfig.NONE) || (customconfigs == SensorConfig.HP02V2) ||( customconfigs == SensorConfig.HM05V1PRE15)
                || (customconfigs == SensorConfig.HM05V1POST15) || (customconfigs == SensorConfig.HM06))
                return (CommsError);

            // Reached only when customconfigs is none of the five values checked above.
            mattemp = ReadSensorDouble(75);
            return mattemp;


        }

        /// <summary>
        /// The queued path does not repeat the customconfigs check in ReadMaterialTemperature(); it
        /// enqueues parameter 75 whatever the configuration is.
        /// </summary>
        public double ReadMaterialTemperature(bool AddToQueue) {

            if (!AddToQueue) {
                return ReadMaterialTemperature();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = 0.0;
                update.SendParameter = Parameter.MATTEMP;
                update.ParamNumber = 75;

                taskqueue.Add(update);
                return 0.0;

            }
        }

        /// <summary>
        /// Reads parameter 42 as a double and keeps it in mintemp.
        /// </summary>
        public double ReadMinimumTemperature() {

            mintemp = ReadSensorDouble(42);
            return mintemp;


        }

        /// <summary>
        /// With AddToQueue true, parameter 42 is queued; ReturnValue is set to the integer 0 here,
        /// and 0.0 is returned to the caller.
        /// </summary>
        public double ReadMinimumTemperature(bool AddToQueue) {

            if (!AddToQueue) {
                return ReadMinimumTemperature();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = 0;
                update.SendParameter = Parameter.MINTEMP;
                update.ParamNumber = 42;

                taskqueue.Add(update);
                return 0.0;

            }
        }

        /// <summary>
        /// Reads parameter 43 as a double and keeps it in maxtemp.
        /// </summary>
        public double ReadMaximumTemperature() {

            maxtemp = ReadSensorDouble(43);
            return maxtemp;


        }

        /// <summary>
        /// With AddToQueue true, parameter 43 is queued and 0.0 is returned at once.
        /// </summary>
        public double ReadMaximumTemperature(bool AddToQueue) {

            if (!AddToQueue) {
                return ReadMaximumTemperature();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = 0;
                update.SendParameter = Parameter.MAXTEMP;
                update.ParamNumber = 43;

                taskqueue.Add(update);
                return 0.0;

            }
        }

        /// <summary>
        /// Reads parameter 310 and returns it; the value is also kept in maxtemp, replacing
        /// whatever an earlier read had left there.
        /// </summary>
        public double ReadMaximumResonatorTemperature() {

            maxtemp = ReadSensorDouble(310);
            return maxtemp;


        }


        /// <summary>
        /// Reads parameter 309 and returns it; the value is also kept in maxtemp, so a later read
        /// of 43 or 310 replaces it.
        /// </summary>
        public double ReadMinimumResonatorTemperature() {

            maxtemp = ReadSensorDouble(309);
            return maxtemp;


        }



        /// <summary>
        /// Reads parameter 68 as an integer and keeps it in averagingstatus.
        /// </summary>
        public int ReadAveragingStatus() {

            averagingstatus = ReadSensorInt(68);
            return averagingstatus;


        }

        /// <summary>
        /// Reads parameter 306 as an integer and keeps it in runtime; there is no queued overload.
        /// </summary>
        public int ReadRunTime() {

            runtime = ReadSensorInt(306);
            return runtime;


        }

        /// <summary>
        /// Returns one event log entry as the raw string the sensor sends back. On failure the
        /// result is CommsError formatted as text, with the reason left in errortext, so callers
        /// must compare against that text rather than test a number.
        /// </summary>
        public string ReadEventLogEntry(int EventEntryNumber) {

            double value;

            // Only firmware that reports multi-mode or mode-restricted support is asked; for any
            // other firmware no message is sent and the else branch returns the error string.
            if ( IsMultiMode  || IsModeRestricted) {
               


                try {


                    // Sends a READ for parameter 314 with the entry number as its argument,
                    // prefixed by a space, passing sensortimeout. The status goes into the shared
                    // HLStatus field and the reply into the shared data field, both of which other
                    // reads may also set.
                    HLStatus = hydrolinkcomms.SendMessage(sensoraddress, txnum, HydroLink.MessageType.READ, 314,
                        " " + EventEntryNumber.ToString(), out data, sensortimeout);
                    // A status other than OK, or a null reply, counts as failure: the comms
                    // layer's error text is copied and CommsError is returned as a string.
                    if (HLStatus != HydroLink.HLSTATUS.OK || data == null) {
                        errortext = hydrolinkcomms.ErrorText;
                       
                        value = CommsError;
                        return (value.ToString());
                    }

                    // errortext is cleared on success so that a message left by an earlier failure
                    // is not taken to belong to this read.
                    errortext = "";
                    // The reply is returned as received, without parsing or checking its length.
                    return data;
                }
                catch {
                    // Any exception thrown during the send is turned into the same CommsError
                    // string, with errortext naming the entry number that was asked for.
                    errortext = "Parameter " + Convert.ToString(EventEntryNumber) + " Read Exception";

                
                    value = CommsError;
                    return (value.ToString());
                }

            }  else {

                // Firmware that is neither multi-mode nor mode-restricted gets this fixed message
                // and the CommsError string.
                errortext = "Not supported In this firmware version";

                value = CommsError;
                return (value.ToString());

            }


        }


        /// <summary>
        /// With AddToQueue true, parameter 68 is queued and the integer 0 is returned in place of a
        /// status.
        /// </summary>
        public int ReadAveragingStatus(bool AddToQueue) {

            if (!AddToQueue) {
                return ReadAveragingStatus();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = 0;
                update.SendParameter = Parameter.AVERAGINGSTATUS;
                update.ParamNumber = 68;

                taskqueue.Add(update);
                return 0;

            }
        }

        /// <summary>
        /// Reads parameter 69 as a string. String.Copy gives sensorstatus its own string instance,
        /// and it throws ArgumentNullException if the read hands it null.
        /// </summary>
        public string ReadSensorStatus() {

            sensorstatus = String.Copy(ReadSensorString(69));
            return sensorstatus;


        }



        /// <summary>
        /// With AddToQueue true, a request with ParamNumber 69 is queued and an empty string is
        /// returned instead of the status text.
        /// </summary>
        public string ReadSensorStatus(bool AddToQueue) {

            if (!AddToQueue) {
                return ReadSensorStatus();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = "";
                update.SendParameter = Parameter.AVERAGINGSTATUS;
                update.ParamNumber = 69;

                taskqueue.Add(update);
                return "";

            }

        }

        /// <summary>
        /// Reads parameter 71 as a double and keeps it in autotrackvalue.
        /// </summary>
        public double ReadAutotrackValue() {

            autotrackvalue = ReadSensorDouble(71);
            return autotrackvalue;


        }

        /// <summary>
        /// With AddToQueue true, parameter 71 is queued and 0.0 is returned at once.
        /// </summary>
        public double ReadAutotrackValue(bool AddToQueue) {

            if (!AddToQueue) {
                return ReadAutotrackValue();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = 0.0;
                update.SendParameter = Parameter.AUTOTRACKVALUE;
                update.ParamNumber = 71;

                taskqueue.Add(update);
                return 0.0;

            }


        }

        /// <summary>
        /// Reads parameter 72 as a double and keeps it in autotrackdeviation.
        /// </summary>
        public double ReadAutotrackDeviation() {

            autotrackdeviation = ReadSensorDouble(72);
            return autotrackdeviation;


        }

        /// <summary>
        /// With AddToQueue true, parameter 72 is queued and 0.0 is returned as a placeholder.
        /// </summary>
        public double ReadAutotrackDeviation(bool AddToQueue) {

            if (!AddToQueue) {
                return ReadAutotrackDeviation();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = 0.0;
                update.SendParameter = Parameter.AUTOTRACKDEVIATION;
                update.ParamNumber = 72;

                taskqueue.Add(update);
                return 0.0;

            }


        }

        /// <summary>
        /// Reads parameter 315 for an explicit mode and keeps the copied string in
        /// signalparameters; it has no default-mode or queued overload, and the same String.Copy
        /// null rule applies.
        /// </summary>
        public string ReadSignalParameters(Mode ModeRequired) {

            
            signalparameters = String.Copy(ReadSensorString(315, ModeRequired));
            return signalparameters;


        }

        /// <summary>
        /// Reads parameter 73 as a string and keeps a copy of it in logdata.
        /// </summary>
        public string ReadLogData() {

            logdata = String.Copy(ReadSensorString(73));
            return logdata;


        }

        /// <summary>
        /// With AddToQueue true, parameter 73 is queued and an empty string is returned instead of
        /// log text.
        /// </summary>
        public string ReadLogData(bool AddToQueue) {

            if (!AddToQueue) {
                return ReadLogData();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = "";
                update.SendParameter = Parameter.LOGDATA;
                update.ParamNumber = 73;

                taskqueue.Add(update);
                return "";

            }



        }

        /// <summary>
        /// Reads parameter 78 as an integer and keeps it in producttype.
        /// </summary>
        public int ReadSensorType() {

            producttype = ReadSensorInt(78);
            return producttype;


        }

        /// <summary>
        /// With AddToQueue true, parameter 78 is queued and 0 is returned in place of the sensor
        /// type.
        /// </summary>
        public int ReadSensorType(bool AddToQueue) {

            if (!AddToQueue) {
                return ReadSensorType();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = 0;
                update.SendParameter = Parameter.PRODUCTTYPE;
                update.ParamNumber = 78;

                taskqueue.Add(update);
                return 0;

            }
        }

        // Trends

        public byte[] ReadFastTrendRawUnscaled() {

            // Trend buffers come back as raw byte arrays and are not decoded here. The field and
            // the caller get the same array reference, so changing the returned array also changes
            // fasttrendrawunscaled.
            fasttrendrawunscaled = ReadSensorByteArray(80);

            return fasttrendrawunscaled;

        }

        /// <summary>
        /// With AddToQueue true, parameter 80 is queued and a new one-element byte array is
        /// returned. The placeholder is never null, so a null check cannot tell it apart from real
        /// trend data.
        /// </summary>
        public byte[] ReadFastTrendRawUnscaled(bool AddToQueue) {
            if (!AddToQueue) {
                return ReadFastTrendRawUnscaled();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                // ReturnValue is set to an empty string even though the direct read returns bytes;
                // every queued trend and reset entry below does the same.
                update.ReturnValue = "";
                update.SendParameter = Parameter.FASTTRENDRAWUNSCALED;
                update.ParamNumber = 80;

                taskqueue.Add(update);
                return (new byte[1]);

            }

        }

        /// <summary>
        /// Reads the byte-array trend for parameter 96 into fasttrendrawunscaled2.
        /// </summary>
        public byte[] ReadFastTrendRawUnscaled2() {

            fasttrendrawunscaled2 = ReadSensorByteArray(96);

            return fasttrendrawunscaled2;

        }

        /// <summary>
        /// With AddToQueue true, parameter 96 is queued and a one-byte array is returned as a
        /// placeholder.
        /// </summary>
        public byte[] ReadFastTrendRawUnscaled2(bool AddToQueue) {
            if (!AddToQueue) {
                return ReadFastTrendRawUnscaled2();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = "";
                update.SendParameter = Parameter.FASTTRENDRAWUNSCALED2;
                update.ParamNumber = 96;

                taskqueue.Add(update);
                return (new byte[1]);

            }

        }


        /// <summary>
        /// Reads the byte-array trend for parameter 81 into fasttrendrawmoisture.
        /// </summary>
        public byte[] ReadFastTrendRawMoisture() {

            fasttrendrawmoisture = ReadSensorByteArray(81);

            return fasttrendrawmoisture;

        }

        /// <summary>
        /// With AddToQueue true, parameter 81 is queued and a one-byte placeholder array is
        /// returned.
        /// </summary>
        public byte[] ReadFastTrendRawMoisture(bool AddToQueue) {
            if (!AddToQueue) {
                return ReadFastTrendRawMoisture();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = "";
                update.SendParameter = Parameter.FASTTRENDRAWMOISTURE;
                update.ParamNumber = 81;

                taskqueue.Add(update);
                return (new byte[1]);

            }

        }

        /// <summary>
        /// Reads the byte-array trend for parameter 82 into fasttrendsmoothunscaled.
        /// </summary>
        public byte[] ReadFastTrendSmoothUnscaled() {

            fasttrendsmoothunscaled = ReadSensorByteArray(82);

            return fasttrendsmoothunscaled;

        }

        /// <summary>
        /// With AddToQueue true, parameter 82 is queued and a one-byte placeholder array is
        /// returned.
        /// </summary>
        public byte[] ReadFastTrendSmoothUnscaled(bool AddToQueue) {
            if (!AddToQueue) {
                return ReadFastTrendSmoothUnscaled();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = "";
                update.SendParameter = Parameter.FASTTRENDSMOOTHUNSCALED;
                update.ParamNumber = 82;

                taskqueue.Add(update);
                return (new byte[1]);

            }

        }

        /// <summary>
        /// Reads the byte-array trend for parameter 97 into fasttrendsmoothunscaled2.
        /// </summary>
        public byte[] ReadFastTrendSmoothUnscaled2() {


            fasttrendsmoothunscaled2 = ReadSensorByteArray(97);

            return fasttrendsmoothunscaled2;

        }

        /// <summary>
        /// With AddToQueue true, parameter 97 is queued and a one-byte placeholder array is
        /// returned.
        /// </summary>
        public byte[] ReadFastTrendSmoothUnscaled2(bool AddToQueue) {
            if (!AddToQueue) {
                return ReadFastTrendSmoothUnscaled2();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = "";
                update.SendParameter = Parameter.FASTTRENDSMOOTHUNSCALED2;
                update.ParamNumber = 97;

                taskqueue.Add(update);
                return (new byte[1]);

            }

        }

        
        /// <summary>
        /// Reads the byte-array trend for parameter 83 into fasttrendsmoothmoisture.
        /// </summary>
        public byte[] ReadFastTrendSmoothMoisture() {

            fasttrendsmoothmoisture = ReadSensorByteArray(83);

            return fasttrendsmoothmoisture;

        }

        /// <summary>
        /// With AddToQueue true, parameter 83 is queued and a one-byte placeholder array is
        /// returned.
        /// </summary>
        public byte[] ReadFastTrendSmoothMoisture(bool AddToQueue) {
            if (!AddToQueue) {
                return ReadFastTrendSmoothMoisture();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = "";
                update.SendParameter = Parameter.FASTTRENDSMOOTHMOISTURE;
                update.ParamNumber = 83;

                taskqueue.Add(update);
                return (new byte[1]);

            }

        }


        /// <summary>
        /// Reads the byte-array trend for parameter 84 into fasttrendaverageunscaled.
        /// </summary>
        public byte[] ReadFastTrendAverageUnscaled() {

            fasttrendaverageunscaled = ReadSensorByteArray(84);

            return fasttrendaverageunscaled;

        }

        /// <summary>
        /// With AddToQueue true, parameter 84 is queued and a one-byte placeholder array is
        /// returned.
        /// </summary>
        public byte[] ReadFastTrendAverageUnscaled(bool AddToQueue) {
            if (!AddToQueue) {
                return ReadFastTrendAverageUnscaled();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = "";
                update.SendParameter = Parameter.FASTTRENDAVERAGEUNSCALED;
                update.ParamNumber = 84;

                taskqueue.Add(update);
                return (new byte[1]);

            }

        }

        /// <summary>
        /// Reads the byte-array trend for parameter 85 into fasttrendaveragemoisture.
        /// </summary>
        public byte[] ReadFastTrendAverageMoisture() {

            fasttrendaveragemoisture = ReadSensorByteArray(85);

            return fasttrendaveragemoisture;

        }



        /// <summary>
        /// With AddToQueue true, parameter 85 is queued and a one-byte placeholder array is
        /// returned.
        /// </summary>
        public byte[] ReadFastTrendAverageMoisture(bool AddToQueue) {
            if (!AddToQueue) {
                return ReadFastTrendAverageMoisture();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = "";
                update.SendParameter = Parameter.FASTTRENDAVERAGEMOISTURE;
                update.ParamNumber = 85;

                taskqueue.Add(update);
                return (new byte[1]);

            }

        }

        /// <summary>
        /// Slow trends use parameters 86 to 91 but follow the same pattern as the fast ones; this
        /// one stores parameter 86 in slowtrendrawunscaled.
        /// </summary>
        public byte[] ReadSlowTrendRawUnscaled() {

            slowtrendrawunscaled = ReadSensorByteArray(86);

            return slowtrendrawunscaled;

        }

        /// <summary>
        /// With AddToQueue true, parameter 86 is queued and a one-byte placeholder array is
        /// returned.
        /// </summary>
        public byte[] ReadSlowTrendRawUnscaled(bool AddToQueue) {
            if (!AddToQueue) {
                return ReadSlowTrendRawUnscaled();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = "";
                update.SendParameter = Parameter.SLOWTRENDRAWUNSCALED;
                update.ParamNumber = 86;

                taskqueue.Add(update);
                return (new byte[1]);

            }

        }

        /// <summary>
        /// Reads the byte-array trend for parameter 87 into slowtrendrawmoisture.
        /// </summary>
        public byte[] ReadSlowTrendRawMoisture() {

            slowtrendrawmoisture = ReadSensorByteArray(87);

            return slowtrendrawmoisture;

        }

        /// <summary>
        /// With AddToQueue true, parameter 87 is queued and a one-byte placeholder array is
        /// returned.
        /// </summary>
        public byte[] ReadSlowTrendRawMoisture(bool AddToQueue) {
            if (!AddToQueue) {
                return ReadSlowTrendRawMoisture();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = "";
                update.SendParameter = Parameter.SLOWTRENDRAWMOISTURE;
                update.ParamNumber = 87;

                taskqueue.Add(update);
                return (new byte[1]);

            }

        }

        /// <summary>
        /// Reads the byte-array trend for parameter 88 into slowtrendsmoothunscaled.
        /// </summary>
        public byte[] ReadSlowTrendSmoothUnscaled() {

            slowtrendsmoothunscaled = ReadSensorByteArray(88);

            return slowtrendsmoothunscaled;

        }

        /// <summary>
        /// With AddToQueue true, parameter 88 is queued and a one-byte placeholder array is
        /// returned.
        /// </summary>
        public byte[] ReadSlowTrendSmoothUnscaled(bool AddToQueue) {
            if (!AddToQueue) {
                return ReadSlowTrendSmoothUnscaled();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = "";
                update.SendParameter = Parameter.SLOWTRENDSMOOTHUNSCALED;
                update.ParamNumber = 88;

                taskqueue.Add(update);
                return (new byte[1]);

            }

        }

        /// <summary>
        /// Reads the byte-array trend for parameter 89 into slowtrendsmoothmoisture.
        /// </summary>
        public byte[] ReadSlowTrendSmoothMoisture() {

            slowtrendsmoothmoisture = ReadSensorByteArray(89);

            return slowtrendsmoothmoisture;

        }

        /// <summary>
        /// With AddToQueue true, parameter 89 is queued and a one-byte placeholder array is
        /// returned.
        /// </summary>
        public byte[] ReadSlowTrendSmoothMoisture(bool AddToQueue) {
            if (!AddToQueue) {
                return ReadSlowTrendSmoothMoisture();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = "";
                update.SendParameter = Parameter.SLOWTRENDSMOOTHMOISTURE;
                update.ParamNumber = 89;

                taskqueue.Add(update);
                return (new byte[1]);

            }

        }


        /// <summary>
        /// Reads the byte-array trend for parameter 90 into slowtrendaverageunscaled.
        /// </summary>
        public byte[] ReadSlowTrendAverageUnscaled() {

            slowtrendaverageunscaled = ReadSensorByteArray(90);

            return slowtrendaverageunscaled;

        }

        /// <summary>
        /// With AddToQueue true, parameter 90 is queued and a one-byte placeholder array is
        /// returned.
        /// </summary>
        public byte[] ReadSlowTrendAverageUnscaled(bool AddToQueue) {
            if (!AddToQueue) {
                return ReadSlowTrendAverageUnscaled();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = "";
                update.SendParameter = Parameter.SLOWTRENDAVERAGEUNSCALED;
                update.ParamNumber = 90;

                taskqueue.Add(update);
                return (new byte[1]);

            }

        }

        /// <summary>
        /// Reads the byte-array trend for parameter 91 into slowtrendaveragemoisture.
        /// </summary>
        public byte[] ReadSlowTrendAverageMoisture() {

            slowtrendaveragemoisture = ReadSensorByteArray(91);

            return slowtrendaveragemoisture;

        }



        /// <summary>
        /// With AddToQueue true, parameter 91 is queued and a one-byte placeholder array is
        /// returned.
        /// </summary>
        public byte[] ReadSlowTrendAverageMoisture(bool AddToQueue) {
            if (!AddToQueue) {
                return ReadSlowTrendAverageMoisture();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = "";
                update.SendParameter = Parameter.SLOWTRENDAVERAGEMOISTURE;
                update.ParamNumber = 91;

                taskqueue.Add(update);
                return (new byte[1]);

            }

        }

        /// <summary>
        /// Reads the byte-array trend for parameter 95 into mixertrendrawmoisture; it has no
        /// matching reset method.
        /// </summary>
        public byte[] ReadMixerTrendRawMoisture() {

           
            mixertrendrawmoisture = ReadSensorByteArray(95);

            return mixertrendrawmoisture;

        }

        /// <summary>
        /// With AddToQueue true, parameter 95 is queued and a one-byte placeholder array is
        /// returned.
        /// </summary>
        public byte[] ReadMixerTrendRawMoisture(bool AddToQueue) {
            if (!AddToQueue) {
                return ReadMixerTrendRawMoisture();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = "";
                update.SendParameter = Parameter.MIXERTRENDRAWMOISTURE;
                update.ParamNumber = 95;

                taskqueue.Add(update);
                return (new byte[1]);

            }
        }



        /// <summary>
        /// The reset is done by reading parameter 100, not by a write. The bytes returned replace
        /// fasttrendrawunscaled, so after a reset that field holds the reply to 100 instead of the
        /// last trend read of 80.
        /// </summary>
        public byte[] ResetFastTrendRawUnscaled() {

            fasttrendrawunscaled = ReadSensorByteArray(100);

            return fasttrendrawunscaled;

        }

        public byte[] ResetFastTrendRawUnscaled(bool AddToQueue) {
            if (!AddToQueue) {
                return ResetFastTrendRawUnscaled();
            } else {

                SensorUpdate update;

                // A queued reset is also a READ and carries the same Parameter value as the
                // matching trend read; only ParamNumber 100 tells the two apart.
                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = "";
                update.SendParameter = Parameter.FASTTRENDRAWUNSCALED;
                update.ParamNumber = 100;

                taskqueue.Add(update);
                return (new byte[1]);

            }

        }

        /// <summary>
        /// The reset reads parameter 117 and stores the reply in fasttrendrawunscaled2, the field
        /// ReadFastTrendRawUnscaled2 also fills.
        /// </summary>
        public byte[] ResetFastTrendRawUnscaled2() {

            fasttrendrawunscaled2 = ReadSensorByteArray(117);

            return fasttrendrawunscaled2;

        }

        /// <summary>
        /// With AddToQueue true, the reset request for parameter 117 is queued and a one-byte
        /// placeholder array is returned.
        /// </summary>
        public byte[] ResetFastTrendRawUnscaled2(bool AddToQueue) {
            if (!AddToQueue) {
                return ResetFastTrendRawUnscaled2();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = "";
                update.SendParameter = Parameter.FASTTRENDRAWUNSCALED2;
                update.ParamNumber = 117;

                taskqueue.Add(update);
                return (new byte[1]);

            }

        }



        /// <summary>
        /// The reset reads parameter 101 and stores the reply in fasttrendrawmoisture.
        /// </summary>
        public byte[] ResetFastTrendRawMoisture() {

            fasttrendrawmoisture = ReadSensorByteArray(101);

            return fasttrendrawmoisture;

        }

        /// <summary>
        /// With AddToQueue true, the reset request for parameter 101 is queued and a one-byte
        /// placeholder array is returned.
        /// </summary>
        public byte[] ResetFastTrendRawMoisture(bool AddToQueue) {
            if (!AddToQueue) {
                return ResetFastTrendRawMoisture();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = "";
                update.SendParameter = Parameter.FASTTRENDRAWMOISTURE;
                update.ParamNumber = 101;

                taskqueue.Add(update);
                return (new byte[1]);

            }

        }

        /// <summary>
        /// The reset reads parameter 102 and stores the reply in fasttrendsmoothunscaled.
        /// </summary>
        public byte[] ResetFastTrendSmoothUnscaled() {

            fasttrendsmoothunscaled = ReadSensorByteArray(102);

            return fasttrendsmoothunscaled;

        }

        /// <summary>
        /// With AddToQueue true, the reset request for parameter 102 is queued and a one-byte
        /// placeholder array is returned.
        /// </summary>
        public byte[] ResetFastTrendSmoothUnscaled(bool AddToQueue) {
            if (!AddToQueue) {
                return ResetFastTrendSmoothUnscaled();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = "";
                update.SendParameter = Parameter.FASTTRENDSMOOTHUNSCALED;
                update.ParamNumber = 102;

                taskqueue.Add(update);
                return (new byte[1]);

            }

        }

        /// <summary>
        /// Another name for the smooth reset: it delegates to it, so the Filtered and Smooth resets
        /// send the same parameter 102 and fill the same field.
        /// </summary>
        public byte[] ResetFastTrendFilteredUnscaled() {
            return ResetFastTrendSmoothUnscaled();
        }

        /// <summary>
        /// The reset reads parameter 118 and stores the reply in fasttrendsmoothunscaled2.
        /// </summary>
        public byte[] ResetFastTrendSmoothUnscaled2() {

            fasttrendsmoothunscaled2 = ReadSensorByteArray(118);

            return fasttrendsmoothunscaled2;

        }

        /// <summary>
        /// With AddToQueue true, the reset request for parameter 118 is queued and a one-byte
        /// placeholder array is returned.
        /// </summary>
        public byte[] ResetFastTrendSmoothUnscaled2(bool AddToQueue) {
            if (!AddToQueue) {
                return ResetFastTrendSmoothUnscaled2();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = "";
                update.SendParameter = Parameter.FASTTRENDSMOOTHUNSCALED2;
                update.ParamNumber = 118;

                taskqueue.Add(update);
                return (new byte[1]);

            }

        }

        /// <summary>
        /// Delegates to ResetFastTrendSmoothUnscaled2, so it sends parameter 118; it has no queued
        /// form of its own.
        /// </summary>
        public byte[] ResetFastTrendFilteredUnscaled2() {
            return ResetFastTrendSmoothUnscaled2();
        }


        /// <summary>
        /// The reset reads parameter 103 and stores the reply in fasttrendsmoothmoisture.
        /// </summary>
        public byte[] ResetFastTrendSmoothMoisture() {

            fasttrendsmoothmoisture = ReadSensorByteArray(103);

            return fasttrendsmoothmoisture;

        }

        /// <summary>
        /// With AddToQueue true, the reset request for parameter 103 is queued and a one-byte
        /// placeholder array is returned.
        /// </summary>
        public byte[] ResetFastTrendSmoothMoisture(bool AddToQueue) {
            if (!AddToQueue) {
                return ResetFastTrendSmoothMoisture();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = "";
                update.SendParameter = Parameter.FASTTRENDSMOOTHMOISTURE;
                update.ParamNumber = 103;

                taskqueue.Add(update);
                return (new byte[1]);

            }

        }

        /// <summary>
        /// Delegates to ResetFastTrendSmoothMoisture, so it sends parameter 103 and fills the same
        /// field.
        /// </summary>
        public byte[] ResetFastTrendFilteredMoisture() {
            return ResetFastTrendSmoothMoisture();
        }


        /// <summary>
        /// The reset reads parameter 104 and stores the reply in fasttrendaverageunscaled.
        /// </summary>
        public byte[] ResetFastTrendAverageUnscaled() {

            fasttrendaverageunscaled = ReadSensorByteArray(104);

            return fasttrendaverageunscaled;

        }

        /// <summary>
        /// With AddToQueue true, the reset request for parameter 104 is queued and a one-byte
        /// placeholder array is returned.
        /// </summary>
        public byte[] ResetFastTrendAverageUnscaled(bool AddToQueue) {
            if (!AddToQueue) {
                return ResetFastTrendAverageUnscaled();
            } else {

                SensorUpdate update;

                update.MessageTyperequired = HydroLink.MessageType.READ;
                update.ReturnValue = "";
                update.SendParameter = Parameter.FASTTRENDAVERAGEUNSCALED;
                update.ParamNumber = 104;

                taskqueue.Add(update);
                return (new byte[1]);

            }

        }

        /// <summary>
        /// The reset reads parameter 105 and stores the reply in fasttrendaveragemoisture; unlike
        /// the other resets it has no queued overload.
        /// </summary>
        public byte[] ResetFastTrendAverageMoisture() {

            fasttrendaveragemoisture = ReadSensorByteArray(105);

            return fasttrendaveragemoisture;

        }





    }

}
