/*
 * Repository for sensor calibration points that adds no members; every operation comes from the
 * generic Repository base.
 */
using System.Linq.Expressions;
using DatabaseOperationsLinq;
using System.Data.Entity;
namespace FenveRia.DAL
{
    public class SensorCalibrationPointRepository : Repository<SensorCalibrationPointEntities>
    {
        public SensorCalibrationPointRepository(DbContext Context): base(Context)
        {
        }
    }
}
