/*
 * Describes one registered program by app id and name, with its light-registration state and a
 * dictionary of Version entries keyed by string, which the constructor creates empty.
 */
using System;
using AbCommons.Collections;

namespace GarmeTo.Model.DataTransferObjects
{
    public class Program
    {
        public Program()
        {
            InstallationDates = new SerializableDictionary<string, Version>();
        }

        public string AppId { get; set; }
        public string Name { get; set; }

        public LiteRegistration LiteRegistration { get; set; }

        public SerializableDictionary<string, Version> InstallationDates { get; set; }
    }
}
