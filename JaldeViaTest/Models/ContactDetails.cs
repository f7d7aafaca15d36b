/*
 * Plain holder of three contact strings, with no change notification.
 */
namespace JaldeVia.Test.Models
{
    public class ContactDetails
    {
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public string TelcelNumber { get; set; }
    }
}
