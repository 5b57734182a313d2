/*
 * Plain data record for one diagnostic test: its number, description, result text, fault color and
 * comment.
 */
using System.Windows.Media;
namespace FenveRia.ViewModels.Database
{
    public class DiagnosticResult
    {
        public int TestNumber { get; set; }
        public string TestDescription { get; set; }
        public string TestResult { get; set; }
        public Color FaultColor { get; set; }
        public string Comment { get; set; }
    }
}
