/*
 * Builds the installation Version record for an app from its dotted version string and its
 * affiliate.
 */
using System;
using AbCommons.Models;
using Version = GarmeTo.Model.DataTransferObjects.Version;

namespace GarmeTo.Model.Api
{
    public static class RegistrationApi
    {
        /// <summary>
        ///     Version of the app ("2.5", "2.5.1"), installed now
        /// </summary>
        public static Version CreateVersion(AppInformation appInformation)
        {
            // A null version becomes an empty string, so Split always returns at least one part
            // and parts[0] always exists.
            var parts = (appInformation.Version ?? string.Empty).Split('.');
            // TryParse leaves 0 when a part is missing or is not a number. For example, "2.5.1"
            // gives 2 and 5 and drops the third part, while "abc" gives 0 and 0.
            int.TryParse(parts[0], out var major);
            int.TryParse(parts.Length > 1 ? parts[1] : null, out var minor);
            return new Version
            {
                Major = major,
                Minor = minor,
                InstallationTime = DateTime.Now,
                Affiliate = appInformation.Affiliate
            };
        }
    }
}
