/*
 * Repository for sensors that converts between stored SensorEntities rows and
 * SensorCommunication.Contracts.SensorConfiguration objects. Every lookup matches the string
 * SensorID against the configuration's ID. Creation and update copy each public property of the
 * configuration onto the same-named entity property by reflection, and reading copies the other
 * way. Update falls back to creation when no sensor matches, and creation goes through the
 * overridden Insert with its duplicate check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DatabaseOperationsLinq;
using System.Data.Entity;
using System.Reflection;
namespace FenveRia.DAL
{
    public class SensorRepository : Repository<SensorEntities>
    {
        public SensorRepository(DbContext Context): base(Context)
        {
        }
        /// <summary>
        /// Throws ArgumentException if any stored sensor already has this SensorID; otherwise it
        /// passes the entity to base.Insert.
        /// </summary>
        public override void Insert(SensorEntities entity) 
        {
            SensorEntities ent = SearchFor(x => x.SensorID == entity.SensorID).FirstOrDefault();
            if (ent == null)
                base.Insert(entity);
            else
                throw (new ArgumentException("A sensor with this ID already exists"));
        }
        /// <summary>
        /// Does nothing if a sensor with the configuration's ID already exists, so repeated calls
        /// create at most one row.
        /// </summary>
        public void CreateFromDataTransferObject(Guid SiteID, string SensorID, SensorCommunication.Contracts.SensorConfiguration ConfigurationObject)
        {
            SensorEntities OurEntity = SearchFor(x => x.SensorID == ConfigurationObject.ID).FirstOrDefault();
            if (OurEntity == null)
            {
                OurEntity = new SensorEntities();
                OurEntity.ID = Guid.NewGuid();
                // Every public property of the configuration type must have a same-named,
                // assignable property on SensorEntities. Otherwise GetProperty returns null and
                // SetValue throws, or a type mismatch throws ArgumentException.
                foreach (PropertyInfo SourceProperty in ConfigurationObject.GetType().GetProperties())
                {
                    object PropertyValue = ConfigurationObject.GetType().GetProperty(SourceProperty.Name).GetValue(ConfigurationObject, null);
                    // CustomConfigs is always converted to int, with null becoming 0. Other values
                    // are copied only when non-null, and ID is skipped because the entity's Guid
                    // key is set separately.
                    if (SourceProperty.Name == "CustomConfigs")
                        OurEntity.GetType().GetProperty(SourceProperty.Name).SetValue(OurEntity, Convert.ToInt32(PropertyValue), null);
                    else if (PropertyValue != null && SourceProperty.Name != "ID")
                        OurEntity.GetType().GetProperty(SourceProperty.Name).SetValue(OurEntity, PropertyValue, null);
                }
                // SensorID is taken from the configuration's string ID, the same field that the
                // lookup above and the check in Insert compare.
                OurEntity.SensorID = ConfigurationObject.ID;
                OurEntity.SiteID = SiteID;
                // Uses the overridden Insert, which repeats the SensorID check and throws
                // ArgumentException on a match.
                Insert(OurEntity);
           }
        }

        /// <summary>
        /// Blocks the generic base overload because a sensor row needs a SiteID that a bare
        /// transfer object does not carry; the overload that takes SiteID is used instead.
        /// </summary>
        public override void CreateFromDataTransferObject<U>(U DataTransferObject)
        {
            throw new NotSupportedException("This method can not be used as the site ID is required to create the entity");
        }

        /// <summary>
        /// Updates the sensor found by the configuration's ID with the same reflective copy used on
        /// creation. Null source values leave stored values unchanged, while CustomConfigs is
        /// always overwritten. SiteID is reassigned, so an update can move a sensor to another
        /// site.
        /// </summary>
        public void UpdateFromDataTransferObject(Guid SiteID, string SensorID, SensorCommunication.Contracts.SensorConfiguration ConfigurationObject)
        {
            SensorEntities OurEntity = SearchFor(x => x.SensorID == ConfigurationObject.ID).FirstOrDefault();
            if (OurEntity != null)
            {
                foreach (PropertyInfo SourceProperty in ConfigurationObject.GetType().GetProperties())
                {
                    object PropertyValue = ConfigurationObject.GetType().GetProperty(SourceProperty.Name).GetValue(ConfigurationObject, null);
                    if (SourceProperty.Name == "CustomConfigs")
                        OurEntity.GetType().GetProperty(SourceProperty.Name).SetValue(OurEntity, Convert.ToInt32(PropertyValue), null);
                    else if (PropertyValue != null && SourceProperty.Name != "ID")
                        OurEntity.GetType().GetProperty(SourceProperty.Name).SetValue(OurEntity, PropertyValue, null);
                }
                OurEntity.SiteID = SiteID;
                OurEntity.SensorID = ConfigurationObject.ID;
                // Calls the base Update only after all copied values, SiteID and SensorID are in
                // place on the tracked entity.
                Update(OurEntity);
            }
            else
            {
                // No stored sensor matched, so the sensor is created instead, with the
                // configuration's ID passed as the SensorID.
                CreateFromDataTransferObject(SiteID, ConfigurationObject.ID, ConfigurationObject);
            }
        }
        /// <summary>
        /// The sensor must exist: for an unknown SensorID, FirstOrDefault yields null and reading
        /// SiteID from it throws NullReferenceException.
        /// </summary>
        public Guid GetSiteID(string SensorID)
        {
            return SearchFor(x => x.SensorID == SensorID).FirstOrDefault().SiteID;

        }
        /// <summary>
        /// Returns null when the predicate matches nothing. When several rows match, only the first
        /// is used. Each public property of SensorConfiguration is read from the same-named entity
        /// property, so each must exist on SensorEntities.
        /// </summary>
        public SensorCommunication.Contracts.SensorConfiguration GetDataTransferObject(Expression<Func<SensorEntities, bool>> Predicate)
        {
            SensorEntities OurEntity = SearchFor(Predicate).FirstOrDefault();
            SensorCommunication.Contracts.SensorConfiguration OurObject = new SensorCommunication.Contracts.SensorConfiguration();
            if (OurEntity != null)
            {
                foreach (PropertyInfo TargetProperty in OurObject.GetType().GetProperties())
                {
                    object PropertyValue = OurEntity.GetType().GetProperty(TargetProperty.Name).GetValue(OurEntity, null);
                    // CustomConfigs is cast from the stored int back to
                    // SensorClass.Sensor.SensorConfig. Null values and ID are skipped, and ID is
                    // set afterwards.
                    if (TargetProperty.Name == "CustomConfigs")
                        OurObject.GetType().GetProperty(TargetProperty.Name).SetValue(OurObject, (SensorClass.Sensor.SensorConfig)PropertyValue, null);
                    else if (PropertyValue != null && TargetProperty.Name != "ID")
                        OurObject.GetType().GetProperty(TargetProperty.Name).SetValue(OurObject, PropertyValue, null);
                }
                // The contract's ID is the entity's string SensorID, not its Guid key.
                OurObject.ID = OurEntity.SensorID;
                return (OurObject);
            }
            return (null);
        }
        /// <summary>
        /// Builds one configuration per entity by querying again on each SensorID, so the result
        /// follows the order of EntityList. An entity whose SensorID matches nothing stored gives a
        /// null entry, and entities sharing a SensorID each get the first match.
        /// </summary>
        public List<SensorCommunication.Contracts.SensorConfiguration> GetDataTransferObjectList(List<SensorEntities> EntityList)
        {
            List<SensorCommunication.Contracts.SensorConfiguration> ReturnList = new List<SensorCommunication.Contracts.SensorConfiguration>();
            foreach (SensorEntities ent in EntityList)
            {
                ReturnList.Add(GetDataTransferObject(x => x.SensorID == ent.SensorID));
            }
            return (ReturnList);
        }
        /// <summary>
        /// Returns the Guid key for a string SensorID; as with GetSiteID, the sensor must exist or
        /// a NullReferenceException is thrown.
        /// </summary>
        public Guid GetSensorEntityID(string SensorID)
        {
            return (SearchFor(x => x.SensorID == SensorID).FirstOrDefault().ID);
        }
    }
}
