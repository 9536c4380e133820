/*
 * XML root for stored registration data, with the user under the ui element and the programs list.
 * The constructor creates both, so a fresh instance has an empty list and a User with a new GUID
 * id.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GarmeTo.Model.DataTransferObjects
{
    [XmlRoot("root")]
    public class Registration
    {
        public Registration()
        {
            Programs = new List<Program>();
            User = new User();
        }

        [XmlElement("ui")]
        // ReSharper disable once InconsistentNaming
        public User User { get; set; }

        [XmlElement("programs")]
        public List<Program> Programs { get; set; }

        public int Version { get; set; }

        public override string ToString()
        {
            return "RegistrationVo: User:" + User;
        }
    }
}
