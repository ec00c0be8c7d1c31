/*
 * Checks the field classes' rules on save: GetValidatedString with required and well-formed
 * values, and a stored schema that is checked only when there is a value. A further test covers
 * DefaultValue taken from the definition. Field builds each field as the host would, and
 * ControlTests imports it.
 */
using System;
using Microsoft.SharePoint;
using Xunit;

namespace XmlFieldType.Tests
{
    public class FieldTests
    {
        // As the host makes a field: its class from the field type, its definition from the list.
        internal static T Field<T>(string definition) where T : SPField
        {
            // Every test's field is named F inside a Fields root, so SPFieldCollection.Find
            // locates it. A definition without Name='F' would make creation fail.
            return (T)Activator.CreateInstance(typeof(T), new SPFieldCollection("<Fields>" + definition + "</Fields>"), "F");
        }

        [Fact]
        public void SaveRequiresAValueOfWellFormedXml()
        {
            SPFieldXmlBase field = Field<SPFieldXmlBase>("<Field Name='F' DisplayName='Notes' Required='TRUE'/>");
            // Empty and null both fail under Required='TRUE'. Malformed XML fails with a different
            // prefix from the control's 'contains invalid Xml'.
            Assert.Equal("Notes must have a value.", Assert.Throws<SPFieldValidationException>(() => field.GetValidatedString("")).Message);
            Assert.Equal("Notes must have a value.", Assert.Throws<SPFieldValidationException>(() => field.GetValidatedString(null)).Message);
            Assert.StartsWith("Notes has an invalid value. ", Assert.Throws<SPFieldValidationException>(() => field.GetValidatedString("<a>")).Message);
            Assert.Equal("<a/>", field.GetValidatedString("<a/>"));
        }

        [Fact]
        public void SaveChecksTheStoredSchemaOnlyOnAValue()
        {
            // The schema is the CDATA text of the ValidationSchemaXml property and declares year
            // as xs:int, so 'soon' fails while 1815 passes.
            string schema = "<Property Name='ValidationSchemaXml'><![CDATA[<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'><xs:element name='year' type='xs:int'/></xs:schema>]]></Property>";
            SPFieldXml field = Field<SPFieldXml>("<Field Name='F' DisplayName='Year'>" + schema + "</Field>");
            Assert.StartsWith("Year has an invalid value. ", Assert.Throws<SPFieldValidationException>(() => field.GetValidatedString("<year>soon</year>")).Message);
            Assert.Equal("<year>1815</year>", field.GetValidatedString("<year>1815</year>"));
            // An empty value is returned without a schema check, and a field without a schema
            // accepts any well-formed value.
            Assert.Equal("", field.GetValidatedString(""));
            Assert.Equal("<year>soon</year>", Field<SPFieldXml>("<Field Name='F'/>").GetValidatedString("<year>soon</year>"));
        }

        [Fact]
        public void DefaultValueIsTheDefinitionsDefaultWithItsMarkup()
        {
            // The whole child markup of Default is expected, not its text 'Hi'. A definition
            // without Default gives null.
            Assert.Equal("<note>Hi</note>", Field<SPFieldXmlBase>("<Field Name='F'><Default><note>Hi</note></Default></Field>").DefaultValue);
            Assert.Null(Field<SPFieldXmlBase>("<Field Name='F'/>").DefaultValue);
        }
    }
}
