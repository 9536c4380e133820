/*
 * Version record with installation time, affiliate and a tracking flag; ToString formats it as
 * major.minor and adds the affiliate after a dash when one is set.
 */
using System;
using System.Text;

namespace GarmeTo.Model.DataTransferObjects
{
    public class Version
    {
        public int Major { get; set; }

        public int Minor { get; set; }

        public DateTime InstallationTime { get; set; }

        public string Affiliate { get; set; }

        public bool IsTracked { get; set; }

        public string GetVersionString()
        {
            var builder = new StringBuilder();
            builder.Append(Major);
            builder.Append(".");
            builder.Append(Minor);
            return builder.ToString();
        }

        public override string ToString()
        {
            // Example: Major 2, Minor 5 and Affiliate abc give "2.5 - abc"; a blank affiliate
            // gives just "2.5".
            if (string.IsNullOrWhiteSpace(Affiliate))
            {
                return GetVersionString();
            }

            var builder = new StringBuilder();
            builder.Append(GetVersionString());
            builder.Append(" - ");
            builder.Append(Affiliate);
            return builder.ToString();
        }
    }
}
