/*
 * Light-registration state of one program: when the activation link was sent, whether activation
 * is done and the version it applies to.
 */
using System;

namespace GarmeTo.Model.DataTransferObjects
{
    public class LiteRegistration
    {
        public LiteRegistration()
        {
            ActivationLinkSend = DateTime.MinValue;
        }

        public Version Version { get; set; }

        public DateTime ActivationLinkSend { get; set; }

        public bool Activated { get; set; }
    }
}
