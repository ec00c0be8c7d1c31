/*
 * Extends the XML field with two string custom properties: an XSLT used for rendering and an XSD
 * used for validation. Its rendering control is XmlField, which reads RenderXml.
 * GetValidatedString first runs the base required and well-formedness checks. Then, when both a
 * schema and a value are present, it validates the value against that schema and turns XML and
 * schema errors into field validation exceptions.
 */
using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using System.Xml;
using System.Xml.Schema;
using System.IO;


namespace XmlFieldType
{
    public class SPFieldXml : SPFieldXmlBase
    {
        /// <summary>
        /// Names of the custom properties under which the stylesheet and schema strings are stored
        /// on the field.
        /// </summary>
        private const string RENDER_XML = "RenderXml";
        private const string SCHEMA_XML = "ValidationSchemaXml";

        public SPFieldXml(SPFieldCollection fields, string fieldName) : base(fields, fieldName) { }
        public SPFieldXml(SPFieldCollection fields, string typeName, string displayName) : base(fields, typeName, displayName) { }

        public override BaseFieldControl FieldRenderingControl
        {
            get 
            {
                // XmlField uses this field's RenderXml and GetFieldXml when it renders.
                BaseFieldControl fieldControl = new XmlField(this);
                fieldControl.FieldName = InternalName;
                return fieldControl;
            }
        }

        public string ValidationSchemaXml
        {
            get
            {
                // Concatenating with "" turns a missing property into an empty string, so callers
                // can test it with IsNullOrEmpty.
                return "" + GetCustomProperty(SCHEMA_XML);
            }
            set
            {
                SetCustomProperty(SCHEMA_XML, value);
            }
        }

        public string RenderXml
        {
            get
            {
                return "" + GetCustomProperty(RENDER_XML);
            }
            set
            {
                SetCustomProperty(RENDER_XML, value);
            }
        }

        public override string GetValidatedString(object value)
        {
            // Runs first, so empty required values and malformed XML throw before any schema is
            // parsed. Its result is returned unchanged when validation passes.
            string output = base.GetValidatedString(value);
            if (!string.IsNullOrEmpty(this.ValidationSchemaXml) && value != null && value.ToString() != String.Empty)
            {
                try
                {
                    StringReader xsdStringReader = new StringReader(this.ValidationSchemaXml);
                    // The schema is parsed on every call. With a null handler, errors in the
                    // schema itself throw XmlSchemaException.
                    XmlSchema xmlSchema = XmlSchema.Read(xsdStringReader, null);
                    XmlReaderSettings validationSettings = new XmlReaderSettings();
                    // No validation event handler is attached, so a schema violation throws during
                    // Read; XmlSchemaValidationException derives from XmlSchemaException and is
                    // caught below.
                    validationSettings.ValidationType = ValidationType.Schema;
                    validationSettings.Schemas.Add(xmlSchema);
                    StringReader strReader = new StringReader(value.ToString());
                    XmlReader reader = XmlReader.Create(strReader, validationSettings);
                    using (reader)  //Validation will occur here
                    {
                        // Reading to the end drives validation over the whole document; the loop
                        // body is empty by design.
                        while (reader.Read())
                        {
                        }
                    }
                    return output;
                }
                catch (XmlException xmlEx)
                {
                    // Both kinds of failure are rethrown as SPFieldValidationException, carrying
                    // the field title, the parser message and the inner exception.
                    throw new SPFieldValidationException(String.Format("{0} has an invalid value. {1}", this.Title, xmlEx.Message), xmlEx);
                }
                catch (XmlSchemaException schemaEx)
                {
                    throw new SPFieldValidationException(String.Format("{0} has an invalid value. {1}", this.Title, schemaEx.Message), schemaEx);
                }
            }
            else
            {
                return output;
            }
        }
    }
}
