/*
 * Renders the XML field through the field's stylesheet when that stylesheet declares a named
 * template for the current control mode. Otherwise it falls back to the standard control. The
 * stylesheet and the item's XML value are parsed on each render. The mode name is passed to the
 * transform as the ControlMode parameter.
 */
using System;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Xsl;
using System.Xml.XPath;

namespace XmlFieldType
{

    public class XmlField : BaseXmlField
    {
        /// <summary>
        /// Typed as SPFieldXml so RenderXml and GetFieldXml can be reached.
        /// </summary>
        private SPFieldXml field;

        public XmlField(SPFieldXml parentField)
        {
            this.field = parentField;
        }

        protected override void Render(HtmlTextWriter output)
        {
            // With no stylesheet stored, the text box and dialog are rendered as usual.
            if (String.IsNullOrEmpty(field.RenderXml))
            {
                base.Render(output);
            }
            else if (IsTransformTemplateDefined(this.ControlMode.ToString()))
            {
                // For example, in Edit mode this path is taken only if the stylesheet contains a
                // template named "Edit".
                RenderUsingXslt(output);
            }
            else
            {
                base.Render(output);
            }
        }

        private void RenderUsingXslt(HtmlTextWriter output)
        {
            // The stylesheet is compiled on every render; malformed stylesheet XML throws here.
            XslCompiledTransform myXslTrans = new XslCompiledTransform();
            StringReader reader = new StringReader(field.RenderXml);
            XmlReader xmlReader = XmlReader.Create(reader);
            myXslTrans.Load(xmlReader);
            // The stored item value is parsed again with external resolution off; an item with no
            // value is given as an empty document, and a malformed value throws here.
            string value = "" + this.ItemFieldValue;
            XPathNavigator nav = (value == String.Empty ? new XmlDocument() : this.field.GetFieldXml(value)).CreateNavigator();
            XsltArgumentList argList = new XsltArgumentList();
            // The parameter has no namespace, so the stylesheet reads it through a top-level
            // xsl:param named ControlMode.
            argList.AddParam("ControlMode", string.Empty, this.ControlMode.ToString());
            // The transform output is written straight into the page in place of the default
            // control markup.
            myXslTrans.Transform(nav, argList, output);
        }

        private bool IsTransformTemplateDefined(string controlMode)
        {
            XmlDocument doc = new XmlDocument();
            // The stylesheet is also parsed as plain XML, so malformed RenderXml throws before any
            // rendering happens.
            doc.LoadXml(this.field.RenderXml);
            XmlNamespaceManager nsManager = new XmlNamespaceManager(doc.NameTable);
            // Binding the prefix to the XSLT namespace URI lets the query match templates whatever
            // prefix the stylesheet itself uses.
            nsManager.AddNamespace("xsl", "http://www.w3.org/1999/XSL/Transform");
            // Searches the whole document. For example, "Display" gives
            // //xsl:template[@name='Display'].
            string expression = string.Format("//xsl:template[@name='{0}']", controlMode);
            XmlNode xslTemplateNode = doc.SelectSingleNode(expression, nsManager);
            if (xslTemplateNode == null)
            {
                return false;
            }

            return true;
        }
    }
}
