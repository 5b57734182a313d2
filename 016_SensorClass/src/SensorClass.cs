using System;
using System.Text;
using System.ComponentModel;
using System.Reflection;
using HydroLinkProtocol;
using Encoding = System.Text.Encoding;

namespace SensorClass
{
    public partial class Sensor
    {
        #region *********************  Private methods and data  *************************

        /// <summary>
        /// Runs on the background worker and handles only the head of taskqueue; the completion
        /// handler removes that entry and restarts the worker, so tasks run strictly one at a time
        /// in the order they were added.
        /// </summary>
        private void TaskHandler_DoWork(object sender, DoWorkEventArgs e)
        {
            // Any exception here is swallowed. sensorcommandsent keeps whatever value it had
            // reached, and that value alone decides in the completion handler whether the head
            // task is removed.
            try
            {
                // With an empty queue the worker does nothing and finishes at once; the completion
                // handler restarts it only while tasks are left, and adding a task starts it again.
                if (taskqueue.Count > 0)                   //if there is anything in the Task queue
                {
                    object ThisReturnValue = null;
                    // Each branch sends only when the channel is free. If it is busy,
                    // sensorcommandsent stays false, the task stays at the head and is tried again
                    // on the next pass.
                    switch (taskqueue[0].MessageTyperequired)     //depending on the message to be sent to the sensor
                    {
                        //Used writetosensor when sending objects to sensor, otherwise use PrivateSensor
                        case HydroLink.MessageType.Read:                            //If we are reading from a sensor (overloading is a pain with switch stmts)
                            if (hydrolinkcomms.ChannelBusy == false)
                            {
                                // The runtime type of the placeholder stored in ReturnValue picks
                                // the read call. A queued read must therefore be given a value of
                                // the wanted type, such as a boxed double 0 for a Double read.
                                switch (taskqueue[0].ReturnValue.GetType().Name)
                                {
                                    case "Double":                                  //check for double reads first
                                        ThisReturnValue = ReadSensorDouble(taskqueue[0].ParamNumber);  //Read what needs reading
                                        // SensorUpdate is a struct, so taskqueue[0] hands back a
                                        // copy. The copy is changed and stored back into the list,
                                        // because assigning to taskqueue[0].ReturnValue directly
                                        // would not update the queued entry.
                                        SensorUpdate MySensorValue = taskqueue[0];                     //Update the queue with the value returned
                                        MySensorValue.ReturnValue = ThisReturnValue;
                                        taskqueue[0] = MySensorValue;
                                        break;
                                    case "Int16":                                   //check for Ints next
                                    case "Int32":
                                    case "Int":
                                        ThisReturnValue = ReadSensorInt(taskqueue[0].ParamNumber);  //Read what needs reading
                                        SensorUpdate MySensorValue2 = taskqueue[0];                     //Update the queue with the value returned
                                        MySensorValue2.ReturnValue = ThisReturnValue;
                                        taskqueue[0] = MySensorValue2;
                                        break;
                                    case "String":                          //check for Strings next
                                        ThisReturnValue = ReadSensorString(taskqueue[0].ParamNumber);  //Read what needs reading
                                        SensorUpdate MySensorValue3 = taskqueue[0];                         //Update the queue with the value returned
                                        MySensorValue3.ReturnValue = ThisReturnValue;
                                        taskqueue[0] = MySensorValue3;
                                        break;
                                }
                                // Set after the read, so the completion handler removes the task
                                // only when a command actually went to the sensor.
                                sensorcommandsent = true;
                            }
                            break;
                        case HydroLink.MessageType.BinaryRead:                    //Ok, here is where we have private sensor bin reads
                            if (hydrolinkcomms.ChannelBusy == false)
                            {
                                // A non-empty string in ReturnValue is passed on to PrivateSensor
                                // as an extra argument; an empty string calls the one-argument
                                // form.
                                if ((string)taskqueue[0].ReturnValue != "")               //Only apply a message if it is needed
                                {
                                    //Private Sensor Bin reads
                                    ThisReturnValue = PrivateSensor(taskqueue[0].ParamNumber, (string)taskqueue[0].ReturnValue);
                                }
                                else
                                {
                                    // The result is stored back into the queue entry below.
                                    ThisReturnValue = PrivateSensor(taskqueue[0].ParamNumber);
                                }
                                SensorUpdate MyBinaryValue = taskqueue[0];                     //Update the queue with the value returned
                                MyBinaryValue.ReturnValue = ThisReturnValue;
                                taskqueue[0] = MyBinaryValue;
                                sensorcommandsent = true;
                            }
                            break;
                        case HydroLink.MessageType.ActionToSensor:
                            if (hydrolinkcomms.ChannelBusy == false)
                            {
                                // The action's result is kept only in ThisReturnValue; the queue
                                // entry keeps the value it was given. A non-empty string in
                                // ReturnValue is sent with the action, as for binary reads.
                                if ((string)taskqueue[0].ReturnValue != "")
                                    ThisReturnValue = ActionToSensor(taskqueue[0].ParamNumber, (string)taskqueue[0].ReturnValue);
                                else
                                    ThisReturnValue = ActionToSensor(taskqueue[0].ParamNumber);
                                sensorcommandsent = true;
                            }
                            break;
                        // For writes, ReturnValue carries the value to send and ThisReturnValue
                        // receives the call's result. The queue entry is not changed, so the
                        // caching switch below stores the value that was written.
                        case HydroLink.MessageType.Write:                       //If we are writing to a sensor
                            if (hydrolinkcomms.ChannelBusy == false)
                            {
                                //determine the type of write to go to based on the type of the object
                                switch (taskqueue[0].ReturnValue.GetType().Name)
                                {
                                    case "Double":
                                        // The unboxing cast must match the boxed type exactly, so
                                        // a Write task has to hold a boxed double here, not a
                                        // float or an int.
                                        ThisReturnValue = WriteToSensor(taskqueue[0].ParamNumber, (Double)taskqueue[0].ReturnValue); //Prob not so much, but doubles are numerics too
                                        break;
                                    case "Int16":
                                    case "Int32":
                                    case "Int":
                                        // The unboxing cast to int works only for a boxed Int32. A
                                        // boxed Int16 reaches this case by name but throws at the
                                        // cast, and the outer catch swallows it.
                                        ThisReturnValue = WriteToSensor(taskqueue[0].ParamNumber, (int)taskqueue[0].ReturnValue);
                                        break;
                                    case "String":
                                        ThisReturnValue = WriteToSensor(taskqueue[0].ParamNumber, (String)taskqueue[0].ReturnValue);
                                        break;
                                }
                                sensorcommandsent = true;
                            }
                            break;
                    }

                    //Read the current required value, JUST AS IS, for the moment.
                    if (sensorcommandsent)
                    switch (taskqueue[0].SendParameter)
                    {
                        case Parameter.CALIBCOEFFA:                                 //Calibration Coefficent "A"
                            calibcoeffAMode = (double)taskqueue[0].ReturnValue;                     //Just set the value to what is stored in the return val
                            // SensorValueUpdated is the entry passed by ref to ThisTaskFinished,
                            // so it must be set for every parameter that should produce a result
                            // for the listener.
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.CALIBCOEFFB:                                 //Calibration Coefficent "B"
                            calibcoeffBMode = (double)taskqueue[0].ReturnValue;     //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.CALIBCOEFFC:                                 //Calibration Coefficent "C"
                            calibcoeffCMode = (double)taskqueue[0].ReturnValue;     //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.CALIBSSD:                                    //SSMC Response to known value
                            calibssd = (double)taskqueue[0].ReturnValue;            //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.BRIXCOEFFA:                                  //Brix Coefficient "A"
                            brixcoeffA = (double)taskqueue[0].ReturnValue;          //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.BRIXCOEFFB:                                  //Brix Coefficient "B"
                            brixcoeffB = (double)taskqueue[0].ReturnValue;          //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.BRIXCOEFFC:                                  //Brix Coefficient "C"
                            brixcoeffC = (double)taskqueue[0].ReturnValue;          //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.BRIXCOEFFD:                                  //Brix Coefficient "D"
                            brixcoeffD = (double)taskqueue[0].ReturnValue;          //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.CONFIGOUTPUTTYPE:                            //Set the output listing style
                            configoutputtype = (int)taskqueue[0].ReturnValue;       //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.OUTPUTVARIABLE:                              //1st output variable upon poll
                            outputvariable = (int)taskqueue[0].ReturnValue;         //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.OUTPUT2VARIABLE:                             //2nd Output variable upon poll
                            output2variable = (int)taskqueue[0].ReturnValue;        //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.OUTPUTLOWMOISTURE:                           //4-20mA output 4mA value - convert to fractional
                            outputlowmoisture = (double)taskqueue[0].ReturnValue;   //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.OUTPUTHIGHMOISTURE:                          //4-20mA output 20mA value - convert to fractional
                            outputhighmoisture = (double)taskqueue[0].ReturnValue;  //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.INPUTUSE:                                    //Sensor functionality of external input
                            inputuse = (int)taskqueue[0].ReturnValue;               //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.IO2USE:                                      //Sensor functionality of external io2
                            io2use = (int)taskqueue[0].ReturnValue;                 //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.FREQUENCYWATERCAL:                           //Value of the element in pure water or 100% water solution in Hz
                            frequencywatercal = (double)taskqueue[0].ReturnValue;   //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.FREQUENCYAIRCAL:                             //Value of the element in dry air in Hz
                            frequencyaircal = (double)taskqueue[0].ReturnValue;     //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.AMPLITUDEWATERCAL:                           //Amplitude of the element in pure water or 100% water solution in V
                            amplitudewatercal = (double)taskqueue[0].ReturnValue;   //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.AMPLITUDEAIRCAL:                             //Amplitude of the element in dry air in V
                            amplitudeaircal = (double)taskqueue[0].ReturnValue;     //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.ELECTEMPOFFSET:                              //Temperature offset for electronics in C
                            electempoffset = (double)taskqueue[0].ReturnValue;      //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.RESTEMPOFFSET:                               //Temperature offset for resonator in C
                            restempoffset = (double)taskqueue[0].ReturnValue;       //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.MATERIALTEMPOFFSET:                          //Temperature offset for external material in C
                            materialtempoffset = (double)taskqueue[0].ReturnValue;  //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.ELECFREQCOEFF:                               //Coefficient of frequency vs temperature for electronics in Hz/C
                            elecfreqcoeff = (double)taskqueue[0].ReturnValue;       //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.RESFREQCOEFF:                                //Coefficient of frequency vs temperature for resonator in Hz/C
                            resfreqcoeff = (double)taskqueue[0].ReturnValue;        //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.MATERIALFREQCOEFF:                           //Coefficient of frequency vs temperature for material in Hz/C
                            matfreqcoeff = (double)taskqueue[0].ReturnValue;        //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.ELECAMPCOEFF:                                //Coefficient of output amplitude vs temperature for electronics in Hz/C
                            elecampcoeff = (double)taskqueue[0].ReturnValue;        //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.RESAMPCOEFF:                                 //Coefficient of output amplitude vs temperature for resonator in Hz/C
                            resampcoeff = (double)taskqueue[0].ReturnValue;         //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.MATAMPCOEFF:                                 //Coefficient of output amplitude vs temperature for material in Hz/C
                            matampcoeff = (double)taskqueue[0].ReturnValue;         //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.AVHOLDDELAY:                                 //Averging hold delay in seconds - time averaging is paused on load being applied
                            avholddelay = (int)taskqueue[0].ReturnValue;           //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.SMOOTHTIME:                                  //Length of smoothing filter time
                            smoothtime = (int)taskqueue[0].ReturnValue;             //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.MIXERMASK:                                   //Value for the moisture mixer mask   
                            mixermask = (String)taskqueue[0].ReturnValue;         //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.SLEWPOS:                                     //Value for the positive slew DAC mask
                            slewpos = (int)taskqueue[0].ReturnValue;               //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.SLEWNEG:                                     //Value for the negative slew DAC mask
                            slewneg = (int)taskqueue[0].ReturnValue;               //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.AUTOTRACKTIME:                               //Amount of time to trend deviation in minutes
                            autotracktime = (double)taskqueue[0].ReturnValue;       //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.AUTOTRACKDEVIATIONTHRESHOLD:                 //Deviation after which correct average is needed
                            autotrackdeviationthreshold = (double)taskqueue[0].ReturnValue; //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.AVERAGEINCLUDELOW:                           //Average include low threshold
                            averageincludelow = (double)taskqueue[0].ReturnValue;   //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.AVERAGEINCLUDEHIGH:                          //Moisture include high threshold
                            averageincludehigh = (double)taskqueue[0].ReturnValue;  //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.UNSCALEDINCLUDELOW:                          //lower threshold for average inclusion for unscaledreading in Hz/C
                            unscaledincludelow = (double)taskqueue[0].ReturnValue;  //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.UNSCALEDINCLUDEHIGH:                         //upper threshold for average inclusion for unscaled reading in Hz/C
                            unscaledincludehigh = (double)taskqueue[0].ReturnValue; //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.DACVCO:                                      //The VCO DAC value (semi-static)
                            dacvco = (int)taskqueue[0].ReturnValue;                 //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.DACLOOP1:                                    //The Loop 1 DAC (semi-static)
                            dacloop1 = (int)taskqueue[0].ReturnValue;               //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.DACLOOP2:                                    //The Loop 2 DAC (semi-static)
                            dacloop2 = (int)taskqueue[0].ReturnValue;               //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.DIGITALINPUT:                                //Digital input status (static)
                            digitalinput = (int)taskqueue[0].ReturnValue;           //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.DIGITALIO2:                                  //Digital input status (semi-static)
                            digitalio2 = (int)taskqueue[0].ReturnValue;             //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.ID:                                          //Unique identifier - limit 32 chars - ours are numeric,15 chars long now
                            id = (String)taskqueue[0].ReturnValue;                //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.CORRUPTCOUNT:                                //Count of corrupt readings on packet
                            corruptcount = (int)taskqueue[0].ReturnValue;           //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.UNSCALEDTYPE:                                //Main variant of unscaled reading
                            unscaledtype = (int)taskqueue[0].ReturnValue;           //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.RAWUNSCALED2:                                //Raw frequency by period for secondary calc
                            rawunscaled2 = (double)taskqueue[0].ReturnValue;        //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.FILTEREDUNSCALED2:                           //Filtered frequency by period for secondary calc
                            filteredunscaled2 = (double)taskqueue[0].ReturnValue;   //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.UNSCALEDTYPE2:                               //Secondary unscaled reading (samples only)
                            unscaledtype2 = (int)taskqueue[0].ReturnValue;          //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.FIRMWAREVERSION:                             //Firmware
                            firmwareversion = (String)taskqueue[0].ReturnValue;          //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.FIRMWARECHECKSUM:                            //Firmware
                            firmwarechecksum = (String)taskqueue[0].ReturnValue;    //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.RAWMOISTURE:                                 //Direct reading from mixer moisture element
                            rawmoisture = (double)taskqueue[0].ReturnValue;         //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.FILTEREDMOISTURE:                            //Raw moisture value, less mixer, less offset, plus smoothing filter
                            filteredmoisture = (double)taskqueue[0].ReturnValue;    //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.AVERAGEMOISTURE:                             //Averaged moisture reading - should probably be 0 until a good average has been achieved
                            averagemoisture = (double)taskqueue[0].ReturnValue;     //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.RAWUNSCALED:                                 //Raw time per period unscaled reading
                            rawunscaled = (double)taskqueue[0].ReturnValue;         //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.FILTEREDUNSCALED:                            //Filtered time per period unscaled reading
                            filteredunscaled = (double)taskqueue[0].ReturnValue;    //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.AVERAGEUNSCALED:                             //Averaged unscaled reading  - should probably be 0 until a good average has been achieved
                            averageunscaled = (double)taskqueue[0].ReturnValue;     //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.BRIX:                                        //Value of the work "brix"
                            brix = (double)taskqueue[0].ReturnValue;                //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.STRAIN:                                      //Value of strain on the element pair in microBar
                            strain = (double)taskqueue[0].ReturnValue;              //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.CONFIGORBARMTYPE:                            //Configure ORBARM Interpretation of Strain - Brix or ORBARM
                            configorbarmtype = (int)taskqueue[0].ReturnValue;       //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.ELECTEMP:                                    //Temperature of the electronics in C
                            electemp = (double)taskqueue[0].ReturnValue;            //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.RESTEMP:                                     //Temperature of the resonator in C
                            restemp = (double)taskqueue[0].ReturnValue;             //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.MATTEMP:                                     //Temperature of the externally connected material
                            mattemp = (double)taskqueue[0].ReturnValue;             //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.AVERAGINGSTATUS:                             //Status of current averaging operation
                            averagingstatus = (int)taskqueue[0].ReturnValue;        //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.SENSORSTATUS:                                //Overall system status
                            sensorstatus = (String)taskqueue[0].ReturnValue;      //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.REMOTELOOP:                                  //Node time in ms
                            remoteloop = (double)taskqueue[0].ReturnValue;          //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.AUTOTRACKVALUE:                              //Determined auto track average
                            autotrackvalue = (double)taskqueue[0].ReturnValue;      //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.AUTOTRACKDEVIATION:                          //Autotrack deviation value
                            autotrackdeviation = (double)taskqueue[0].ReturnValue;  //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.LOGDATA:                                     //Data logging control
                            logdata = (String)taskqueue[0].ReturnValue;           //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.DSPTYPE:                                     //Code for the type of DSP
                            dsptype = (int)taskqueue[0].ReturnValue;                //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.PRODUCTTYPE:                                 //Codeized product type
                            producttype = (int)taskqueue[0].ReturnValue;            //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.FASTTRENDRAWUNSCALED:                        //Fast Trend of raw unscaled measurements
                            fasttrendrawunscaled = (byte[])taskqueue[0].ReturnValue; //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.FASTTRENDRAWMOISTURE:                        //Fast Trend of raw moisture measurements
                            fasttrendrawmoisture = (byte[])taskqueue[0].ReturnValue; //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                         //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.FASTTRENDSMOOTHUNSCALED:                     //Fast Trend of smooth unscaled measurements
                            fasttrendsmoothunscaled = (byte[])taskqueue[0].ReturnValue; //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                        //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.FASTTRENDSMOOTHMOISTURE:                     //Fast Trend of smooth moisture measurements
                            fasttrendsmoothmoisture = (byte[])taskqueue[0].ReturnValue; //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                          //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.FASTTRENDAVERAGEUNSCALED:                    //Trend of average unscaled measurements
                            fasttrendaverageunscaled = (byte[])taskqueue[0].ReturnValue; //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                           //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.FASTTRENDAVERAGEMOISTURE:                    //Fast Trend of average moisture measurements
                            fasttrendaveragemoisture = (byte[])taskqueue[0].ReturnValue; //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                           //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.SLOWTRENDRAWUNSCALED:                        //Slow Trend of raw unscaled measurements
                            slowtrendrawunscaled = (byte[])taskqueue[0].ReturnValue; //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                         //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.SLOWTRENDRAWMOISTURE:                        //Slow Trend of raw moisture measurements
                            slowtrendrawmoisture = (byte[])taskqueue[0].ReturnValue; //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                          //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.SLOWTRENDSMOOTHUNSCALED:                     //Slow Trend of smooth unscaled measurements
                            slowtrendsmoothunscaled = (byte[])taskqueue[0].ReturnValue; //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                           //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.SLOWTRENDSMOOTHMOISTURE:                     //Slow Trend of smooth moisture measurements
                            slowtrendsmoothmoisture = (byte[])taskqueue[0].ReturnValue; //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                           //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.SLOWTRENDAVERAGEUNSCALED:                    //Slow Trend of average unscaled measurements
                            slowtrendaverageunscaled = (byte[])taskqueue[0].ReturnValue; //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                           //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.SLOWTRENDAVERAGEMOISTURE:                    //Slow Trend of average moisture measurements
                            slowtrendaveragemoisture = (byte[])taskqueue[0].ReturnValue; //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                           //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.MIXERTRENDRAWMOISTURE:                       //Trend of raw moisture measurements used for mixer computation
                            mixertrendrawmoisture = (byte[])taskqueue[0].ReturnValue; //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                        //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.FASTTRENDRAWUNSCALED2:                       //Raw unscaled type 2 values on fast trending
                            fasttrendrawunscaled2 = (byte[])taskqueue[0].ReturnValue; //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                          //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.FASTTRENDSMOOTHUNSCALED2:                    //Smooth unscaled type 2 values on fast trending
                            fasttrendsmoothunscaled2 = (byte[])taskqueue[0].ReturnValue; //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                           //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.DATALOG:                                  //Captured trend of the Binary Data Log (fast trend selection)
                            datalog = (byte[])taskqueue[0].ReturnValue; //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                       //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.DATALOGEXTENDED:                          //Captured trend of the Binary Data Log in extended format (fast trend selection)
                            datalogextended = (byte[])taskqueue[0].ReturnValue;  //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                   //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.DATALOGDOUBLEEXTENDED:                          //Captured trend of the Binary Data Log in extended format (fast trend selection)
                            datalogdoubleextended = (byte[])taskqueue[0].ReturnValue;  //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                          //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.DATALOGMULTIPLE:                                 //Captured trend of the Binary Data Log in multiple format (fast trend selection)
                            datalogmultiple = (byte[])taskqueue[0].ReturnValue;         //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                          //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.DATALOGMULTIPLE2:                                //Captured trend of the Binary Data Log in multiple format (fast trend selection)
                            datalogmultiple2 = (byte[])taskqueue[0].ReturnValue;         //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                          //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.CONFIGOUTPUTVARIABLE:                         //Where the value from configuration gets returned - to ensure that it goes to the right variable
                            // Shares the outputvariable cache with OUTPUTVARIABLE, so whichever of
                            // the two finishes last sets the value.
                            outputvariable = (int)taskqueue[0].ReturnValue;         //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.CONFIGOUTPUTVARIABLE2:                        //Where the second default poll is configured
                            // Shares the output2variable cache with OUTPUT2VARIABLE.
                            output2variable = (int)taskqueue[0].ReturnValue;        //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.CALIBRATESTATUS:                              //Return string holding the calibration completion status
                            calibratestatus = (String)taskqueue[0].ReturnValue;    //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.LOOPBACK:                                     //Return string holding loopback polling result
                            loopback = (String)taskqueue[0].ReturnValue;           //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.RESONATORGRAPH:                               //Return string holding resonator polling result
                            resonatorgraph = (String)taskqueue[0].ReturnValue;     //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.RESONATORPARAMETERS:                            //Return string holding resonator values
                            resonatorparameters = (String)taskqueue[0].ReturnValue;     //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.SIGNALPARAMETERS:                               //Return string holding signal drive values
                            signalparameters = (String)taskqueue[0].ReturnValue;     //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.MINMAXTEMP:                                   //Return temperature min/max string
                            minmaxtemp = (String)taskqueue[0].ReturnValue;         //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.HARDWARESTATUS:                                  //Return hardware status
                            hardwarestatus = (String)taskqueue[0].ReturnValue;        //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.BINARYPARAMETERS:                                  //Return binary parameters string
                            binaryparameters = (String)taskqueue[0].ReturnValue;        //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.HARDWAREDIAGNOSTIC:                                  //Return value of hardware diagnostic
                            // This case unboxes to bool, so the task must carry a boxed bool.
                            hardwarediagnostic = (bool)taskqueue[0].ReturnValue;        //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.CHANGEADDRESS:                                   //The sensor answers on its new address once it accepts the change
                            if ((string)ThisReturnValue == "!")
                                sensoraddress = Convert.ToInt32(((string)taskqueue[0].ReturnValue).Split(' ')[1]);
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                        case Parameter.SETPRODUCTTYPE:                                  //Set product type parameter (so that hardware will respond to specific parameters)
                            // Shares the producttype cache with PRODUCTTYPE.
                            producttype = (int)taskqueue[0].ReturnValue;             //Just set the value to what is stored in the return val
                            SensorValueUpdated = taskqueue[0];                            //Just in case, but now we don't even care whats in here
                            break;
                    }

                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs when DoWork returns. It removes the finished head task, reports it, and starts the
        /// next pass.
        /// </summary>
        private void TaskHandler_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Other exceptions are swallowed here too.
            try
            {
                // The head task is removed whether or not ThisTaskFinished has a subscriber.
                // False when the channel was busy, so the task stays queued for a retry.
                if (sensorcommandsent)
                {
                    // Removed before the event fires, so a listener that inspects or adds to
                    // taskqueue no longer sees the finished task at the head.
                    taskqueue.RemoveAt(0);                      //Remove the ... to complete what we are done with
                    // Cleared before reporting so the next pass starts as not sent.
                    sensorcommandsent = false;
                    if (ThisTaskFinished != null)                       //Check to see if anyone has anything to say about this task finishing
                    {
                        try
                        {
                            // Passed by ref, so a listener can change SensorValueUpdated, and the
                            // change stays in the field.
                            ThisTaskFinished.Invoke(ref SensorValueUpdated);    //Tell the sensor value in the real world that it can maybe ask for task to be complete
                        }
                        catch (Exception ex)
                        {
                            System.Diagnostics.Trace.TraceError(ex.ToString());
                        }
                    }
                }

                // The loop continues only while running is set and tasks are left; clearing it lets
                // the current pass finish and stops the restarts.
                if (running && taskqueue.Count > 0) //If this is running...let us make it restart
                {
                    // RunWorkerAsync throws InvalidOperationException while the worker is still
                    // busy. Inside DoWork it is always busy, so the restart can only be made from
                    // here, after the worker has finished.
                    TaskHandler.RunWorkerAsync();                   //Restart from here rather than from DoWork - calling it from DoWork may cause undue looping.
                }
            }
            catch
            {
            }
        }
        #endregion *********************  Private methods and data  ****************************

        #region *********************  Public properties and methods  *************************

        /// <summary>
        /// Reads parameter 1 straight from the sensor, blocking the caller, and updates the cached
        /// calibcoeffAMode.
        /// </summary>
        public double ReadCalibrationCoefficientA()
        {
          calibcoeffAMode = ReadSensorDouble(1);
          return calibcoeffAMode;
        }

        /// <summary>
        /// With AddToQueue true, this only queues the read and returns 0 at once. The real value
        /// arrives later through ThisTaskFinished and the calibcoeffAMode cache.
        /// </summary>
        public double ReadCalibrationCoefficientA(Boolean AddToQueue)
        {
            if (AddToQueue == false)
            {
                return ReadCalibrationCoefficientA();
            }
            else
            {
                SensorUpdate TaskToRead;    //This is the struct that could possibly go into the queue                    
                TaskToRead.MessageTyperequired = HydroLink.MessageType.Read;            //READ AT THE SENSOR
                // A boxed double, so the worker picks ReadSensorDouble; the 0 is only a type
                // marker.
                TaskToRead.ReturnValue = Convert.ToDouble(0);                           //This is here to determine the REQUIRED type
                // Selects calibcoeffAMode as the cache to fill when the task completes.
                TaskToRead.SendParameter = Parameter.CALIBCOEFFA;                       //This PARAMETER as the type of variable to be returned on the event                   
                // Must match the 1 used by the direct read and write of this coefficient.
                TaskToRead.ParamNumber = 1;                                             //This is the number of the variable
                taskqueue.Add(TaskToRead);                  //Read the Calibration Coefficient A variable at the sensor
                // The 0 is not a sensor value; it only means the read was queued.
                return (0);
            }
        }

        /// <summary>
        /// Reads coefficient A for a given mode and table, then stores it in the field whose name
        /// is "calibcoeffA" + "Mode" + the trimmed mode string.
        /// </summary>
        public double ReadCalibrationCoefficientA(Mode ModeRequired, Int32 TableNumber = 0)
        {
            double CalibCoeffA = ReadSensorDouble(1, ModeRequired, TableNumber);
            // GetField returns null when no field of the built name exists; SetValue on that null
            // then throws NullReferenceException. Every Mode passed here therefore needs a
            // matching field.
            var f = this.GetType().GetField(string.Concat("calibcoeffA", "Mode", GetModeString(ModeRequired).Trim()), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            f.SetValue(this, CalibCoeffA);
            return CalibCoeffA;
        }

        /// <summary>
        /// Writes directly and updates the cache only on HS_SUCCESS, so a failed write leaves the
        /// last known value. Any other status is reported as HS_FAIL.
        /// </summary>
        public HS_STATUS WriteCalibrationCoefficientA(double Number)
        {
            if (WriteToSensor(1, Number) == HS_STATUS.HS_SUCCESS)
            {
                calibcoeffAMode = Number;                                                           //Update with the correct column - if not about to be overwritten
                return (HS_STATUS.HS_SUCCESS);
            }
            else
            {
                return (HS_STATUS.HS_FAIL);
            }
        }

        /// <summary>
        /// A call with one double argument binds to the overload without optional parameters, not
        /// to this one. Reaching this overload needs a table number or mode.
        /// </summary>
        public HS_STATUS WriteCalibrationCoefficientA(double Number, Int32 TableNumber = 0, Mode ModeToWrite = Mode.Standard)
        {
            if (WriteToSensor<double>(1, TableNumber, Number, ModeToWrite) == HS_STATUS.HS_SUCCESS)
            {
                // The field name is built the same way as in the mode read, so a read and a write
                // in the same mode share one cache field.
                var f = this.GetType().GetField(string.Concat("calibcoeffA", "Mode", GetModeString(ModeToWrite).Trim()), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                f.SetValue(this, Number);
                return (HS_STATUS.HS_SUCCESS);
            }
            else
            {
                return (HS_STATUS.HS_FAIL);
            }
        }

        /// <summary>
        /// With AddToQueue true, this returns HS_SUCCESS as soon as the task is queued. That only
        /// means it was queued; the sensor's own status is not returned to the caller.
        /// </summary>
        public HS_STATUS WriteCalibrationCoefficientA(double Number, Boolean AddToQueue)
        {
            if (AddToQueue == false)
            {
                return WriteCalibrationCoefficientA(Number);
            }
            else
            {
                SensorUpdate Task;    //This is the struct that could possibly go into the queue                    
                Task.MessageTyperequired = HydroLink.MessageType.Write;                 //WRITE AT THE SENSOR
                // Must be a double, because the worker's Write branch picks WriteToSensor by the
                // runtime type and unboxes with (Double).
                Task.ReturnValue = Number;                                              //This is the required VALUE
                // On completion, the caching switch stores this value in calibcoeffAMode, whatever
                // the write returned.
                Task.SendParameter = Parameter.CALIBCOEFFA;                             //This PARAMETER as the type of variable to be write - not written back                   
                Task.ParamNumber = 1;                                                   //This is the number of the variable
                taskqueue.Add(Task);                  //Write the Calibration Coefficient A variable at the sensor
                return (HS_STATUS.HS_SUCCESS);
            }
        }

        /// <summary>
        /// Reads parameter 2 straight from the sensor and updates the cached calibcoeffBMode.
        /// </summary>
        public double ReadCalibrationCoefficientB()
        {
            calibcoeffBMode = ReadSensorDouble(2);
            return (calibcoeffBMode);
        }

        #region CalibCoeffB
        /// <summary>
        /// Stores the value in the field named "calibcoeffB" + "Mode" + the trimmed mode string.
        /// That field must exist, or SetValue is called on null and throws.
        /// </summary>
        public double ReadCalibrationCoefficientB(Mode ModeRequired, Int32 TableNumber = 0)
        {
            double CalibCoeffB = ReadSensorDouble(2, ModeRequired, TableNumber);
            var f = this.GetType().GetField(string.Concat("calibcoeffB", "Mode", GetModeString(ModeRequired).Trim()), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            f.SetValue(this, CalibCoeffB);
            return CalibCoeffB;
        }

        /// <summary>
        /// With AddToQueue true, this queues the read and returns 0 at once; the value arrives
        /// later through ThisTaskFinished.
        /// </summary>
        public double ReadCalibrationCoefficientB(Boolean AddToQueue)
        {
            if (AddToQueue == false)
            {
                return ReadCalibrationCoefficientB();
            }
            else
            {
                SensorUpdate TaskToRead;    //This is the struct that could possibly go into the queue                    
                TaskToRead.MessageTyperequired = HydroLink.MessageType.Read;            //READ AT THE SENSOR
                // A boxed double marks the read type for the worker; the 0 is not a result.
                TaskToRead.ReturnValue = Convert.ToDouble(0);                           //This is here to determine the REQUIRED type
                TaskToRead.SendParameter = Parameter.CALIBCOEFFB;                       //This PARAMETER as the type of variable to be returned on the event                   
                // Must match the 2 used by the direct read and write of coefficient B.
                TaskToRead.ParamNumber = 2;                                             //This is the number of the variable
                taskqueue.Add(TaskToRead);                  //Read the Calibration Coefficient B variable at the sensor
                return (0);
            }
        }

        #endregion

        /// <summary>
        /// The cache is updated only when the direct write returns HS_SUCCESS; any other status
        /// becomes HS_FAIL.
        /// </summary>
        public HS_STATUS WriteCalibrationCoefficientB(double Number)
        {
            if (WriteToSensor(2, Number) == HS_STATUS.HS_SUCCESS)
            {
                calibcoeffBMode = Number;                                                           //Update with the correct column - if not about to be overwritten
                return (HS_STATUS.HS_SUCCESS);
            }
            else
            {
                return (HS_STATUS.HS_FAIL);
            }
        }

        /// <summary>
        /// With AddToQueue true, HS_SUCCESS means only that the task was queued.
        /// </summary>
        public HS_STATUS WriteCalibrationCoefficientB(double Number, Boolean AddToQueue)
        {
            if (AddToQueue == false)
            {
                return WriteCalibrationCoefficientB(Number);
            }
            else
            {
                SensorUpdate Task;    //This is the struct that could possibly go into the queue                    
                Task.MessageTyperequired = HydroLink.MessageType.Write;                 //WRITE AT THE SENSOR
                // Must be a double, because the worker unboxes Write values by their runtime type
                // name.
                Task.ReturnValue = Number;                                              //This is the required VALUE
                Task.SendParameter = Parameter.CALIBCOEFFB;                             //This PARAMETER as the type of variable to be write - not written back                   
                Task.ParamNumber = 2;                                                   //This is the number of the variable
                taskqueue.Add(Task);                  //Write the Calibration Coefficient B variable at the sensor
                return (HS_STATUS.HS_SUCCESS);
            }
        }

        /// <summary>
        /// One-argument calls bind to the overload without optional parameters, so this overload
        /// needs a table number or mode to be chosen.
        /// </summary>
        public HS_STATUS WriteCalibrationCoefficientB(double Number, Int32 TableNumber = 0, Mode ModeToWrite = Mode.Standard)
        {
            if (WriteToSensor<double>(2, TableNumber, Number, ModeToWrite) == HS_STATUS.HS_SUCCESS)
            {
                // Shares its built field name with the mode read of coefficient B.
                var f = this.GetType().GetField(string.Concat("calibcoeffB", "Mode", GetModeString(ModeToWrite).Trim()), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                f.SetValue(this, Number);
                return (HS_STATUS.HS_SUCCESS);
            }
            else
            {
                return (HS_STATUS.HS_FAIL);
            }
        }

        /// <summary>
        /// Reads parameter 3 straight from the sensor and updates the cached calibcoeffCMode.
        /// </summary>
        public double ReadCalibrationCoefficientC()
        {
            calibcoeffCMode = ReadSensorDouble(3);//Read directly
            return (calibcoeffCMode);
        }

        /// <summary>
        /// With AddToQueue true, this queues the read and returns 0 at once; the value arrives
        /// later through ThisTaskFinished.
        /// </summary>
        public double ReadCalibrationCoefficientC(Boolean AddToQueue)
        {
            if (AddToQueue == false)
            {
                return ReadCalibrationCoefficientC();
            }
            else
            {
                SensorUpdate TaskToRead;    //This is the struct that could possibly go into the queue                    
                TaskToRead.MessageTyperequired = HydroLink.MessageType.Read;            //READ AT THE SENSOR
                // A boxed double marks the read type for the worker; the 0 is not a result.
                TaskToRead.ReturnValue = Convert.ToDouble(0);                           //This is here to determine the REQUIRED type
                TaskToRead.SendParameter = Parameter.CALIBCOEFFC;                       //This PARAMETER as the type of variable to be returned on the event                   
                // Must match the 3 used by the direct read and write of coefficient C.
                TaskToRead.ParamNumber = 3;                                             //This is the number of the variable
                taskqueue.Add(TaskToRead);                  //Read the Calibration Coefficient C variable at the sensor
                return (0);
            }
        }

        /// <summary>
        /// Stores the value in the field named "calibcoeffC" + "Mode" + the trimmed mode string.
        /// That field must exist, or SetValue is called on null and throws.
        /// </summary>
        public double ReadCalibrationCoefficientC(Mode ModeRequired, Int32 TableNumber = 0)
        {
            double CalibCoeffC = ReadSensorDouble(3, ModeRequired, TableNumber);
            var f = this.GetType().GetField(string.Concat("calibcoeffC", "Mode", GetModeString(ModeRequired).Trim()), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            f.SetValue(this, CalibCoeffC);
            return CalibCoeffC;
        }

        /// <summary>
        /// The cache is updated only when the direct write returns HS_SUCCESS; any other status
        /// becomes HS_FAIL.
        /// </summary>
        public HS_STATUS WriteCalibrationCoefficientC(double Number)
        {
            if (WriteToSensor(3, Number) == HS_STATUS.HS_SUCCESS)
            {
                calibcoeffCMode = Number;                                                           //Update with the correct column - if not about to be overwritten
                return (HS_STATUS.HS_SUCCESS);
            }
            else
            {
                return (HS_STATUS.HS_FAIL);
            }
        }

        /// <summary>
        /// With AddToQueue true, HS_SUCCESS means only that the task was queued.
        /// </summary>
        public HS_STATUS WriteCalibrationCoefficientC(double Number, Boolean AddToQueue)
        {
            if (AddToQueue == false)
            {
                return WriteCalibrationCoefficientC(Number);
            }
            else
            {
                SensorUpdate Task;    //This is the struct that could possibly go into the queue                    
                Task.MessageTyperequired = HydroLink.MessageType.Write;                    //WRITE AT THE SENSOR
                // Must be a double, because the worker unboxes Write values by their runtime type
                // name.
                Task.ReturnValue = Number;                                              //This is the required VALUE
                Task.SendParameter = Parameter.CALIBCOEFFC;                             //This PARAMETER as the type of variable to be write - not written back                   
                Task.ParamNumber = 3;                                                   //This is the number of the variable
                taskqueue.Add(Task);                  //Write the Calibration Coefficient C variable at the sensor
                return (HS_STATUS.HS_SUCCESS);
            }
        }
        #endregion *********************  Public properties and methods  ***************************
    }
}
