using System;
using System.IO;
using WeldaLio.Bo.Core;

namespace WeldaLio.Services
{
    public static class ProjectLoader
    {
        /// <summary>
        /// Reads protection.xml beside the program; throws when it is missing or unreadable.
        /// </summary>
        public static ProjectOptionsManualProtection Load()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "protection.xml");
            var project = (ProjectOptionsManualProtection)XmlSerialization.Deserialize(XmlSerializers.ProjectOptionsManualProtection, File.ReadAllBytes(path));
            if (project == null)
                throw new InvalidDataException(path);
            return project;
        }
    }
}
