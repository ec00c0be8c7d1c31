/*
 * Drives the XML field controls the way a form would. Each test builds a field from a definition
 * through FieldTests.Field and wraps it in its rendering control with Control, setting a mode and
 * a value. It then either renders the control to HTML or calls Validate. The assertions pin down
 * three things: the edit box markup with its dialog script call, the messages Validate leaves, and
 * how an XmlField's stylesheet output depends on mode and value.
 */
using System.IO;
using System.Web.UI;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using Xunit;
using static XmlFieldType.Tests.FieldTests;

namespace XmlFieldType.Tests
{
    public class ControlTests
    {
        // As the host puts a field's control into its form.
        private static T Control<T>(SPField field, SPControlMode mode, object value) where T : BaseXmlField
        {
            // Assert.IsType passes only if FieldRenderingControl is exactly T, so each test also
            // checks which control class the field type returns. That control must already carry
            // the field's internal name as FieldName.
            T control = Assert.IsType<T>(field.FieldRenderingControl);
            Assert.Equal(field.InternalName, control.FieldName);
            control.ID = field.InternalName;
            control.Field = field;
            control.ControlMode = mode;
            // The stored item value and the control's current Value both start from the same
            // input, so a test can later replace Value alone.
            control.ItemFieldValue = control.Value = value;
            return control;
        }

        private static string Render(Control control)
        {
            StringWriter html = new StringWriter();
            // RenderControl writes the control and its children into the StringWriter, and the
            // tests match substrings of that HTML.
            control.RenderControl(new HtmlTextWriter(html));
            return html.ToString();
        }

        [Fact]
        public void ValueIsEditedInTheTextBoxBesideTheEditorButton()
        {
            BaseXmlField control = Control<BaseXmlField>(Field<SPFieldXmlBase>("<Field Name='F'/>"), SPControlMode.Edit, "<a>Hi</a>");
            Assert.Equal("<a>Hi</a>", control.Value);
            string html = Render(control);
            // The rendered attribute encodes < as &lt; but leaves > as it is. The script arguments
            // come out as &#39;-quoted IDs prefixed with F, the control's ID, because the control
            // is a naming container.
            Assert.Contains("value=\"&lt;a>Hi&lt;/a>\"", html);
            Assert.Contains("showXmlDialog(&#39;F_dialog&#39;,&#39;F_code&#39;,&#39;F_ctl00&#39;)", html);
        }

        [Fact]
        public void ValidateReportsAMissingOrMalformedValueOutsideDisplayMode()
        {
            SPField field = Field<SPFieldXmlBase>("<Field Name='F' DisplayName='Notes' Required='TRUE'/>");
            // With Required='TRUE' and a null value in New mode, the message is built from the
            // DisplayName, Notes.
            BaseXmlField control = Control<BaseXmlField>(field, SPControlMode.New, null);
            control.Validate();
            Assert.Equal("Notes must have a value.", control.ErrorMessage);
            Assert.False(control.IsValid);
            control = Control<BaseXmlField>(field, SPControlMode.Edit, "<a>");
            control.Validate();
            Assert.StartsWith("Notes contains invalid Xml. ", control.ErrorMessage);
            Assert.False(control.IsValid);
            control.Value = "<a/>";
            control.Validate(); // A control that has failed keeps its message.
            Assert.False(control.IsValid);
            // IsValid is set true only in the BaseFieldControl constructor, so a fresh control is
            // needed to see a good value pass.
            control = Control<BaseXmlField>(field, SPControlMode.Edit, "<a/>");
            control.Validate();
            Assert.True(control.IsValid);
            // In Display mode nothing is checked, so even the malformed '<a>' leaves the control
            // valid.
            control = Control<BaseXmlField>(field, SPControlMode.Display, "<a>");
            control.Validate();
            Assert.True(control.IsValid);
        }

        [Fact]
        public void XmlFieldRendersThroughTheTemplateNamedAfterItsMode()
        {
            // The RenderXml stylesheet receives the mode as its ControlMode parameter and calls
            // the template named Display. With '<book>Emma</book>' as the value, that produces
            // '<b>Display: Emma</b>'.
            SPField field = Field<SPFieldXml>("<Field Name='F'><Property Name='RenderXml'><![CDATA[<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'>"
                + "<xsl:output method='html'/><xsl:param name='ControlMode'/><xsl:template match='/'><xsl:call-template name='Display'/></xsl:template>"
                + "<xsl:template name='Display'><b><xsl:value-of select='concat($ControlMode, \": \", book)'/></b></xsl:template></xsl:stylesheet>]]></Property></Field>");
            Assert.Equal("<b>Display: Emma</b>", Render(Control<XmlField>(field, SPControlMode.Display, "<book>Emma</book>")).Trim());
            // A null or empty value still runs the stylesheet, which finds no book element, so
            // only the mode text appears.
            Assert.Equal("<b>Display: </b>", Render(Control<XmlField>(field, SPControlMode.Display, null)).Trim());
            Assert.Equal("<b>Display: </b>", Render(Control<XmlField>(field, SPControlMode.Display, "")).Trim());
            // In Edit mode the value is expected in the text box rather than in stylesheet output.
            Assert.Contains("value=\"&lt;book>Emma&lt;/book>\"", Render(Control<XmlField>(field, SPControlMode.Edit, "<book>Emma</book>")));
            // A field with no RenderXml property shows the text box even in Display mode.
            field = Field<SPFieldXml>("<Field Name='F'/>");
            Assert.Contains("value=\"&lt;book>Emma&lt;/book>\"", Render(Control<XmlField>(field, SPControlMode.Display, "<book>Emma</book>")));
        }
    }
}
