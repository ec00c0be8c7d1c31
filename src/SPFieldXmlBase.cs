/*
 * Defines a list field whose values are XML strings and which reports XmlDocument as its value
 * type. The field renders with BaseXmlField. Its default value is read from the Default element of
 * the field's own schema XML. GetValidatedString rejects empty required values and malformed XML
 * before passing the value to the base conversion. GetFieldXml parses a stored string into a
 * document with external resolution turned off.
 */
using System;
using Microsoft.SharePoint;
using System.Xml;
using Microsoft.SharePoint.WebControls;
using System.Web.UI;

namespace XmlFieldType
{
    public class SPFieldXmlBase : SPField
    {
        public SPFieldXmlBase(SPFieldCollection fields, string fieldName) : base(fields, fieldName) { }
        public SPFieldXmlBase(SPFieldCollection fields, string typeName, string displayName) : base(fields, typeName, displayName) { }

        public override BaseFieldControl FieldRenderingControl
        {
            get 
            {
                BaseFieldControl fieldControl = new BaseXmlField(this);
                fieldControl.FieldName = InternalName;
                return fieldControl;
            }
        }

        public override Type FieldValueType
        {
            get { return typeof(XmlDocument); }
        }

        public override string DefaultValue
        {
            get
            {
                // The field definition is parsed on each read. InnerXml keeps markup, so
                // <Default><a/></Default> returns "<a/>", and a definition with no Default element
                // gives null.
                XmlDocument definitionDoc = new XmlDocument();
                definitionDoc.LoadXml(base.SchemaXml);
                XmlNode defaultNode = definitionDoc.SelectSingleNode("Field/Default");
                if (defaultNode != null)
                {
                    return defaultNode.InnerXml;
                }
                return null;
            }
            set
            {
                base.DefaultValue = value;
            }
        }

        public override string GetValidatedString(object value)
        {
            // The value must be null or a string, because it is cast to string here and below.
            if (Required && (value == null || (string)value == String.Empty))
            {
                throw new SPFieldValidationException(String.Format("{0} must have a value.", this.Title));
            }

            if (value != null && (string)value != String.Empty)
            {
                XmlDocument valueDoc = new XmlDocument();
                // External DTDs and entities are not resolved while well-formedness is checked.
                valueDoc.XmlResolver = null;
                try
                {
                    valueDoc.LoadXml(value.ToString());
                }
                catch (XmlException xmlEx)
                {
                    throw new SPFieldValidationException(String.Format("{0} has an invalid value. {1}", this.Title, xmlEx.Message), xmlEx);
                }
            }

            // Reached only when the value is empty and not required, or when it is well-formed
            // XML.
            return base.GetValidatedString(value);
        }

        public virtual XmlDocument GetFieldXml(string value)
        {
            // Throws XmlException for malformed input, including an empty string; XmlField passes
            // an empty document in that case instead of calling this method.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(value);
            return xmlDoc;
        }
    }
}
