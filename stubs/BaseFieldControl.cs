// Stands in for SharePoint, the host program that loads the field type: only the members that
// src/ calls, worked out from those callers.
using System;
using System.Web.UI;

namespace Microsoft.SharePoint.WebControls
{
    public enum SPControlMode { Invalid, Display, Edit, New }

    /// <summary>
    /// The control that shows one field of a list item in a form. It is a naming container, so its
    /// children's IDs carry its own, and a validator of its page, so Page.Validate runs Validate.
    /// </summary>
    public class BaseFieldControl : Control, INamingContainer, IValidator
    {
        public BaseFieldControl()
        {
            IsValid = true;
        }

        public string FieldName { get; set; }

        public SPField Field { get; set; }

        public SPControlMode ControlMode { get; set; }

        public object ItemFieldValue { get; set; }

        public virtual object Value { get; set; }

        public bool IsValid { get; set; }

        public string ErrorMessage { get; set; }

        public virtual void Validate() { }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Page.Validators.Add(this);
        }
    }
}
