namespace MilaTro.Core.ExtensionMethods
{
    public static class Error
    {
        /// <summary>
        /// One line for the log: "Name: Message".
        /// </summary>
        public static string GetMessage(this Models.Error error)
        {
            return string.Format("{0}: {1}", error.Name, error.Message);
        }
    }
}
