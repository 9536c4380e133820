/*
 * Describes the calling app: its identity, version, affiliate and build data, plus its feature
 * switches. The constructor creates the Features object, so Features is not null unless a caller
 * sets it to null.
 */
namespace AbCommons.Models
{
    public class AppInformation
    {
        public AppInformation()
        {
            Features = new Features();
        }

        public string AppId { get; set; }
        public string AppName { get; set; }
        public string Version { get; set; }
        public string Affiliate { get; set; }
        public string BuildNumber { get; set; }
        public string BuildId { get; set; }

        public Features Features { get; set; }
    }
}
