/*
 * Holds the four curve coefficients, A to D, that SeedPointCalculator passes to its conversion.
 */
using System;

namespace Dalvevio.Math
{
        public class CalibrationCoefficients{
                public double ACoeff{ get; set; }
                public double BCoeff{ get; set; }
                public double CCoeff{ get; set; }
                public double DCoeff{ get; set; }     
     }
}
