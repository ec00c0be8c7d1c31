/*
 * Provides the edit control for an XML-valued list field: a text box carries the raw XML and a
 * "..." button opens a client-side dialog with a textarea. The button's script receives the client
 * IDs of the dialog, the textarea and the text box. Value reads and writes the text box through
 * Text, and Text calls EnsureChildControls first so it always works on the controls built in
 * CreateChildControls. Validate checks required input and XML well-formedness before the value is
 * saved.
 */
using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.Xml;

namespace XmlFieldType
{
    public class BaseXmlField : BaseFieldControl
    {
        private SPFieldXmlBase field;
        /// <summary>
        /// These child controls are created again in CreateChildControls, and only those instances
        /// are added to the control tree.
        /// </summary>
        private TextBox textBox;
        private HtmlGenericControl textArea;
        private Button ellipsis;
        private HtmlGenericControl dialog;

        protected BaseXmlField() { } 
        /// <summary>
        /// Stores the parent field and creates placeholder controls; CreateChildControls replaces
        /// all four controls.
        /// </summary>
        public BaseXmlField(SPFieldXmlBase parentField)
        {
            this.field = parentField;
            this.textBox = new TextBox();
            this.ellipsis = new Button();
            this.dialog = new HtmlGenericControl("div");
            this.textArea = new HtmlGenericControl("textarea");
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            textBox = new TextBox();
            dialog = new HtmlGenericControl("div");
            textArea = new HtmlGenericControl("textarea");
            textArea.ID = "code";
            dialog.ID = "dialog";
            dialog.Attributes.Add("Title", this.FieldName);
            dialog.Attributes.Add("Class", "XmlDialog");
            ellipsis = new Button();
            ellipsis.Text = "...";
            // The textarea goes inside the dialog div, so the dialog's markup contains the editor
            // area.
            dialog.Controls.Add(textArea);
            this.Controls.Add(dialog);
            this.Controls.Add(textBox);
            // ClientIDs are read after the dialog and text box are added to Controls. Because of
            // "return", the button posts back only when the script function returns true.
            ellipsis.OnClientClick = "Javascript:return showXmlDialog('" + dialog.ClientID + "','" + textArea.ClientID + "','" + textBox.ClientID + "');";
            this.Controls.Add(ellipsis);
        }

        public virtual string Text
        {
            get
            {
                // Forces CreateChildControls to run first, so the text of the text box that is
                // actually in the tree is read, even early in the page lifecycle.
                EnsureChildControls();
                if (textBox == null) return null;
                return textBox.Text;
            }
            set
            {
                EnsureChildControls();
                if (textBox != null)
                    textBox.Text = value;
            }
        }

        public override object Value
        {
            get { return this.Text; }
            set
            {
                if (Field != null)
                {
                    // Converts the stored value into its edit-form string. When Field is null the
                    // assignment is ignored.
                    Text = (string)(this.Field.GetFieldValueForEdit(value));
                }
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            // jQuery is registered before jQuery UI, which builds on it. The false argument means
            // each path is not resolved under a language-specific folder.
            ScriptLink.Register(this.Page, @"XMLFieldType/Scripts/jquery-1.3.2.min.js", false);
            ScriptLink.Register(this.Page, @"XMLFieldType/Scripts/jquery-ui-1.7.2.custom.min.js", false);
            ScriptLink.Register(this.Page, @"XMLFieldType/Scripts/popupDialog.js", false);
            ScriptLink.Register(this.Page, @"XMLFieldType/CodeMirror-0.62/js/codemirror.js", false);
            CssRegistration.Register("/_Layouts/XMLFieldType/Css/ui-lightness/jquery-ui-1.7.2.custom.css");
            CssRegistration.Register("/_Layouts/XMLFieldType/CodeMirror-0.62/css/docs.css");
            base.OnPreRender(e);
        }

        // Validate the value entered by the user.
        public override void Validate()
        {
            // Display mode and controls already marked invalid are not checked again, so an
            // earlier error message is kept.
            if (this.ControlMode == SPControlMode.Display || !this.IsValid)
            {
                // Skip validation.
            }
            else
            {
                // Call the default validation and include custom code.
                base.Validate();

                //This is to ensure that all controls have a value when set as mandatory
                if (this.Field.Required && (Value == null || Value.ToString().Length == 0))
                {
                    // For example, a required field titled "Config" with an empty text box gets
                    // "Config must have a value.".
                    this.ErrorMessage =string.Format("{0} must have a value.", this.Field.Title);
                    this.IsValid = false;
                }
                else if (Value != null && Value.ToString().Length > 0)
                {
                    // Check that the textbox doesn't contain invalid Xml.
                    XmlDocument valueDoc = new XmlDocument();
                    // With no resolver, external DTDs and entities are not fetched while the XML
                    // is parsed.
                    valueDoc.XmlResolver = null;
                    try
                    {
                        // Only well-formedness is checked here. Schema validation happens in
                        // SPFieldXml.GetValidatedString.
                        valueDoc.LoadXml(Value.ToString());
                        this.IsValid = true;
                    }
                    catch (XmlException xmlEx)
                    {
                        // The parser message is appended. For example, "<a><b></a>" reports
                        // "Config contains invalid Xml." followed by the mismatched-tag message.
                        this.ErrorMessage = string.Format("{0} contains invalid Xml. {1}", this.Field.Title, xmlEx.Message);
                        this.IsValid = false; 
                    }
                }
                else
                {
                    this.IsValid = true;
                }
            }
        }
    }
}
