/*
 * Plain data holders with no behaviour: a public id and name pair set by a constructor, a single
 * string ID, and a pair of frequency and amplitude values.
 */
using Newtonsoft.Json;

namespace FenveRia.ServiceManagerService
{
    public class Hero
    {
        public int id;
        public string name;
        public Hero(int id, string name)
        {
            this.id = id;
            this.name = name;
        }
    }
    public class SensorIDClass
    {
        public string ID { get; set; }
    }

    public class FactoryValues
    {
        public double Frequency { get; set; }
        public double Amplitude { get; set; }
    }
}
