// Stands in for SharePoint, the host program that loads the field type: only the members that
// src/ calls, worked out from those callers.
using System.Xml;

namespace Microsoft.SharePoint
{
    /// <summary>
    /// A list's field definitions: the Field elements under the root of a Fields document.
    /// </summary>
    public class SPFieldCollection
    {
        private readonly XmlDocument fields = new XmlDocument();

        public SPFieldCollection(string fieldsXml)
        {
            fields.LoadXml(fieldsXml);
        }

        internal XmlElement Find(string fieldName)
        {
            foreach (XmlElement field in fields.DocumentElement.SelectNodes("Field"))
            {
                if (field.GetAttribute("Name") == fieldName) return field;
            }
            return null;
        }

        // A new field's definition, not yet one of the list's.
        internal XmlElement Create(string typeName, string displayName)
        {
            XmlElement field = fields.CreateElement("Field");
            field.SetAttribute("Type", typeName);
            field.SetAttribute("Name", displayName);
            field.SetAttribute("DisplayName", displayName);
            return field;
        }
    }
}
