// Stands in for SharePoint, the host program that loads the field type: only the members that
// src/ calls, worked out from those callers.
using System;
using System.Xml;
using Microsoft.SharePoint.WebControls;

namespace Microsoft.SharePoint
{
    /// <summary>
    /// A list's column, kept as its definition: a Field element of the list's field collection.
    /// </summary>
    public class SPField
    {
        private readonly XmlElement definition;

        public SPField(SPFieldCollection fields, string fieldName)
        {
            definition = fields.Find(fieldName);
            if (definition == null) throw new ArgumentException("The list has no field named " + fieldName + ".");
        }

        public SPField(SPFieldCollection fields, string typeName, string displayName)
        {
            definition = fields.Create(typeName, displayName);
        }

        public string SchemaXml { get { return definition.OuterXml; } }

        public string InternalName { get { return definition.GetAttribute("Name"); } }

        public string Title { get { return definition.GetAttribute("DisplayName"); } }

        public bool Required { get { return definition.GetAttribute("Required") == "TRUE"; } }

        public virtual string DefaultValue { get; set; }

        public virtual BaseFieldControl FieldRenderingControl { get { return null; } }

        public virtual Type FieldValueType { get { return typeof(string); } }

        public virtual string GetValidatedString(object value)
        {
            return value == null ? null : value.ToString();
        }

        public virtual object GetFieldValueForEdit(object value)
        {
            return value == null ? null : value.ToString();
        }

        public object GetCustomProperty(string propertyName)
        {
            XmlElement property = CustomProperty(propertyName);
            return property == null ? null : property.InnerText;
        }

        public void SetCustomProperty(string propertyName, object propertyValue)
        {
            XmlElement property = CustomProperty(propertyName);
            if (property == null)
            {
                property = (XmlElement)definition.AppendChild(definition.OwnerDocument.CreateElement("Property"));
                property.SetAttribute("Name", propertyName);
            }
            property.InnerText = Convert.ToString(propertyValue);
        }

        // A custom property is kept in the definition as the text of a Property element that has
        // its name.
        private XmlElement CustomProperty(string propertyName)
        {
            return (XmlElement)definition.SelectSingleNode("Property[@Name='" + propertyName + "']");
        }
    }
}
