<%-- Example: plays SharePoint's part of a list's item form for the columns in list.xml, in the
     mode that ?mode= names (New, Edit or Display), and keeps the list's one item in memory. --%>
<%@ Page Language="C#" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="System.IO" %>
<%@ Import Namespace="System.Xml" %>
<%@ Import Namespace="Microsoft.SharePoint" %>
<%@ Import Namespace="Microsoft.SharePoint.WebControls" %>
<script runat="server">
    static Dictionary<string, string> item;
    Dictionary<BaseFieldControl, Label> errors = new Dictionary<BaseFieldControl, Label>();

    // Each field is made through the class that the registered field type of its Type names.
    protected void Page_Load(object sender, EventArgs e)
    {
        SPControlMode mode = item == null ? SPControlMode.New : (SPControlMode)Enum.Parse(typeof(SPControlMode), Request.QueryString["mode"] ?? "New");
        string list = File.ReadAllText(Server.MapPath("~/list.xml"));
        SPFieldCollection fields = new SPFieldCollection(list);
        XmlDocument definitions = new XmlDocument();
        definitions.LoadXml(list);
        foreach (XmlElement definition in definitions.DocumentElement.SelectNodes("Field"))
        {
            Type fieldType = Type.GetType(FieldTypeClass(definition.GetAttribute("Type")), true);
            SPField field = (SPField)Activator.CreateInstance(fieldType, fields, definition.GetAttribute("Name"));
            BaseFieldControl control = field.FieldRenderingControl;
            control.ID = field.InternalName;
            control.Field = field;
            control.ControlMode = mode;
            Label error = new Label();
            Fields.Controls.Add(new LiteralControl("<p>" + Server.HtmlEncode(field.Title) + "<br/>"));
            Fields.Controls.Add(control);
            Fields.Controls.Add(error);
            errors.Add(control, error);
            if (!IsPostBack)
            {
                control.ItemFieldValue = mode == SPControlMode.New ? field.DefaultValue : item[field.InternalName];
                control.Value = control.ItemFieldValue;
            }
        }
        Save.Visible = mode != SPControlMode.Display;
    }

    static string FieldTypeClass(string typeName)
    {
        foreach (string file in Directory.GetFiles(Path.Combine(HttpRuntime.AppDomainAppPath, "../TEMPLATE/XML"), "fldtypes_*.xml"))
        {
            XmlDocument types = new XmlDocument();
            types.Load(file);
            XmlNode typeClass = types.SelectSingleNode("FieldTypes/FieldType[Field[@Name='TypeName']='" + typeName + "']/Field[@Name='FieldTypeClass']");
            if (typeClass != null) return typeClass.InnerText;
        }
        return null;
    }

    // The button has run the page's validators, the field controls among them, before this.
    protected void Save_Click(object sender, EventArgs e)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        foreach (KeyValuePair<BaseFieldControl, Label> field in errors)
        {
            try
            {
                if (!field.Key.IsValid) throw new SPFieldValidationException(field.Key.ErrorMessage);
                values[field.Key.FieldName] = field.Key.Field.GetValidatedString(field.Key.Value);
            }
            catch (SPFieldValidationException ex)
            {
                field.Value.Text = Server.HtmlEncode(ex.Message);
            }
        }
        if (values.Count < errors.Count) return;
        item = values;
        Response.Redirect(Request.Path + "?mode=Display");
    }
</script>
<html>
<head runat="server"><title>List item</title></head>
<body>
    <p><a href="?mode=New">New</a> | <a href="?mode=Edit">Edit</a> | <a href="?mode=Display">Display</a></p>
    <form runat="server">
        <asp:PlaceHolder ID="Fields" runat="server" />
        <asp:Button ID="Save" Text="Save" OnClick="Save_Click" runat="server" />
    </form>
</body>
</html>
