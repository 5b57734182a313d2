using System;

namespace Dalvevio.Math
{
        /// <summary>
        /// Moisture and weight calculations. 
        /// </summary>
        public static class MoistureCalculator
        {
                /// <summary>
                /// Determines the material MC based on the dry and wet weights.
                /// </summary>
                /// <param name="dryWeight">The dry weight.</param>
                /// <param name="wetWeight">The wet weight.</param>
                /// <param name="bowlWeight">The bowl weight is a constant that may be set to 0 if it is to be ignored.</param>
                /// <returns></returns>
                public static double calculateDryWeightMoisture(double dryWeight, double wetWeight, double bowlWeight = 0)
                {
                        // Moisture as a percent of dry mass; for example wet 110 and dry 100 give
                        // 10. A dry weight equal to the bowl weight divides by zero.
                        return ((wetWeight - dryWeight) / (dryWeight - bowlWeight)) * 100;

                }

                /// <summary>
                /// Calculates the material MC based on the dry and wet weights.
                /// </summary>
                /// <param name="dryWeight">The dry weight.</param>
                /// <param name="wetWeight">The wet weight.</param>
                /// <param name="bowlWeight">The bowl weight is a constant that may be set to 0 if it is to be ignored.</param>
                /// <returns></returns>
                public static double calculateWetWeightMoisture(double dryWeight, double wetWeight, double bowlWeight = 0)
                {
                        // Moisture as a percent of wet mass; the same weights 110 and 100 give
                        // 9.09.
                        return ((wetWeight - dryWeight) / (wetWeight - bowlWeight)) * 100;

                }

                /// <summary>
                /// Calculates the dry weight based on the wet weight and moisture percentage.
                /// </summary>
                /// <param name="materialWetWeight">The wet weight of the material.</param>
                /// <param name="moisturePercent">The moisture percent.</param>
                /// <returns></returns>
                public static double calculateMaterialDryWeight(double materialWetWeight, double moisturePercent)
                {
                        // Uses dry-basis moisture; for example 110 wet at 10 percent gives 100
                        // dry. A moisture of -100 divides by zero.
                        return materialWetWeight * 100 / (100 + moisturePercent);
                }

                /// <summary>
                /// Calculates the water content.
                /// </summary>
                /// <param name="materialWetWeight">The wet weight of the material.</param>
                /// <param name="moisturePercentage">The moisture percentage.</param>
                /// <returns></returns>
                public static double calculateWaterContent(double materialWetWeight, double moisturePercentage)
                {
                        // subtract the dry weight from the wet weight
                        return materialWetWeight - calculateMaterialDryWeight(materialWetWeight, moisturePercentage);
                }

                /// <summary>
                /// Calculates the batch weight.
                /// </summary>
                /// <param name="requiredDryweight">The required dryweight.</param>
                /// <param name="moisturePercentage">The moisture percentage.</param>
                /// <returns></returns>
                public static double calculateBatchWeight(double requiredDryweight, double moisturePercentage)
                {
                        // Inverse of calculateMaterialDryWeight; for example 100 dry at 10 percent
                        // gives 110.
                        return requiredDryweight * (1 + (moisturePercentage / 100));
                }
        }
}
