/*
 * Repository for sensor calibrations that stamps LastModified with the local time before adding or
 * updating.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using DatabaseOperationsLinq;
using System.Data.Entity;
namespace FenveRia.DAL
{
    public class SensorCalibrationRepository : Repository<SensorCalibrationEntities>
    {
        public SensorCalibrationRepository(DbContext Context)
            : base(Context)
        {
        }
        /// <summary>
        /// Sets LastModified and then adds the entity directly to DatabaseSet rather than calling
        /// base.Insert.
        /// </summary>
        public override void Insert(SensorCalibrationEntities entity)
        {
            var result = SearchFor(x => x.SensorIdentity == entity.SensorIdentity && x.Name == entity.Name).FirstOrDefault();
            entity.LastModified = DateTime.Now;
            DatabaseSet.Add(entity);
        }

        public override void Update(SensorCalibrationEntities entity)
        {
            // A null entity is silently ignored, and base.Update is called only for a non-null
            // entity.
            if (entity != null)
            {
                entity.LastModified = DateTime.Now;
                base.Update(entity);
            }
        }
    }
}
