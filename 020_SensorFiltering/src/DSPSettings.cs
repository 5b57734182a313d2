/*
 * Turns a DSP filter level into the fixed gain and six feedback coefficients that FilterRawValues
 * reads for its three chained filter sections (A, B and C). Each level sets all seven values
 * together in the constructor, and they cannot be changed afterwards. The None level sets
 * everything to zero.
 */
namespace SensorFiltering
{
	public class DSPSettings
    {
		/// <summary>
		/// Only the listed DSPType values assign anything. Any other value, such as NotSupported,
		/// leaves every property at its default of 0.0, the same as None.
		/// </summary>
		public DSPSettings(SensorCommunication.Contracts.DSPType filterType)
        {
            switch (filterType)
            {
                case SensorCommunication.Contracts.DSPType.None:
                    Gain = 0.0;
                    Aa1 = 0.0;
                    Aa2 = 0.0;
                    Ba1 = 0.0;
                    Ba2 = 0.0;
                    Ca1 = 0.0;
                    Ca2 = 0.0;
                    break;

                // The coefficients move closer to -2 and 1 from VeryLight to VeryHeavy, and Gain
                // shrinks along with them. Each row must be kept as a matched set of seven values.
                case SensorCommunication.Contracts.DSPType.VeryLight:
                    Gain = 0.00237214;
                    Aa1 = -1.814045;
                    Aa2 = 0.8232505;
                    Ba1 = -1.8580433;
                    Ba2 = 0.8674721;
                    Ca1 = -1.9395219;
                    Ca2 = 0.9493642;
                    break;

                case SensorCommunication.Contracts.DSPType.Light:
                    Gain = 0.00061179;
                    Aa1 = -1.905019;
                    Aa2 = 0.9074281;
                    Ba1 = -1.9289423;
                    Ba2 = 0.9313817;
                    Ca1 = -1.9718318;
                    Ca2 = 0.9743255;
                    break;

                case SensorCommunication.Contracts.DSPType.Medium:
                    Gain = 0.00015539;
                    Aa1 = -1.9519862;
                    Aa2 = 0.9526029;
                    Ba1 = -1.9644606;
                    Ba2 = 0.9650812;
                    Ca1 = -1.9864482;
                    Ca2 = 0.9870757;
                    break;

                case SensorCommunication.Contracts.DSPType.Heavy:
                    Gain = 0.00008776;
                    Aa1 = -1.9638897;
                    Aa2 = 0.9642387;
                    Ba1 = -1.9733442;
                    Ba2 = 0.9736949;
                    Ca1 = -1.9899371;
                    Ca2 = 0.9902907;
                    break;

                case SensorCommunication.Contracts.DSPType.VeryHeavy:
                    Gain = 0.00006909;
                    Aa1 = -1.967952;
                    Aa2 = 0.9682269;
                    Ba1 = -1.976365;
                    Ba2 = 0.976641;
                    Ca1 = -1.9911081;
                    Ca2 = 0.9913862;
                    break;
            }
        }

        /// <summary>
        /// Gain multiplies each section's input. Aa1/Aa2, Ba1/Ba2 and Ca1/Ca2 are the first-sample
        /// and second-sample feedback weights for sections A, B and C.
        /// </summary>
        public double Gain { get; private set; }
        public double Aa1 { get; private set; }
        public double Aa2 { get; private set; }
        public double Ba1 { get; private set; }
        public double Ba2 { get; private set; }
        public double Ca1 { get; private set; }
        public double Ca2 { get; private set; }
	}
}
