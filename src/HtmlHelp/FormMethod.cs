namespace Framework.Utility.HtmlHelp
{
    /// <summary>
    /// 表单提交方式
    /// </summary>
    public enum FormMethod
    {
        /// <summary>
        /// get方式提交
        /// </summary>
        Get,
        /// <summary>
        /// post方式提交
        /// </summary>
        Post
    }
}
