namespace AppReg.models
{
    /// <summary>
    /// The outcome of an installation or removal, with the message shown to the user
    /// </summary>
    public class InstallResult
    {
        public bool Result { get; }
        public string Message { get; }

        public InstallResult(bool result, string message)
        {
            this.Result = result;
            this.Message = message;
        }
    }
}
