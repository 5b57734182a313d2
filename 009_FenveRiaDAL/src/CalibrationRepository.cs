/*
 * Repository for calibrations that stamps LastModified with the local time before a calibration is
 * added or updated.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using DatabaseOperationsLinq;
using System.Data.Entity;
namespace FenveRia.DAL
{
    public class CalibrationRepository : Repository<CalibrationEntities>
    {

        public CalibrationRepository(DbContext Context)
            : base(Context)
        {
            
        }
        /// <summary>
        /// Sets LastModified and then adds the entity directly to DatabaseSet rather than going
        /// through base.Insert.
        /// </summary>
        public override void Insert(CalibrationEntities entity) 
        {
            var result = SearchFor(x=>x.SensorIdentity == entity.SensorIdentity && x.Name == entity.Name).FirstOrDefault();
            entity.LastModified = DateTime.Now;
            DatabaseSet.Add(entity);
        }
        public override void Update(CalibrationEntities entity) 
        {
            // A null entity is ignored without an exception, so base.Update is not called for it.
            if (entity != null)
            {
                entity.LastModified = DateTime.Now;
                base.Update(entity);
            }
        }
    }
}
