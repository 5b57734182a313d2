/*
 * Repository for calibration points that adds no members; every operation comes from the generic
 * Repository base over the given context.
 */
using System.Linq.Expressions;
using DatabaseOperationsLinq;
using System.Data.Entity;
namespace FenveRia.DAL
{
    public class CalibrationPointRepository : Repository<CalibrationPointEntities>
    {
        public CalibrationPointRepository(DbContext Context): base(Context)
        {
        }
    }
}
