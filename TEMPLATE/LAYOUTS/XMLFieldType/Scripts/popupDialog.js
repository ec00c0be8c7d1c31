// The pop-up XML editor of the field's "..." button: a modal jQuery UI dialog with a CodeMirror
// editor on the text box's XML. OK writes the edited XML back to the text box, Cancel leaves it.
$(function () {
    $('.XmlDialog').hide();
});

function showXmlDialog(dialogId, textAreaId, textBoxId) {
    var dialog = $('#' + dialogId), textBox = $('#' + textBoxId), editor;
    $('#' + textAreaId).val(textBox.val());
    dialog.dialog({
        modal: true,
        width: 640,
        buttons: {
            OK: function () {
                textBox.val(editor.getValue());
                dialog.dialog('close');
            },
            Cancel: function () {
                dialog.dialog('close');
            }
        },
        close: function () {
            editor.toTextArea();
            dialog.dialog('destroy').hide();
        }
    });
    editor = CodeMirror.fromTextArea(document.getElementById(textAreaId), { lineNumbers: true });
    // Returning false keeps the button from posting the form back.
    return false;
}
