/*
 * Error body carried by each error status property of the response base.
 */
namespace Lorvinix.DeviceServices.Models
{
    public class DeviceError
    {
        public string Message { get; set; }

        public string ExceptionType { get; set; }
    }

    
}
