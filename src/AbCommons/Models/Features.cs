/*
 * Feature switches of an app. The tests show each one sent as a True or False request parameter,
 * such as feat_tip.
 */
namespace AbCommons.Models
{
    public class Features
    {
        public bool Advertisements { get; set; }
        public bool Expires { get; set; }
        public bool LiteRegistration { get; set; }
        public bool TipScreen { get; set; }
    }
}
