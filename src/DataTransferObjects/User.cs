/*
 * Stored user identity, serialized to XML under short element names. The constructor assigns a new
 * GUID as AbUserId, which both login and the machine-bound system id rely on. Token is filled by a
 * successful login.
 */
using System;
using System.Xml.Serialization;

namespace GarmeTo.Model.DataTransferObjects
{
    [XmlRoot("ui")]
    public class User
    {
        public User()
        {
            AbUserId = Guid.NewGuid().ToString();
        }

        [XmlElement("em")]
        // ReSharper disable once InconsistentNaming
        public string Email { get; set; }

        [XmlElement("fn")]
        // ReSharper disable once InconsistentNaming
        public string FirstName { get; set; }

        [XmlElement("ln")]
        // ReSharper disable once InconsistentNaming
        public string LastName { get; set; }

        [XmlElement("abid")]
        // ReSharper disable once InconsistentNaming
        public string AbUserId { get; set; }

        [XmlElement("token")]
        // ReSharper disable once InconsistentNaming
        public string Token { get; set; }

        /// <summary>
        /// Token is left out of this text, which Registration.ToString and the SendActivationLink
        /// error message include.
        /// </summary>
        public override string ToString()
        {
            return
                "Email: " + Email + " " +
                "FirstName: " + FirstName + " " +
                "LastName: " + LastName + " " +
                "AbUserId: " + AbUserId;
        }
    }
}
