/*
 * Carries the outcome of a settings save: a success flag and a message.
 */
namespace FenveRia.ServiceManagerService.Models
{
    public class SaveSettingsStatus
    {
        public bool IsSuccessful { get; set; }
        public string Message { get; set; }

        public SaveSettingsStatus()
        { }
    }
}
