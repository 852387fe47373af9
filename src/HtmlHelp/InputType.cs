/*
 * Lists the values an input element's type attribute can take in the HTML helpers.
 */
namespace Framework.Utility.HtmlHelp
{
    /// <summary>
    /// input标签type属性类型
    /// </summary>
    public enum InputType
    {
        Button,
        Checkbox,
        File,
        Hidden,
        Image,
        Password,
        Radio,
        Reset,
        Submit,
        Text,
        TextArea
    }
}
